/*
 * Decides when to queue a Facebook-login notice and a rate-the-game window while the game runs.
 * Start reads the two show flags from the user JSON, then sets both countdowns to 600 seconds. If
 * either flag is on, it starts the Tick coroutine. Tick lowers both countdowns once a second, and
 * each one that reaches zero calls its Open method. That method restarts the countdown before
 * checking its conditions, so a skipped window is retried only after another 600 seconds.
 * GetFBShow and GetRateShow write the flags back in the same "yes"/"no" form that Start reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour
{
    static NotificationManager _instance;

    /// <summary>
    /// Seconds left before each window is tried again; Tick lowers them by one per second and the
    /// Open methods reset them to 600.
    /// </summary>
    float timeForFBWindow;
    float timeForRateWindow;

    public bool showFB;
    public bool showRate;

    const string fbQuestId = "1154";
    const string rateQuestId = "1155";

    public static NotificationManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<NotificationManager>();
            }
            return _instance;
        }
    }

    void Start()
    {
        // A key holding "yes" turns the window on, and any other value turns it off. A missing key
        // means the user never chose, so the window defaults to on.
        if (SceneGameData.instance.userJsonFile.Keys.Contains("showFBWind"))
        {
            var temp = SceneGameData.instance.userJsonFile["showFBWind"].ToString();
            if (temp == "yes")
                showFB = true;
            else
                showFB = false;
        }
        else
            showFB = true;



        if (SceneGameData.instance.userJsonFile.Keys.Contains("showRateWind"))
        {
            var temp = SceneGameData.instance.userJsonFile["showRateWind"].ToString();
            if (temp == "yes")
                showRate = true;
            else
                showRate = false;
        }
        else
            showRate = true;




        RefreshTimeFB();
        RefreshTimeRate();

        // When both flags are off the countdown never starts. No later change to showFB or
        // showRate restarts it.
        if(showFB || showRate)
            StartCoroutine("Tick");
    }

    void RefreshTimeRate()
    {
        timeForRateWindow = 600;
    }

    void RefreshTimeFB()
    {
        timeForFBWindow = 600;
    }

    IEnumerator Tick()
    {
        // The loop ends once the component is found disabled at the top of an iteration.
        // Re-enabling it does not restart the countdown.
        while (enabled)
        {
            yield return new WaitForSeconds(1.0f);

            // Both counters drop together. A counter that isn't reset keeps going negative, but
            // the Open methods reset it as soon as it reaches zero.
            timeForRateWindow--;
            timeForFBWindow--;

            if (ShowFBWindow())
            {
                OpenFBWindow();
            }
            if (ShowRateWindow())
            {
                OpenRateWindow();
            }
        }
    }

    bool ShowFBWindow()
    {
        return timeForFBWindow <= 0;
    }

    void OpenFBWindow()
    {
        // The timer is reset before any early return, so a failed condition such as no internet
        // still waits a full 600 seconds before the next try.
        RefreshTimeFB();

        #region conditions
        if (!NetworkManager.checkInternetQuick())
            return;
        if (!showFB)
            return;
        if (!CheckQuestExist(fbQuestId))
            return;
        if (SocialNetworking.instance.IsLoggedToFB())
            return;
        // If the login notice is already on screen, no second copy is queued.
        if (WindowManager.instance.GetWindow<LoginNoticeWindow>().gameObject.activeSelf)
            return;
        #endregion

        Hashtable param = new Hashtable();
        param.Add("needCheckBox", true);
        WindowManager.instance.AddWindowToQueue<LoginNoticeWindow>(WindowPriority.OverOtherWindows, param);
    }

    bool ShowRateWindow()
    {
        return timeForRateWindow <= 0;
    }

    void OpenRateWindow()
    {
        RefreshTimeRate();

        #region conditions
        if (!NetworkManager.checkInternetQuick())
            return;
        if (!showRate)
            return;
        if (!CheckQuestExist(rateQuestId))
            return;
        // A stored ClickRateButton value of 1 suppresses the rate window for good.
        int rate_state = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.ClickRateButton);
        if (rate_state == 1)
            return;
        if (WindowManager.instance.GetWindow<RateWindow>().gameObject.activeSelf)
            return;
        #endregion

        Hashtable param = new Hashtable();
        param.Add("needCheckBox", true);
        // The rate window goes in at Low priority, while the login notice goes in at
        // OverOtherWindows.
        WindowManager.instance.AddWindowToQueue<RateWindow>(WindowPriority.Low, param);
    }

    /// <summary>
    /// Returns the flag as "yes" or "no", the same strings Start compares against when reading the
    /// user JSON.
    /// </summary>
    public string GetFBShow()
    {
        return showFB ? "yes" : "no";
    }

    public string GetRateShow()
    {
        return showRate ? "yes" : "no";
    }

    bool CheckQuestExist(string searchedQuest)
    {
        bool result = false;
        // Scans every QuestScrollItem under the quest presenter, including inactive ones is not
        // requested, so only active children are found. Returns true if any of them has the given
        // id; the loop does not stop at the first match.
        var items = TopPanelUI.instance.questPresenter.GetComponentsInChildren<QuestScrollItem>();
        foreach(var item in items)
        {
            if (item.questId == searchedQuest)
                result = true;
        }
        return result;
    }
}
