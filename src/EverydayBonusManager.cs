/*
 * Runs a five-day daily login bonus and the shine on the calendar button, keeping their state in
 * PrefsManager values. After all units load, it makes sure a time checkpoint exists. Then, outside
 * tutorial and friend worlds, it queues the daily bonus window with the current day number once
 * that checkpoint has passed. SetNewPrefs advances the day and moves the checkpoint to tomorrow;
 * until it runs, the checkpoint stays passed and the window would be queued again on the next
 * check.
 */
using UnityEngine;
using System.Collections;

public class EverydayBonusManager : MonoBehaviour
{
    private static EverydayBonusManager _instance;
    public static EverydayBonusManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EverydayBonusManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// What day were you log in
    /// </summary>
    [SerializeField]
    private int dayNumber;

    /// <summary>
    /// Unix time after which the next bonus is due, read from prefs in CheckForBonus.
    /// </summary>
    [SerializeField]
    private int timeChecpoint;

    public GameObject calendarShine;

    void Start()
    {
        SubscribeonLoad();
     }

    void SubscribeonLoad()
    {
        // Start only subscribes; the bonus work waits for UnitPool.OnAllUnitsLoad.
        UnitPool.OnAllUnitsLoad += InvokedStart;
    }

    void InvokedStart()
    {
        // Unsubscribes first, so the check runs only on the first load event.
        UnitPool.OnAllUnitsLoad -= InvokedStart;

        // A stored checkpoint of 0 means none has been stored yet; it is set to tomorrow, so this
        // first check returns without a window.
        if ((int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.TimeCheckpoint) == 0)
        {
            int tomoTime = UnixTime.instance.GetTommorowTime();
            SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.TimeCheckpoint, tomoTime);
        }

        CheckForBonus();

    }


    void CheckForBonus()
    {
        if (WorldManager.instance.worldState == WorldState.TUTORIAL)
        {
            return;
        }
        if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
        {
            return;
        }

        timeChecpoint = (int) SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.TimeCheckpoint);

        // Before the checkpoint no bonus is due, and the full interface is switched on instead.
        if (UnixTime.instance.GetNowTime() < timeChecpoint)
        {
            InterfaceManager.instance.SwitchInterface(InterfaceState.Full, false);
            return;
        }


        dayNumber = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.DayNumber);

        // Keeps the day in 1–5; the 6 stored after the fifth bonus restarts the cycle at 1.
        if (dayNumber <= 0 || dayNumber > 5)
        {
            dayNumber = 1;
        }

        // More than a day (86400 s) past the checkpoint means a day was missed, so the streak
        // restarts at 1.
        if (UnixTime.instance.GetNowTime() > timeChecpoint + 86400)
        {
            dayNumber = 1; //сбрасываемся
        }

        OpenDailyWindow();
    }

    void OpenDailyWindow()
    {
        Hashtable param = new Hashtable();
        // The window receives the day number under a key equal to the DayNumber enum name.
        string paramName = SaveManagerNamespace.PrefsTypes.DayNumber.ToString();
        param.Add(paramName, dayNumber);

        WindowManager.instance.AddWindowToQueue<EverydayBonusWindow>(WindowPriority.Normal, param);
    }

    /// <summary>
    /// Advances from the day last shown, e.g. day 5 is stored as 6 and read back as 1 by the range
    /// check.
    /// </summary>
    public void SetNewPrefs()
    {
        dayNumber++;

        SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.DayNumber, dayNumber);
        SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.TimeCheckpoint, UnixTime.instance.GetTommorowTime());
    }


    /// <summary>
    /// Shows the shine once the stored hide-until time has passed.
    /// </summary>
    void CheckShineInCalendarButton() 
    {
        int currTime = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.TimeForCalendarShine);

        if (UnixTime.instance.GetNowTime() < currTime)
        {
            SetCalendarShineEnabled(false);
        }
        else
        {
            SetCalendarShineEnabled(true);
        }
    }

    /// <summary>
    /// Hides the shine and stores tomorrow's time as the moment it may show again.
    /// </summary>
    public void GetTodayDayRewardInCalendar()
    {
        int time = UnixTime.instance.GetTommorowTime();

        SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.TimeForCalendarShine, time);

        SetCalendarShineEnabled(false);
    }

    public void SetCalendarShineEnabled(bool enabled)
    {
        NGUITools.SetActive(calendarShine, enabled);
    }
}
