using UnityEngine;

/// <summary>
/// A hut whose worker goes travelling (WigwamTravelerWindow pays the trip): the worker is busy
/// and off the map for the hut's time (storage wigwam data), then comes back to the hut.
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
	}
}
