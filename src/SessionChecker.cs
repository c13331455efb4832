/*
 * Measures how long a session lasted and reports it to session statistics. The start time is saved
 * to prefs when server time syncs. When statistics are taken, the end time is saved and the
 * difference is computed. That difference is sent with the user level unless the start is unset or
 * the span is not positive.
 */
using SaveManagerNamespace;
using UnityEngine;

public class SessionChecker : MonoBehaviour {

	[SerializeField] private int lastSessionTime;

	private void Awake () {
		UnixTime.OnServerTimeSync += StartSession;
		StatisticsCollector.OnTakeStatistic += OnTakeStatistic;
	}

	private void OnTakeStatistic () {
		EndSession ();
		AddSessionToStat ();
	}

	private void AddSessionToStat () {
		int endSession = (int) PrefsManager.GetObj (PrefsTypes.SessionEnd);
		int startSession = (int) PrefsManager.GetObj (PrefsTypes.SessionStart);
		// For example, a start of 1000 and an end of 1600 give 600.
		lastSessionTime = endSession - startSession;

		//проверка на смену времени на отрицательное
		if (startSession == 0 || lastSessionTime <= 0)
			return;
		SendStat ();
	}

	private void SendStat () {
		if (!User.instance)
			return;

		int level = User.instance.userLevel;
		var args = new System.Collections.Generic.List<string> {level.ToString (), "sum"};
		StatisticsCollector.instance.AddToStat (StatisticType.Session, lastSessionTime, args);

	}


	private static void EndSession () {
		int now = UnixTime.instance.GetNowTime ();
		PrefsManager.SetObj (PrefsTypes.SessionEnd, now);
	}

	private static void StartSession () {
		int now = UnixTime.instance.GetNowTime ();
		PrefsManager.SetObj (PrefsTypes.SessionStart, now);
	}
}
