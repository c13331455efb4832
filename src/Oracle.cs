using UnityEngine;

/// <summary>
/// The oracle: once a day it gives a prediction with a reward for free (OracleWindowUI). crafted
/// holds the time the next free one comes; the window sets it and the oracle saves it.
/// </summary>
public class Oracle : Unit
{
	int savedCrafted;

	public override void Start()
	{
		base.Start();
		savedCrafted = crafted;
	}

	public override void OpenWindow()
	{
		if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
			return;
		WindowManager.instance.AddWindowToQueue<OracleWindowUI>(WindowPriority.Low);
	}

	void Update()
	{
		if (crafted == savedCrafted || replace == null || replace.unitIsland == null)
			return;
		savedCrafted = crafted;
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
	}
}
