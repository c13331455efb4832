/*
 * Singleton holder of the parsed game configuration JSON, with a helper that reads text resources
 * and logic that schedules a big sale from that configuration. Reading jsonData before it is
 * assigned queues a high-priority error window with the stack trace and still returns null. The
 * big-sale settings come from the money section for the social platform. They feed an advertising
 * event that ends at the later of the configured end and the stored start plus the duration in
 * hours. Reaching a listed level starts a fresh sale and stores its start time.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

using SaveManagerNamespace;

public class GameData {
	private static GameData _instance;
	private JsonData _jsonData;
	public const string SOCIAL = "Android";
	public const string PLATFORM = "VK";
	private BigSaleRubbyModel _bigSaleAdminData;

	public static GameData instance {
		get {
			if (_instance == null) {
				_instance = new GameData();
			}
			return _instance;
		}
	}

	public JsonData jsonData {
		get {
			if (_jsonData == null) {
				if (Application.isEditor) {
					Debug.LogError("getdata");
				}
				Hashtable errorInfo = new Hashtable();
				errorInfo.Add("title", "Error");
				errorInfo.Add("message", StackTraceUtility.ExtractStackTrace());
				WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.High, errorInfo);
			}

			return _jsonData;
		}
		set {
			_jsonData = value;
		}
	}

	public void ReloadJson() {
		Lang.TranslateGameData(jsonData);
	}

	#region BigSaleAdmin

	private void ReadBigSaleRubbyData() {
		_bigSaleAdminData = BigSaleRubbyModel.ReadData(jsonData);
		AddBigSaleRubbyFromStartGame();
	}

	

	private void AddBigSaleRubbyFromStartGame() {
		// Dates and duration are strings parsed here, so non-numeric values throw. Example:
		// configured end 1000000, stored start 998000 and duration 2 hours give a possible end of
		// 1005200, which replaces the configured end.
		int beginTime = int.Parse(_bigSaleAdminData.DateStart);
		int endTime = int.Parse(_bigSaleAdminData.DateEnd);
		int duration = int.Parse(_bigSaleAdminData.Duration);
		int timeStart = (int)PrefsManager.GetObj(PrefsTypes.BigSaleRubbyStarted);
		int possibleEndTime = timeStart + 3600 * duration;

		endTime = possibleEndTime > endTime ? possibleEndTime : endTime;
		Advertising.AdvertisingEvents.Instance.AddEvent(new Advertising.EventModel() {DataBegin = beginTime, DataEnded = endTime, IsStarted = false}, Advertising.AdvertisingType.BIGSALE);
	}

	private void InstanceOnUserLvlUp(string lvl) {
		CalendarWindowController.instance.CheckCalendar(lvl);
	}

	/// <summary>
	/// The level string is matched against the deduplicated clevel list. A match opens a sale from
	/// now lasting duration hours and saves now as the start that AddBigSaleRubbyFromStartGame
	/// later uses.
	/// </summary>
	private void CheckBigsale(string lvl) {
		List<string> bigsaleLvl = _bigSaleAdminData.BigSaleLvls;
		int bigsaleDuration = int.Parse(_bigSaleAdminData.Duration);
		if (bigsaleLvl != null && bigsaleLvl.Contains(lvl)) {
			int nTime = UnixTime.instance.GetNowTime();
			Advertising.AdvertisingEvents.Instance.AddEvent(new Advertising.EventModel() {DataBegin = nTime, DataEnded = nTime + bigsaleDuration * 3600, IsStarted = true}, Advertising.AdvertisingType.BIGSALE);
			PrefsManager.SetObj(PrefsTypes.BigSaleRubbyStarted, nTime);
		}
	}

	#endregion

	/// <summary>
	/// Lines are concatenated without separators, so line breaks are dropped. A missing resource
	/// leaves textAsset null, and the resulting exception is logged before an empty string is
	/// returned.
	/// </summary>
	public string ReadFromResources(string path) {
		TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
		try {
			MemoryStream memoryStream = new MemoryStream(textAsset.bytes);
			StreamReader streamReader = new StreamReader(memoryStream);
			string fileContents = string.Empty;
			while (!streamReader.EndOfStream) fileContents += streamReader.ReadLine();
			streamReader.Close();

			return fileContents;
		} catch (System.Exception ex) {
			Debug.Log(string.Format("[{0}]{1}", GetType(), ex));
			return string.Empty;
		}
	}

	private void CheckUpdates() {
		// An update entry whose social keys include the SOCIAL platform is left alone. Otherwise
		// each numeric key under its items hides that stock item, and entries with no items or an
		// empty items value are skipped.
		JsonData updates = jsonData["updates"];
		foreach (string elem in updates.Keys) {
			bool isSocialStock = false;
			if (updates[elem]["social"].Keys.Contains(SOCIAL)) //social
            {
				isSocialStock = true;
			}

			if (!isSocialStock) {
				if (!updates[elem].Keys.Contains("items")) {
					continue;
				}

				if (updates[elem]["items"].ToString() == string.Empty) {
					continue;
				}

				ICollection<string> sids = updates[elem]["items"].Keys;
				foreach (string sid in sids) {
					int tempInt;
					if (int.TryParse(sid, out tempInt)) {
						StorageManager.GetSid(tempInt).visible = false;
					}
				}
			}
		}
	}

	private bool IsMaterialEnabled(string sid) {
		return true;
	}

	public class BigSaleRubbyModel {
		public string DateStart {get;set;}

		public string DateEnd {get;set;}

		public string Duration {get;set;}

		public List<string> BigSaleLvls {get;set;}

		/// <summary>
		/// Walks money, then SOCIAL, then duration, date_from, date_to and clevel. Repeated levels
		/// are dropped so each appears once.
		/// </summary>
		public static BigSaleRubbyModel ReadData(JsonData sourceData) {
			var result = new BigSaleRubbyModel() {
				BigSaleLvls = new List<string>()
			};
			var tempMoney = sourceData["money"];
			var tempMoneySocial = tempMoney[SOCIAL];

			result.Duration = tempMoneySocial["duration"].ToString();
			result.DateStart = tempMoneySocial["date_from"].ToString();
			result.DateEnd = tempMoneySocial["date_to"].ToString();

			var tempLvls = tempMoneySocial["clevel"];
			

			for (int i = 0; i < tempLvls.Count; i++) {
				string lvl = tempLvls[i].ToString();
				if (!result.BigSaleLvls.Contains(lvl)) {
					result.BigSaleLvls.Add(lvl);
				}
			}

			return result;
		}
	}
}
