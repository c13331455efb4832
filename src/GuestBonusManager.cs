/*
 * Counts the player's actions in a friend's world toward tiered guest rewards. GetData reads the
 * guest tiers from storage sorted by order, maps each action threshold to its guest sid and loads
 * the saved count. Each Stock.OnGuestAction then raises the count, pushes a new caption through
 * OnButtonViewUpdate and opens the reward window when the count lands exactly on a threshold. The
 * count is saved in OnDisable, and outside friend worlds nothing is loaded, shown or saved. The
 * tier collections start null, so GetData must run before an action arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuestBonusManager : MonoBehaviour
{
    private static GuestBonusManager _instance;
    public static GuestBonusManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GuestBonusManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Отрыто ли окно наград за действия
    /// </summary>
    bool rewardWindowIsOpen;

    [SerializeField]
    GameObject guestBonusButton;

    /// <summary>
    /// Окно награды можно открыть только если сделано n кликов, где n == необходимому показателю сделаных действий
    /// </summary>
    int madeActions;
    /// <summary>
    /// Largest action threshold among the guests, set in GetData; reaching it hides the button.
    /// </summary>
    int maxActions;

    /// <summary>
    /// Guest sid keyed by guest order, iterated in ascending order; "nearest" lookups take the
    /// first match, so they find the nearest threshold only if thresholds grow with order.
    /// </summary>
    SortedList<int, int> orderAndSid;
    /// <summary>
    /// Guest sid keyed by its action threshold.
    /// </summary>
    Dictionary<int,int> needActsAndSid;

    public void LoadRewardData()
    {
        if (WorldManager.instance.worldState != WorldState.FRIEND_WORLD)
        {
            return;
        }

        GetData();
    }

    public void DelayedOpenInformationWindow()
    {
        // Opens the information window after 0.3 s.
        Invoke("OpenInformationWindow", 0.3f);
    }

    /// <summary>
    /// Открыть окно инфы о наградах
    /// </summary>
    public void OpenInformationWindow()
    {
        Hashtable h = new Hashtable();

        // The information window receives the made count and the order-to-sid list.
        h.Add("madeAct", madeActions);
        h.Add("dict", orderAndSid);

        WindowManager.instance.AddWindowToQueue<GuestActionRewardWindow>(WindowPriority.Normal, h);
    }

    void Start()
    {
        // The action handler is subscribed in every world, but the button is set up only in friend
        // worlds.
        Stock.OnGuestAction += MadeGuestClick;
        if (WorldManager.instance.worldState != WorldState.FRIEND_WORLD)
        {
            return;
        }

        guestBonusButton = TopPanelUI.instance._GuestBonusButton;
        TryDisableGuestBonusButton();

        StartCoroutine("WaitViewUpdate");
    }

    /// <summary>
    /// Waits up to 1000 frames for the button to become active, so that GuestBonusButton has
    /// subscribed in OnEnable before the first update. If the button never activates, the update is
    /// skipped; if no button is found at all, the update runs at once.
    /// </summary>
    IEnumerator WaitViewUpdate()
    {
        int tryCount = 1000;

        if (guestBonusButton == null)
        {
            guestBonusButton = GameObject.Find("GuestActionButtonUI");
        }
        if (guestBonusButton != null)
        {
            while (!guestBonusButton.activeInHierarchy)
            {
                if (tryCount <= 0)
                {
                    yield break;
                }

                --tryCount;

                yield return new WaitForEndOfFrame();
            }
        }

        UpdateButtonView();
    }

    private void TryDisableGuestBonusButton()
    {
        // Hides the button once every tier has been reached.
        if(madeActions >= maxActions)
        {
            guestBonusButton.SetActive(false);
            return;
        }
    }

    void GetData()
    {
        orderAndSid = new SortedList<int, int>(); ;
        needActsAndSid = new Dictionary<int, int>();
        foreach (StorageList.GuestData g in StorageManager.storagelist.Guests)
        {
            // SortedList.Add throws if two guests share an order value.
            orderAndSid.Add(g._order, g._sid);
        }

        foreach (KeyValuePair<int, int> pair in orderAndSid)
        {
            // Dictionary.Add throws if two guests share an action threshold.
            needActsAndSid.Add(StorageManager.storagelist.GetGuest(pair.Value)._actionsCount, pair.Value);
            if (StorageManager.storagelist.GetGuest(pair.Value)._actionsCount > maxActions)
            {
                maxActions = StorageManager.storagelist.GetGuest(pair.Value)._actionsCount;
            }
        }


        madeActions = (int)SaveManagerNamespace.PrefsManager.GetObj(SaveManagerNamespace.PrefsTypes.MadeGuestActions);
    }

    public event Action<ButtonUpdateParametr> OnButtonViewUpdate;

    /// <summary>
    /// Builds the "made/next" caption and the reward sprite sid. When the count sits exactly on a
    /// threshold, the caption points to the following tier: with thresholds 5 and 10, a count of 5
    /// gives "5/10" and the 10-tier's first reward. Otherwise the caption shows the next threshold
    /// above, e.g. 7 gives "7/10". Past the last tier GetNearestCount returns 0, and sid stays 0.
    /// </summary>
    void UpdateButtonView()
    {
        int sid = 0;
        string madeText;
        int nearestCount = GetNearestCount();

        if (madeActions == nearestCount)
        {
            foreach (KeyValuePair<int, int> pair in orderAndSid)
            {
                StorageList.GuestData gData = StorageManager.storagelist.GetGuest(pair.Value);
                if (madeActions < gData._actionsCount)
                {
                    nearestCount = gData._actionsCount;
                    sid = gData._rewardSid[0];
                    break;
                }
            }
            madeText = madeActions + "/" + nearestCount;
        }
        else
        {
            madeText = madeActions + "/" + nearestCount;
            // nearestCount is a key of needActsAndSid unless every threshold has been passed.
            int guestSid;
            if (needActsAndSid.TryGetValue(nearestCount, out guestSid))
            {
                sid = StorageManager.storagelist.GetGuest(guestSid)._rewardSid[0];
            }
        }

        ButtonUpdateParametr param = new ButtonUpdateParametr()
        {
            sidForSprit = sid,
            messageText = madeText
        };

        OnButtonUpdate(param);
    }

    void OnButtonUpdate(ButtonUpdateParametr param)
    {
        if (OnButtonViewUpdate != null)
        {
            OnButtonViewUpdate(param);
        }

    }

    /// <summary>
    /// Returns the threshold of the first guest in order whose action count is at least
    /// madeActions, or 0 when every threshold is below it; an exact match counts as nearest.
    /// </summary>
    int GetNearestCount()
    {
        int nearCount = 0;
        foreach (KeyValuePair<int, int> pair in orderAndSid)
        {
            if (madeActions <= StorageManager.storagelist.GetGuest(pair.Value)._actionsCount)
            {
                nearCount = StorageManager.storagelist.GetGuest(pair.Value)._actionsCount;
                break;
            }
        }

        return nearCount;
    }

    void OpenRewardWindow()
    {
        // The reward window receives the count and a one-entry map from reward sid to reward
        // amount.
        Hashtable h = new Hashtable() { { "madeAct", madeActions }, {"rewardSidCount",  GetSidCountDictionary()}  };

        WindowManager.instance.AddWindowToQueue<GetGuestRewardWindow>(WindowPriority.Normal, h);
        rewardWindowIsOpen = true;
    }

    /// <summary>
    /// Uses the threshold just reached; the needActsAndSid indexer throws for a missing key, and
    /// only the first reward entry of the guest is returned.
    /// </summary>
    Dictionary<int, int> GetSidCountDictionary()
    {
        int nearest = GetNearestCount();
        int sidNum = needActsAndSid[nearest];

        return new Dictionary<int, int> { { StorageManager.storagelist.GetGuest(sidNum)._rewardSid[0], StorageManager.storagelist.GetGuest(sidNum)._rewardCount[0] } };
    }

    /// <summary>
    /// Counts first, then redraws the caption, then checks for a reward, so the caption already
    /// shows the next tier when the reward window opens.
    /// </summary>
    void MadeGuestClick()
    {
        madeActions++;
        UpdateButtonView();
        CheckForReward();
    }

    void CheckForReward()
    {
        // A reward fires only on an exact threshold match; since the count rises by one, each
        // threshold is hit once.
        if (madeActions == GetNearestCount())
        {
            TryDisableGuestBonusButton();
            OpenRewardWindow();
        }
    }

    void SaveGuestManagerPrefs()
    {
        SaveManagerNamespace.PrefsManager.SetObj(SaveManagerNamespace.PrefsTypes.MadeGuestActions, madeActions);
    }

    void OnDisable()
    {
        // Unsubscribes in every world but saves the count only in friend worlds.
        Stock.OnGuestAction -= MadeGuestClick;
        if (WorldManager.instance.worldState != WorldState.FRIEND_WORLD)
        {
            return;
        }

        SaveGuestManagerPrefs();
    }
}
