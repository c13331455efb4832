using System.Collections.Generic;
using Assets.scripts.City;
using UnityEngine;

/// <summary>
/// Knows the huts (Wigwam) on the islands. The workers in the stock are the workers of these huts
/// that are not busy: each hut adds its worker to the stock when it creates it.
/// </summary>
public class TechnoManager : MonoBehaviour
{
	private static TechnoManager _instance;

	private readonly List<Wigwam> wigwams = new List<Wigwam>();

	public static TechnoManager instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<TechnoManager>();
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	public void AddWigwam(Wigwam wigwam)
	{
		if (!wigwams.Contains(wigwam))
			wigwams.Add(wigwam);
	}

	public void DeleteWigwam(Wigwam wigwam)
	{
		wigwams.Remove(wigwam);
	}

	/// <summary>
	/// A freshly loaded stock keeps of each worker sid only the workers the known huts hold
	/// now; huts created later add theirs.
	/// </summary>
	public void ClearTechnoFromStock()
	{
		Dictionary<int, int> present = new Dictionary<int, int>();
		foreach (Techno techno in FindObjectsOfType<Techno>())
		{
			if (techno.ParentWigwam == null || !wigwams.Contains(techno.ParentWigwam) || techno.ParentWigwam.IsBusy())
				continue;
			int sid = int.Parse(techno.sid);
			present[sid] = present.ContainsKey(sid) ? present[sid] + 1 : 1;
		}
		foreach (int sid in new List<int>(Stock.instance.GetStock().Keys))
		{
			if (StorageManager.GetSidType(sid) == "techno")
				Stock.instance.SetStockValue(sid, present.ContainsKey(sid) ? present[sid] : 0);
		}
	}
}
