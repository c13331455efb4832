using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.GZip;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using CustomLogger;
using MiniJSON;
using SaveManagerNamespace;
using Unity.IO.Compression;

/// <summary>
/// OnlineStatistics is required because Awake starts its saving through GetComponent.
/// </summary>
[RequireComponent(typeof(OnlineStatistics))]
public class StatisticsCollector : MonoBehaviour
{
	/// <summary>
	/// Raised just before the statistics are written on pause, so subscribers can add their pending
	/// values and have them saved.
	/// </summary>
	public static event Action OnTakeStatistic = delegate { };
	private static string PLATFORM = "Android";

	private Dictionary<string, object>	currStat;
	[SerializeField]
	private	List<int>					statLog;
	public  bool						dryRun;
	private int							iterator;
	private const float					webRequestTIME = 1f;
	public  bool						sendStatistics;
	private bool						isBusy;
	private List<IStatisticCollector>   statisticCollectors;

	private static StatisticsCollector _instance;

	/// <summary>
	/// Found lazily in the scene. Stays null when no StatisticsCollector exists.
	/// </summary>
	public static StatisticsCollector instance
	{
		get
		{
            if (_instance == null)
            {
                _instance = FindObjectOfType<StatisticsCollector>();
            }

			return _instance;
		}
	}

	private void Awake ()
	{
        PrepareCollectors();
		DontDestroyOnLoad(instance);
		// The log must be loaded before the server-time callback, because Initialization compares
		// its last entry with today.
		ReadLog();
		UnixTime.instance.RunUnixTime();
		// Day values come from server time, so setting up the current record waits for the sync.
		UnixTime.OnServerTimeSync += Initialization;

		OnlineStatistics stats = GetComponent<OnlineStatistics>();
		if (stats)
		{
			stats.StartSaveStatistics();
		}
	}

    private void PrepareCollectors()
    {
        statisticCollectors = new List<IStatisticCollector>()
        {
            new FirebaseStatisticCollector(),
            new QuestStatisticCollector()
        };

        InitializeCollectors();
        SubscribeOnEventsForFacebook();
    }

    private void InitializeCollectors()
    {
        foreach (var collector in statisticCollectors)
        {
            collector.Initialize();
        }
    }

	private void Initialization ()
	{
		// Unsubscribes itself so the setup runs on the first sync only.
		UnixTime.OnServerTimeSync -= Initialization;
		if (statLog.Count > 0)
		{
			// A last logged day equal to today continues the stored record. Any other day starts a
			// new record.
			if(statLog[statLog.Count-1] == UnixTime.instance.GetTodayTime())
			{
				ReadFromPlayerPrefs(statLog[statLog.Count-1]);

			}else{
				CreateNewStatLog();
			}
			// A stored log means data may be waiting, so an upload is tried unless one is already
			// scheduled.
			if(!sendStatistics){
				TrySentDataInvoke();
			}
		}else{

			CreateNewStatLog();
		}
	}



	private void OnApplicationPause (bool pauseStatus)
	{
        OnPauseForFB(pauseStatus);
		// Listeners flush first so their additions go into the saved record.
		if (pauseStatus) {
			OnTakeStatistic.Invoke ();
			PushToPlayerPrefs ();
		}else{
			// Started by name, so renaming WaitTime breaks it.
			StartCoroutine("WaitTime");
		}
	}

	IEnumerator WaitTime () {
		// Uploading needs server time, so this polls every 0.3 s.
		while (!UnixTime.instance.IsTimeGet) {
			yield return new WaitForSeconds(0.3f);
		}
		if(!sendStatistics){
			TrySentDataInvoke();
		}
	}

	/// <summary>
	/// Добавление параметров в статистику. 
	/// </summary>
	/// <param name="data">параметр типа StatData</param>
	/// <param name="count">количество</param>
	/// <param name="sid">sid, либо что-то другое, на случай использования строчных значений</param>
	/// <param name="total">необходимость добавления информации в total</param>
	public void AddToStat (StatData data, int count, string sid, bool total = false)
	{
		// Path is [Sid for objects, else Controller][Action][sid], or just [sid] for total.
		List<string> path = new List<string> ();
		if (!total) {
			path.Add (data.StatType == StatisticType.Object ? data.Sid : data.Controller);
			path.Add (data.Action);
			path.Add (sid);
		} else {
			path.Add (sid);
		}
		// A zero count is raised to 1 on the passed object itself, so the count node always grows.
		if (data.CountStat == 0) {
			data.CountStat = 1;
		}
		StatisticType type = !total ? data.StatType : StatisticType.Total;
		AddToStat (type, count, path, data.CountStat);
	}


	/// <summary>
	/// далее следует брать путь по "инструкции":
	/// для actions 	- [продукт][действие в игре][какой продукт на это было израсходовано] + значение времени, в целочисленном формате.
	/// для объектов 	- [контроллер][действие с объектом][sid объекта], в пути так же указывается count обьекта.
	/// для total 		- указывается параметр, который был вызван не из контроллера объекта.
	/// для session 	- поддерживается во вторую очередь.
	/// для FB 			- поддерживается в третью очередь.
	/// </summary>
	/// <param name="type">тип статистики, для ошибок появляются переменные PlayerPrefs</param>
	/// <param name="value">сумма для добавления в статистику</param>
	/// <param name="path">путь по которому записать значение</param>
	/// <param name="count">не используется для типа total.</param>
	public void AddToStat (StatisticType type, int value, List<string> path, int count = 1)
	{
		// Marks a merge in progress so an upload attempt made meanwhile returns without sending.
		isBusy = true;
		CustomLogger.DebugLogger.Log (this, "AddToStat " + type + " / " + value + " / " + SearchUnitFarm.ListTostring(path), LogColor.TooltipCN);
		string catName = string.Empty;
		switch (type) {
		case StatisticType.Total:
			catName = "total";
			break;
		case StatisticType.Object:
			catName = "objects";
			break;
		case StatisticType.Action:
			catName = "actions";
			break;
		case StatisticType.Session:
			catName = "session";
			break;
		case StatisticType.FB:
			catName = "FB";
			break;
		}
		// MergeData keeps its depth in this field, so it is reset to 0 before every call.
		iterator = 0;
		if(currStat == null)
		{
			return;
		}

		// A record lacking the category is replaced by a fresh one with all five categories. This
		// also appends today to statLog.
		if(!(currStat.ContainsKey (catName)))
		{
			currStat = new Dictionary<string, object> ();
			CreateNewStatLog();
		}

		currStat [catName] = MergeData (currStat [catName] as Dictionary<string, object>, value, path);
		// The caller's path list is rewritten in place. For an object with Sid "s", Action "buy",
		// sid "2", value 5 and count 1: objects.s.buy.2 += 5, objects.s.buy.count += 1, then
		// objects.s.2 += 5, objects.s.count += 1.
		if (type != StatisticType.Total) {
			iterator = 0;
			string pathLast = path [path.Count - 1];
			path [path.Count - 1] = "count";
			currStat [catName] = MergeData (currStat [catName] as Dictionary<string, object>, count, path);
			if (type == StatisticType.Object) {
				path.RemoveAt(path.Count - 2);
				iterator = 0;
				path [path.Count - 1] = pathLast;
				currStat [catName] = MergeData (currStat [catName] as Dictionary<string, object>, value, path);
				path [path.Count - 1] = "count";
				iterator = 0;
				currStat [catName] = MergeData (currStat [catName] as Dictionary<string, object>, count, path);
			}
		}
        if (type == StatisticType.FB)
        {
            // FB entries are written to preferences at once instead of waiting for a pause.
            PushToPlayerPrefs();
        }
		isBusy = false;

	}


	/// <summary>
	/// Walks the path from the current iterator, creating missing levels, and adds value at the
	/// last key. For example, [a,b,c] on an empty node gives {a:{b:{c:value}}}.
	/// </summary>
	private  Dictionary<string, object> MergeData (Dictionary<string, object> node, int value, List<string> path)
	{
		if (path.Count - 1 > iterator) {
			string nextPath = path [iterator];
			if (!node.ContainsKey (nextPath)) {
				node.Add (path [iterator], new Dictionary<string, object> ());
			}
			iterator++;
			node [nextPath] = MergeData (node [nextPath] as Dictionary<string, object>, value, path);
		} else {
			if (node.ContainsKey(path[iterator]))
			{
				// Values reloaded from JSON need not be int, so the leaf is read through its
				// string form. int.Parse throws if the stored total exceeds int range.
				int currVal = int.Parse(node[path[iterator]].ToString());
				node[path[iterator]] = currVal + value;
			}else{
				node.Add(path[iterator], value);
			}
		}
		return node;
	}

	private void ReadLog ()
	{
		// Stored as comma-separated day values, as written by PushToPlayerPrefs. Any non-numeric
		// entry makes int.Parse throw.
		string stat = PrefsManager.GetObj (PrefsTypes.StatisticsLog).ToString ();
		statLog = new List<int> ();
		if ( stat == string.Empty ) {
			return;
		}
		string [] numbers = stat.Split (',');
		foreach (string num in numbers) {
			statLog.Add (int.Parse (num));
		}
	}




	/// <summary>
	///  Main method METHOD 
	/// </summary>
	/// 
	public void TrySentDataInvoke ()
	{		
		// The flag is set even in dry run, and Initialization and WaitTime skip scheduling while
		// it is true. The method is invoked by name after webRequestTIME (1 s), so renaming
		// TrySentDataWebRequest breaks it.
		sendStatistics = true;
		if (!dryRun)
			Invoke ("TrySentDataWebRequest", webRequestTIME);
	}




	/// <summary>
	/// Если статистика isEmpty - сообщаем что мы закончили и не тратим time.
	/// если нет, проверяем доступно ли интернет соединение (не требуя время), если да - то отправляем статистику на сервер
	/// </summary>
	public void TrySentDataWebRequest ()
	{
		bool internetExists = NetworkManager.checkInternetQuick ();
		// Skipped while offline or while AddToStat is merging; the next resume tries again.
		if ((!internetExists) || isBusy) {
			sendStatistics = false;
			return;
		}
		if (statLog.Count <= 0) {
			return;
		}
		Dictionary<string, object>	container		= new Dictionary<string, object> ();

		// The payload shape is {day: {"Android": record}}. A day repeated in statLog makes
		// container.Add throw. The one stored record is the day's that was stored last with it.
		string recordDay = PrefsManager.GetObj (PrefsTypes.StatisticsLog).ToString ().Split (',').Last ();
		foreach (int num in statLog) {
			if (string.IsNullOrEmpty (PrefsManager.GetObj (PrefsTypes.CurStatLog).ToString ()) || num.ToString () != recordDay) {
				continue;
			}
			var smallDict = new Dictionary<string, object> ();
			string raw = PrefsManager.GetObj (PrefsTypes.CurStatLog).ToString ();
			Dictionary<string, object> record = Json.Deserialize (raw) as Dictionary<string, object>;
			smallDict.Add (PLATFORM, record);
			container.Add (num.ToString (), smallDict);
		}
		if(container.Count == 0) {			
			return;
		}

		// The JSON is UTF-8 encoded, gzipped and then Base64-encoded before posting.
		string rawData = Json.Serialize (container);
       
		byte[] buffer = Encoding.UTF8.GetBytes(rawData);
		MemoryStream ms = new MemoryStream();
		GZipStream zipStream = new GZipStream(ms, CompressionMode.Compress);
		zipStream.Write(buffer, 0, buffer.Length);
		// Closing the gzip stream writes its trailer, so reading ms before this would give
		// incomplete data.
		zipStream.Close();
		string data = Convert.ToBase64String(ms.ToArray());
		ms.Close();


		// The stored Vip object must be a boxed int, otherwise the cast throws.
		string vipUser = ((int)PrefsManager.GetObj(PrefsTypes.Vip)).ToString();

		var fields = new Dictionary<string, string>{{"game","deep"}, {"type","costs"}, {"uID",User.StaticUserID}, {"pay",vipUser}, {"data", data}};
		WebRequestResult res = WebRequestPost.StartSocketWebRequest(fields, WebRequestPost.RouteType.STATISTICS, null);
		StartCoroutine (TrySentDataWebRequestCoro (res));
	}

	private IEnumerator TrySentDataWebRequestCoro (WebRequestResult res)
	{
		// Polled every WebRequestPost.WAIT seconds until the request reports finished.
		while (!res.finish) {
			yield return new WaitForSeconds (WebRequestPost.WAIT);
		}
		WebRequestPost_RequestComplete (null, res);
	}

	void WebRequestPost_RequestComplete (object sender, WebRequestResult e)
	{
		// Any finished request ends the cycle. After a sent one, both stored keys and the in-memory
		// log are cleared, and a new record for today is started; a failed one keeps them.
		sendStatistics = false;
		if (e.resultString == "ERROR") {
			return;
		}
		PrefsManager.SetObj(PrefsTypes.StatisticsLog, string.Empty);
		PrefsManager.SetObj(PrefsTypes.CurStatLog, string.Empty);
		statLog.Clear();
		CreateNewStatLog();
	}


	private void PushToPlayerPrefs ()
	{
		// For example, [100, 101] becomes "100,101", the format ReadLog splits.
		string stats = statLog.Aggregate (string.Empty, (current, s) => current + (s.ToString () + ","));
		stats = stats.TrimEnd (',' );
		PrefsManager.SetObj (PrefsTypes.StatisticsLog, stats);
		string raw  = Json.Serialize (currStat);
		PrefsManager.SetObj (PrefsTypes.CurStatLog, raw);
	}

	private void ReadFromPlayerPrefs (int lognum)
	{
		string stat = PrefsManager.GetObj (PrefsTypes.CurStatLog).ToString ();
		currStat = new Dictionary<string, object> ();
		currStat = Json.Deserialize (stat) as Dictionary<string, object>;
	}



	/// <summary>
	/// The five category names must match those chosen in AddToStat.
	/// </summary>
	private void CreateNewStatLog ()
	{
        statLog.Add (UnixTime.instance.GetTodayTime ());
        currStat = new Dictionary<string, object>() {
            { "total", new Dictionary<string, object> () },
            { "actions", new Dictionary<string, object> () },
            { "objects", new Dictionary<string, object> () },
            { "session", new Dictionary<string, object> () },
            { "FB", new Dictionary<string, object> () }
        };
	}



	public static void AddToCraftsStatistic (int sid, int fid)
	{
		// Recorded as an action: actions[fid].crafting.1234 += 1 and actions[fid].crafting.count
		// += 1.
		List<string> path = new List<string>{ fid.ToString (), "crafting", "1234" };
		instance.AddToStat(StatisticType.Action, 1, path);
	}

	public static string GetPlatform ()
	{
		return PLATFORM;
	}

	public static bool NeedInStatistics (int sid)
	{
		switch(sid){

		case Sid.Coin://userMoney
		case Sid.Gem://bullMoney
		case Sid.Energy://userExp
		case Sid.GuestAction://shovelcount
		case Sid.Manure://premiumtickets
			return true;
		}
		return false;

	}

    private static void OnPauseForFB(bool pauseStatus)
    {
        // Acts only on resume. When the SDK is not yet initialized, ActivateApp is passed as the
        // Init callback so it runs after initialization.
        if (!pauseStatus) {
            // Check the pauseStatus to see if we are in the foreground
            // or background
            if (Facebook.Unity.FB.IsInitialized) {
                Facebook.Unity.FB.ActivateApp();
            } else {
                //Handle FB.Init
                Facebook.Unity.FB.Init( Facebook.Unity.FB.ActivateApp);
            }
        }        
    }

    /// <summary>
    /// Сабскрайб на события для facebook, здесь роутер для отправки событий
    /// </summary>
    private void SubscribeOnEventsForFacebook()
    {
        //IAP.IAPSystem.IAPBridge.OrderData
        IAPSystem.SalesManagerBridge.OnIapBuyComplete += FBstat_LogPurchase;

        //string
        User.UserLvlUp += FBstat_LevelAchived;

        TutorialController.TutorialComplete += FBstat_CompletedTutorial;

        //int
        Stock.OnHardSpendWithCount += FBstat_SpentCredits;

        //string
        AchivementManager.OnUnblockAchivement += FBstat_UnlockedAchievement;
    }

    /// <summary>
    /// Отправляет в facebook событие покупки за реальные деньги
    /// </summary>
    public void FBstat_LogPurchase(IAP.IAPSystem.IAPBridge.OrderData purchaseData)
    {
        if (purchaseData == null) return;
        var eventParameters = new Dictionary<string, object>() 
        {
            { "package_type", purchaseData.type },
            { "package_marketId", purchaseData.marketId },
        };
        // The SDK takes the amount as float, hence the cast from cost.
        Facebook.Unity.FB.LogPurchase((float)purchaseData.cost, purchaseData.currency, eventParameters);
    }

    /// <summary>
    /// Достижения пользователя по уровню
    /// </summary>
    public void FBstat_LevelAchived(string level)
    {
        var eventParameters = new Dictionary<string, object>() 
        {
            { "current_level", level }
        };
        Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.AchievedLevel, 1, eventParameters);
    }

    /// <summary>
    /// Обучение - первый запуск
    /// </summary>
    public void FBstat_CompletedTutorial()
    {
        var eventParameters = new Dictionary<string, object>() 
        {
            { "current_level", User.instance.userLevel }
        };
        Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.CompletedTutorial, 1, eventParameters);
    }

    /// <summary>
    /// Регистрация пользователя при первом запуске
    /// </summary>
    public void FBstat_CompletedRegistration()
    {
        var eventParameters = new Dictionary<string, object>() 
        {
            { "current_level", User.instance.userLevel }
        };
        Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.CompletedRegistration, 1, eventParameters);
    }

    /// <summary>
    /// Трата внутриигровой валюты 
    /// </summary>
    public void FBstat_SpentCredits(int gemsAmount)
    {
        var eventParameters = new Dictionary<string, object>() 
        {
            { "current_level", User.instance.userLevel },
            { "count", gemsAmount },
        };
        // The spent amount is sent both as the event value to sum and as the count parameter.
        Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.SpentCredits, gemsAmount, eventParameters);
    }

    /// <summary>
    /// Разблокировка достижения для пользователя
    /// </summary>
    public void FBstat_UnlockedAchievement(string achId)
    {
        var eventParameters = new Dictionary<string, object>() 
        {
            { "current_level", User.instance.userLevel },
            { "achId", achId }
        };
        Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.UnlockedAchievement, 1, eventParameters);
    }
}

public class StatData
{
	public StatisticType StatType
	{
		get;
		set;
	}

	public string Controller
	{
		get;
		set;
	}

	public string Action
	{
		get;
		set;
	}

	public string Sid
	{
		get;
		set;
	}

	public int CountStat
	{
		get;
		set;
	}

	/// <summary>
	/// Declared without override, so calls through an object reference use object.ToString.
	/// </summary>
	public string ToString ()
	{
		string val = string.Empty;
		val = StatType + " " + Controller + " " + Action + " sid:" + Sid + " count:" + CountStat;
		return val;
	}
}
