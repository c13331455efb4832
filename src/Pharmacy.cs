using System.Collections;
using UnityEngine;

/// <summary>
/// The pharmacy: a queue of four customers (three served in PharmacyWindow, one coming), kept in
/// formulaId as pairs of the remedy's sid and the customer's look. A served customer leaves the
/// queue (MoveQuery) and a new one joins its end (AddLast).
/// </summary>
public class Pharmacy : Unit
{
	/// <summary>The remedies the customers ask for.</summary>
	public int[] drugSids;
	/// <summary>How many looks a customer can have (PharmacyItem's fish sprites).</summary>
	public int fishCount = 1;

	const int QueueLength = 4;

	public override void Start()
	{
		base.Start();
		// A new pharmacy (or a broken save) gets a fresh queue.
		if (formulaId.Count % 2 != 0 || formulaId.Count < QueueLength * 2)
		{
			formulaId.Clear();
			for (int i = 0; i < QueueLength; i++)
				AddCustomer();
			Save();
		}
	}

	public override void OpenWindow()
	{
		if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
			return;
		WindowManager.instance.AddWindowToQueue<PharmacyWindow>(WindowPriority.Low, new Hashtable());
	}

	/// <summary>A new customer joins the end of the queue.</summary>
	public void AddLast()
	{
		AddCustomer();
		Save();
	}

	/// <summary>The customer at index (0 first) leaves the queue.</summary>
	public void MoveQuery(int index)
	{
		if (index * 2 + 1 >= formulaId.Count)
			return;
		formulaId.RemoveRange(index * 2, 2);
		Save();
	}

	void AddCustomer()
	{
		formulaId.Add(drugSids[Random.Range(0, drugSids.Length)].ToString());
		formulaId.Add(Random.Range(0, fishCount).ToString());
	}

	void Save()
	{
		if (replace != null && replace.unitIsland != null)
			WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
	}
}
