/*
 * Regenerates energy over Unix time, one unit per 180 seconds since the last recorded grant,
 * capped by the stock's energy limit. LoadEnergy reads the last-grant time from the user save, and
 * a missing or zero value becomes now. AddEnergy runs when the leftTime countdown driven by Timer
 * ticks reaches zero, two seconds after Start, and when the app pauses. Energy packs reported as
 * added to the stock are opened into their configured output.
 */
using UnityEngine;

public class EnergyManager : MonoBehaviour {
	private static EnergyManager _instance;

	private const int ENERGY_COUNT = 1;
	private const int MINUTE = 180;

	private int _lastGetTime;

	public int leftTime;

	public static EnergyManager instance {
		get {
			if (_instance == null) { _instance = FindObjectOfType<EnergyManager>(); }
			return _instance;
		}
	}

	public int lastGetTime {
		get {
			return _lastGetTime;
		}
	}


	public void LoadEnergy() {
		_lastGetTime = int.Parse(SceneGameData.instance.userJsonFile["energy"].ToString());
		CheckTime();
	}

	private void CheckTime() {
		if (_lastGetTime <= 0) {
			_lastGetTime = UnixTime.instance.GetNowTime();
		}
	}

	/// <summary>
	/// Example: 400 seconds elapsed gives count 2 and remainder 40. Up to 2 energy is added, less
	/// near the limit, and the anchor becomes now minus 40 so the partial interval carries over.
	/// The anchor moves even when the stock is full.
	/// </summary>
	private void AddEnergy() {
		var time = UnixTime.instance.GetNowTime();
		var temp = time - lastGetTime;
		var countMinute = temp % MINUTE;

		var count = temp / MINUTE;
		if (count > 0) {
			var areEnegryForAdd = Stock.instance.energyLimit - Stock.instance.GetMaterialCount(Sid.Energy);
			if (areEnegryForAdd > 0) {
				if (count > areEnegryForAdd) {
					count = areEnegryForAdd;
				}

				Stock.instance.Add(Sid.Energy, count);
			}

			_lastGetTime = time - countMinute;
			leftTime = MINUTE;
		}
	}

	private void UseEnergyPack(int sid, int count) {
		// Runs only for sids of type energy with a positive count, and only if the whole count is
		// in stock. Each pack is taken singly and swapped for its output sid and amount.
		if (StorageManager.GetSidType(sid) == "energy" && count > 0) {
			var stat = new StatData() {
				StatType = StatisticType.Action,
				Controller = "energy",
				Action = "OpenEnergyPack",
				Sid = sid.ToString(),
				CountStat = count
			};
			if (Stock.instance.CheckMaterial(sid, count)) {
				for (var i = 0; i < count; i++) {
					Stock.instance.Take(sid, 1, stat);
					Stock.instance.Add(DataUtility.energy.GetSid(sid)._out, DataUtility.energy.GetSid(sid).count);
				}
			}
		}
	}

	private void Start() {
		CheckTime();
		Timer.OnTick += Tick;
		leftTime = MINUTE;

		Stock.OnStockUpdateAdvanced += UseEnergyPack;

		// Invoke finds the method by its string name after a two-second delay.
		Invoke("AddEnergy", 2);
	}

	private void Tick() {
		leftTime--;
		if (leftTime <= 0) {
			AddEnergy();
		}
	}

	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			AddEnergy();
		}
	}

	/// <summary>
	/// Detaches from both static events so a destroyed manager is no longer called.
	/// </summary>
	private void OnDestroy() {
		Stock.OnStockUpdateAdvanced -= UseEnergyPack;
		Timer.OnTick -= Tick;
	}
}
