/*
 * Keeps a process-wide list of countdown callbacks measured in ticks. Each TimerTick advances
 * curTime by one. Only when curTime reaches the earliest stored deadline (minTime) are the timers
 * due at that tick fired and removed. AddTimer stores an absolute tick, DeleteEvent cancels
 * without firing, and RefreshTime replays ticks missed against the server clock. InitTimer must
 * run before any add, delete or tick, since it creates the list and subscribes to scene load and
 * server sync.
 */
using System.Collections.Generic;

public class TimerCallback
{
    public delegate void TimerFinish(bool wasAccelerated);
    private static TimerCallback instance = null;

    private IList<TimerModel> timers;

    /// <summary>
    /// Ticks counted since InitTimer; every stored Time is measured on this scale.
    /// </summary>
    private int curTime;

    private static int maxID = 0;

    private int StartTimeTimer;

    /// <summary>
    /// Earliest stored deadline. It is int.MaxValue when no timer is stored, so TimerTick never
    /// scans.
    /// </summary>
    private int minTime = int.MaxValue;

    private int timerBeforePause;

    private int timeDurationAfterPause;

    public TimerCallback()
    {
    }

    public static TimerCallback Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TimerCallback();
            }
            return instance;
        }
    }

    private void HandleCallback()
    {
        for (int i = 0; i < timers.Count; i++)
        {
            TimerModel timer = timers[i];
            // A timer fires only at exactly its stored tick.
            if (timer.Time == curTime)
            {
                ClearTimerWithAction(timer);
                // Removing an entry shifts the list, so the index steps back to recheck the same
                // slot.
                i--;
            }
        }
    }

    private void ClearTimerWithAction(TimerModel timermodel)
    {
        TimerCallback.TimerFinish callback = timermodel.Callback;
        if (callback != null)
        {
            callback.Invoke(false);
        }
        ClearTimer(timermodel);
    }

    private void ClearTimer(TimerModel timermodel)
    {
        timers.Remove(timermodel);
        CheckForMinTime();
    }

    /// <summary>
    /// Cancels every timer registered with this delegate, without calling it.
    /// </summary>
    public void DeleteEvent(TimerCallback.TimerFinish curTime)
    {
        for (int i = 0; i < timers.Count; i++)
        {
            TimerModel timer = timers[i];
            if (timer.Callback == curTime)
            {
                ClearTimer(timer);
                i--;
            }
        }
        CheckForMinTime();
    }

    public void TimerTick()
    {
        curTime++;
        // Timers are scanned only when the earliest deadline is reached.
        if (curTime == minTime)
        {
            HandleCallback();
        }
    }

    private void CheckForMinCycle()
    {
        if (timers.Count == 0)
        {
            minTime = int.MaxValue;
        }
        else
        {
            minTime = timers[0].Time;
            foreach (TimerModel timer in timers)
            {
                if (timer.Time < minTime)
                {
                    minTime = timer.Time;
                }
            }
        }
    }

    /// <summary>
    /// timeLeft is an absolute tick here. 0 forces a full rescan; otherwise minTime is only ever
    /// lowered, and a minTime of 0 is treated as unset.
    /// </summary>
    private void CheckForMinTime(int timeLeft = 0)
    {
        if (timeLeft == 0)
        {
            CheckForMinCycle();
        }
        else if (minTime == 0)
        {
            minTime = timeLeft;
        }
        else if (timeLeft < minTime)
        {
            minTime = timeLeft;
        }
    }

    public void AddTimer(int timeLeft, TimerCallback.TimerFinish callback)
    {
        // A time of zero or less fires the callback at once, and nothing is stored.
        if (timeLeft <= 0)
        {
            if (callback != null)
            {
                callback.Invoke(false);
            }
            return;
        }
        // curTime 10 and timeLeft 5 store 15, which fires on the fifth tick from now.
        int cycle = timeLeft + curTime;
        CheckForMinTime(cycle);
        TimerModel timerModel = new TimerModel()
        {
            Id = maxID,
            Time = cycle,
            Callback = callback
        };
        timers.Add(timerModel);
        maxID++;
    }

    public void InitTimer()
    {
        LoadManager.SceneLoad += new System.Action(LoadManagerOnSceneLoad);
        timers = new List<TimerModel>();
        StartTimeTimer = UnixTime.instance.GetNowTime();
        UnixTime.OnServerTimeSync += new System.Action(RefreshTime);
    }

    public void RefreshTime()
    {
        int nowtimer = UnixTime.instance.GetNowTime();
        // Start 1000, curTime 50 and now 1080 replay 30 ticks, firing in order each timer due in
        // between. A negative result runs none.
        int cyclesgone = nowtimer - (StartTimeTimer + curTime);
        timeDurationAfterPause = cyclesgone;
        UpdateTimers();
    }

    private void UpdateTimers()
    {
        for (int i = 0; i < timeDurationAfterPause; i++)
        {
            TimerTick();
        }
        timeDurationAfterPause = 0;
    }

    /// <summary>
    /// On pause this records the time; on resume it stores the paused length in
    /// timeDurationAfterPause.
    /// </summary>
    private void TimerOnApplicationPause(bool b)
    {
        if (b)
        {
            timerBeforePause = UnixTime.instance.GetNowTime();
        }
        else
        {
            int nowTime = UnixTime.instance.GetNowTime();
            timeDurationAfterPause = nowTime - timerBeforePause;
            timerBeforePause = 0;
        }
    }

    private void LoadManagerOnSceneLoad()
    {
        // Pending timers are dropped on scene load without firing.
        timers.Clear();
        minTime = int.MaxValue;
    }
}
