/*
 * Persistent singleton that keeps server time as Unix seconds. The time is fetched by a web
 * request, refetched on app resume, and counted up by one on each Timer tick. It offers day and
 * week boundaries in server or local time, autosaves user data every 180 seconds, and reads a ban
 * code from the time response. IsTimeGet is false until a response has been handled;
 * OnServerTimeSync fires at that point, even when parsing failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class UnixTime : MonoBehaviour
{
	public UnixTime()
	{
		IsTimeGet = false;
	}

	public static event Action OnServerTimeSync = delegate () { };

	public static UnixTime instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<UnixTime>();
				if (_instance == null)
				{
					// Adding the component runs its Awake at once, which keeps the object across
					// scenes and hooks it to the Timer added next to it.
					GameObject gameObject = new GameObject();
					gameObject.name = "UnixTime";
					gameObject.AddComponent<UnixTime>();
					gameObject.AddComponent<Timer>();
					_instance = gameObject.GetComponent<UnixTime>();
				}
			}

			return _instance;
		}
	}

	public bool IsTimeGet { get; private set; }

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		Timer.OnTick += Tick;
		StartCoroutine(AutoSave());
	}

	public IEnumerator AutoSave()
	{
		while (true)
		{
			// Runs for the object's lifetime and skips the save while no SaveManager exists.
			yield return new WaitForSeconds(_autosaveTime);
			if (SaveManager.instance)
			{
				SaveManager.instance.SaveUserData();
			}
		}
	}

	public int GetNowTime()
	{
		// Zero until the first sync, apart from the ticks counted since.
		return serverTime;
	}

	public int GetNowTimeLocal()
	{
		// Counts from 1970 using the local wall clock, so the local UTC offset is included.
		return (int)(DateTime.Now.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
	}

	public void RunUnixTime()
	{
	}

	public int GetTwelveHoursThisOrNextDay()
	{
		var dateTimeNow = DateTime.Now;

		return GetTwelveHoursThisOrNextDay(dateTimeNow);
	}

	/// <summary>
	/// Next local 12:00, pushed a further day when under 6 hours away. Example: at 07:00, today's
	/// noon is 5 hours off, so tomorrow's is returned. At 13:00, tomorrow's noon is returned. At
	/// 05:00, today's noon is returned.
	/// </summary>
	public int GetTwelveHoursThisOrNextDay(DateTime now)
	{
		var dateTimeNow = now;

		var nextTime = new DateTime(dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day, TwelveHour, 0, 0);


		if (nextTime.CompareTo(dateTimeNow) < 0)
		{
			nextTime = nextTime.AddDays(1);
		}

		if ((nextTime - dateTimeNow).TotalHours < 6)
		{
			nextTime = nextTime.AddDays(1);
		}

		var time = (int) (nextTime - new DateTime(1970, 1, 1)).TotalSeconds;

		return time;
	}

	public int GetTodayTime()
	{
		// Floors to a multiple of 86400. Example: 100000 gives 86400.
		return
			GetNowTime() - GetNowTime() % (60 * 60 * 24);
	}

	public int GetLocalTodayTime()
	{
		return
			GetNowTimeLocal() - GetNowTimeLocal() % (60 * 60
			                  * 24);
	}

	public int GetYestardayTime()
	{
		return GetTodayTime() - 60 * 60 * 24;
	}

	public int GetTommorowTime()
	{
		return GetTodayTime() + 60 * 60 * 24;
	}

	public int GetLocalTommorowTime()
	{
		return GetLocalTodayTime() + 60 * 60 * 24;
	}

	public int GetEndOfWeek()
	{
		var dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// Coming Sunday midnight in local time. Subtracting the UTC epoch ignores Kind, so the
		// result counts local wall seconds.
		var date = DateTime.Now.StartOfWeek(DayOfWeek.Sunday).AddDays(7);

		var time = (int) (date - dtDateTime).TotalSeconds;

		return time;
	}

	public bool IsTomorrowComing(int midnight)
	{
		return serverTime > midnight;
	}

	public bool IsTomorrowComingLocale(int midnight)
	{
		return GetNowTimeLocal() > midnight;
	}

	public DateTime DateTimeFromUnixTime(long unixTime)
	{
		//Convert unix time value to DateTime.
		var convertedTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		convertedTime = convertedTime.AddSeconds(unixTime);

		return convertedTime;
	}

	public DateTime DateTimeFromUnixTime()
	{
		//Convert unix time value to DateTime.
		var convertedTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		convertedTime = convertedTime.AddSeconds(serverTime);

		return convertedTime;
	}

	public bool CheckServerTimeWebRequest()
	{
		// Returns false and shows the no-internet window without sending anything. On true, the
		// time arrives later through the coroutine.
		if (!NetworkManager.checkInternetQuick())
		{
			OpenNoInternetWindow();
			return false;
		}

		var result =
			WebRequestPost.StartSocketWebRequest(new Dictionary<string, string>
			{
				{"ctr", "user"},
				{"act", "time"},
				{"uID", User.StaticUserID}
			});
		StartCoroutine(CheckServerTimeWebRequestCoroutine(result));

		return true;
	}

	private IEnumerator CheckServerTimeWebRequestCoroutine(WebRequestResult result)
	{
		while (!result.finish)
		{
			yield return new WaitForSeconds(WebRequestPost.WAIT);
		}

		// Invoked by method name, so renaming CloseWaitWindow breaks this call.
		Invoke("CloseWaitWindow", 0.1f);

		var resultString = result.resultString;

		// On "ERROR", neither the event nor IsTimeGet is set.
		if (resultString == "ERROR")
		{
			OpenNoInternetWindow();
			yield break;
		}

		if (resultString != string.Empty)
		{
			try
			{
				var requestAnswer = JsonMapper.ToObject(resultString);
				if (requestAnswer.Keys.Contains("data") && requestAnswer["data"].Keys.Contains("__time"))
				{
					serverTime = int.Parse(requestAnswer["data"]["__time"].ToString());
				}
				else
				{
					Debug.LogError("Error request " + resultString);
				}

				// Reads the ban code even when __time was missing. Any exception in parsing is
				// caught and the raw response logged.
				SetBanInStart(requestAnswer);
			}
			catch (Exception)
			{
				Debug.LogError(resultString);
			}
		}
		else
		{
			Debug.LogError(string.Format("request return empty string..."));
		}

		OnServerTimeSync();

		IsTimeGet = true;
	}

	private void SetBanInStart(JsonData requestAnswer)
	{
		// Resets to no ban first, so codes other than "1" to "4" leave no ban.
		banType = BanType.NO_BAN;
		if (requestAnswer["data"]["ban"] != null && requestAnswer["data"]["ban"].ToString() != string.Empty)
		{
			switch (requestAnswer["data"]["ban"].ToString())
			{
				case "1":
					banType = BanType.TIME_REWIND_BAN;
					break;
				case "2":
					banType = BanType.PAYMENTS_CRACK_BAN;
					break;
				case "3":
					banType = BanType.REPAIR_BAN;
					break;
				case "4":
					banType = BanType.SAVE_REPAIR;
					break;
			}
		}
	}

	public BanType GetBanType()
	{
		return banType;
	}
	public void SetNoBan()
	{
		banType = BanType.NO_BAN;
	}

	public static int TwelveHour = 12;
	private static UnixTime _instance;
	private int serverTime;
	private float _autosaveTime = 180;

	private BanType banType;

	private void CloseWaitWindow()
	{
		if (WaitToLoadWindow.instance != null)
		{
			WaitToLoadWindow.instance.CloseWindow(false);
		}
	}

	private void OpenNoInternetWindow()
	{
		if (SceneManager.GetActiveScene().name == "PreGameScene")
		{
			return;
		}
		StartCoroutine(CheckForTutorialBeforeOpenNoInternetWindow());
	}

	private IEnumerator CheckForTutorialBeforeOpenNoInternetWindow()
	{
		// Polls once a second while the tutorial runs, then shows the window only if the
		// connection is still down.
		while (UserController.instance != null && WorldManager.instance.worldState == WorldState.TUTORIAL)
		{
			yield return new WaitForSeconds(1f);
		}
		if (NetworkManager.checkInternetQuick())
		{
			yield break;
		}
		WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
	}

	private void Tick()
	{
		serverTime++;
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			// Marks the time as stale on resume and requests it again.
			IsTimeGet = false;
			CheckServerTimeWebRequest();
		}
	}

	private void OnDestroy()
	{
		Timer.OnTick -= Tick;
	}
}
