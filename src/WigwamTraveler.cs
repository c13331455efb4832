using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hut whose worker goes travelling (WigwamTravelerWindow pays the trip): the worker is busy
/// and off the map for the hut's time (storage wigwam data), then comes back to the hut with what
/// its treasure gives (the worker's storage treasure, the list WindowWigwamRewardListUI shows).
/// A tap on the free hut opens WigwamTravelerWindow for it; on a busy one, the hut's busy message.
/// </summary>
public class WigwamTraveler : Wigwam
{
	public void StartProduction()
	{
		crafted = UnixTime.instance.GetNowTime() + StorageManager.storagelist.GetWigwam(int.Parse(sid)).time;
		unitState = UnitState.Product;
		SetBusy();
		WorldManager.instance.UpdateUnit(replace.unitIsland.name, this);
	}

	public override void OpenWindow()
	{
		if (IsBusy() || WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
		{
			base.OpenWindow();
			return;
		}
		WindowManager.instance.AddWindowToQueue<WigwamTravelerWindow>(WindowPriority.Low, new Hashtable { { "id", sid } });
	}

	void Update()
	{
		if (crafted > 0 && IsBusy() && UnixTime.instance.GetNowTime() >= crafted)
			ComeBack();
	}

	// The worker is made again as the hut's free worker.
	void ComeBack()
	{
		crafted = 0;
		unitState = UnitState.Empty;
		int technoSid = unitData.craftformula != 0 ? Mathf.Abs(unitData.craftformula) : StorageManager.storagelist.GetWigwam(int.Parse(sid)).outs;
		DeleteTechno();
		CreateTechno(technoSid);
		var reward = new Dictionary<int, int>(Treasures.instance.Generate(StorageManager.GetSid(technoSid).treasure, false, Treasures.TreasureType.SIMPLE));
		Stock.instance.AddAll(reward);
		Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(reward, transform.position, true, 1f));
	}
}
