/*
 * Runs a two-step friends gift flow. InitializationGrab loads pending gifts and shows the grab
 * window, or goes straight to the send flow when there are none. Grabbing goes through GiftManager
 * and ends in CollectGift, which credits energy and then starts the send flow. InitializationSend
 * builds the all-friends and app-friends dictionaries, creates an item per friend in each grid and
 * selects everyone on the current tab. Item clicks update two parallel selection lists, which Send
 * uses to post a Facebook app request or send a gift.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SaveManagerNamespace;

public class ViralFriendsGift : MonoBehaviour
{
    public enum FriendsSwitch
    {
        ALL_FRIENDS,
        APP_FRIENDS
    }

    /// <summary>
    /// Active tab; it decides which friend dictionary SelectFriend and SelectAllFriends count and
    /// select from.
    /// </summary>
    FriendsSwitch friendsSwitch;

    [SerializeField] GameObject friendItemSend = null;
    [SerializeField] GameObject friendItemGrab = null;
    ViralFriendsGiftWindow viralWindowSend;
    ViralFriendsGiftGrabWindow viralWindowGrab;
    /// <summary>
    /// Items from both grids, so a friend shown on both tabs has two entries here, and
    /// SelectAllFriends marks all of them.
    /// </summary>
    List<ViralFriendsGiftItem> createdItems = new List<ViralFriendsGiftItem>();
    Dictionary<string, int> gifts = new Dictionary<string, int>();
    /// <summary>
    /// Keyed by user id; showAppFriends holds the subset whose key differs from the uid.
    /// </summary>
    Dictionary<string, FacebookFriendData> showAllFriends = new Dictionary<string, FacebookFriendData>();
    Dictionary<string, FacebookFriendData> showAppFriends = new Dictionary<string, FacebookFriendData>();
    /// <summary>
    /// Every selected friend's social id goes here. Only friends whose user id differs from the
    /// social id also go into selectFriendsUserID, so that list is never longer than this one.
    /// </summary>
    List<string> selectFriendsSocialID = new List<string>();
    List<string> selectFriendsUserID = new List<string>();

    /// <summary>
    /// True means invite mode: Send posts an app request filtered to non-users. False means gift
    /// mode.
    /// </summary>
    bool _sendInvite = true;

    public bool sendInvite
    {
        get { return _sendInvite; }
        set { _sendInvite = value; }
    }

    /// <summary>
    /// The grab window is looked up before OpenGrabWindow, which reads its grid to decide whether
    /// to skip to the send flow.
    /// </summary>
    public void InitializationGrab()
    {
        LoadGifts();
        if (viralWindowGrab == null)
        {
            viralWindowGrab = WindowManager.instance.GetWindow<ViralFriendsGiftGrabWindow>();
        }

        OpenGrabWindow(string.Empty);
        CreateGrabItems();
    }

    void InitializationSend()
    {
        friendsSwitch = FriendsSwitch.ALL_FRIENDS;
        // Subscribes to a static event; OnDisable removes the handler.
        ViralFriendsGiftItem.OnClick += SelectFriend;
        if (viralWindowSend == null)
        {
            viralWindowSend = WindowManager.instance.GetWindow<ViralFriendsGiftWindow>();
        }
        viralWindowSend.SwitchAppFriendPack(true);
        InitializeFriendsSendGrid();
        // With no friends the method stops here, so no send window is queued and no items are
        // created.
        if (showAllFriends.Count <= 0)
        {
            return;
        }

        if (showAppFriends.Count <= 0)
        {
            viralWindowSend.SwitchAppFriendPack(false);
        }

        OpenSendWindow();
        CreateSendItems();
        SelectAllFriends(true);
    }

    /// <summary>
    /// needAdd true adds the friend once, ignoring a social id that is already selected. False
    /// removes both ids, but only if the social id is selected.
    /// </summary>
    public void SelectFriend(string pickedFriendId, string pickedFriendSocialId, bool needAdd)
    {
        if (needAdd)
        {
            if (!selectFriendsSocialID.Contains(pickedFriendSocialId))
            {
                selectFriendsSocialID.Add(pickedFriendSocialId);

                if (pickedFriendId != pickedFriendSocialId)
                {
                    selectFriendsUserID.Add(pickedFriendId);
                }
            }
        }
        else
        {
            if (selectFriendsSocialID.Contains(pickedFriendSocialId))
            {
                selectFriendsSocialID.Remove(pickedFriendSocialId);
                selectFriendsUserID.Remove(pickedFriendId);
            }
        }

        Dictionary<string, FacebookFriendData> showFriendDictionary;
        if (friendsSwitch == FriendsSwitch.ALL_FRIENDS)
        {
            showFriendDictionary = showAllFriends;
        }
        else
        {
            showFriendDictionary = showAppFriends;
        }

        // Example: 5 friends on the tab with 5 selected turns the select-all toggle on; 4 selected
        // turns it off.
        if (selectFriendsSocialID.Count >= showFriendDictionary.Count)
        {
            viralWindowSend.SwitchSelection(true);
        }
        else
        {
            viralWindowSend.SwitchSelection(false);
        }

        if (selectFriendsSocialID.Count <= 0)
        {
            viralWindowSend.SwitchSendButton(false);
        }
        else
        {
            viralWindowSend.SwitchSendButton(true);
        }
    }

    /// <summary>
    /// Marks or unmarks every created item on both tabs, then rebuilds both selection lists from
    /// the active tab's dictionary only. The active tab's sprite gets the wider 235 px ActiveTab
    /// look, and the other tab's sprite gets the 203 px Tab look.
    /// </summary>
    public void SelectAllFriends(bool selectAll)
    {
        foreach (ViralFriendsGiftItem item in createdItems)
        {
            item.SwitchMark(selectAll);
        }
        selectFriendsSocialID.Clear();
        selectFriendsUserID.Clear();
        Dictionary<string, FacebookFriendData> showFriendDictionary = new Dictionary<string, FacebookFriendData>();
        if (friendsSwitch == FriendsSwitch.ALL_FRIENDS)
        {
            showFriendDictionary = showAllFriends;
            if (viralWindowSend.allFSprite.gameObject.activeInHierarchy)
            {
                viralWindowSend.allFSprite.spriteName = "ActiveTab";
                viralWindowSend.allFSprite.SetDimensions(235, 60);
                viralWindowSend.allFSprite.GetComponentInParent<UIButton>().normalSprite = "ActiveTab";
            }
            if (viralWindowSend.appFSprite.gameObject.activeInHierarchy)
            {
                viralWindowSend.appFSprite.spriteName = "Tab";
                viralWindowSend.appFSprite.SetDimensions(203, 60);
                viralWindowSend.appFSprite.GetComponentInParent<UIButton>().normalSprite = "Tab";
            }
        }
        else if (friendsSwitch == FriendsSwitch.APP_FRIENDS)
        {
            showFriendDictionary = showAppFriends;
            if (viralWindowSend.allFSprite.gameObject.activeInHierarchy)
            {
                viralWindowSend.allFSprite.spriteName = "Tab";
                viralWindowSend.allFSprite.SetDimensions(203, 60);
                viralWindowSend.allFSprite.GetComponentInParent<UIButton>().normalSprite = "Tab";
            }
            if (viralWindowSend.appFSprite.gameObject.activeInHierarchy)
            {
                viralWindowSend.appFSprite.spriteName = "ActiveTab";
                viralWindowSend.appFSprite.SetDimensions(235, 60);
                viralWindowSend.appFSprite.GetComponentInParent<UIButton>().normalSprite = "ActiveTab";
            }
        }

        // When selectAll is false the lists stay empty, so the send button is disabled.
        if (selectAll)
        {
            foreach (KeyValuePair<string, FacebookFriendData> item in showFriendDictionary)
            {
                selectFriendsSocialID.Add(item.Value.uid);
                if (item.Key != item.Value.uid)
                {
                    selectFriendsUserID.Add(item.Key);
                }
            }
        }
        viralWindowSend.SwitchSendButton(selectAll);
    }

    /// <summary>
    /// Switching tabs reselects every friend on the new tab; re-choosing the current tab changes
    /// nothing.
    /// </summary>
    public void SwitchToFriends(FriendsSwitch fSwitch)
    {
        if (friendsSwitch == fSwitch)
        {
            return;
        }
        friendsSwitch = fSwitch;
        SelectAllFriends(true);
    }

    public void Grab()
    {
        // Removing before adding keeps CollectGift subscribed once, however often Grab is called.
        GiftManager.OnGrab -= CollectGift;
        GiftManager.OnGrab += CollectGift;
        GiftManager.instance.GrabGifts();
    }

    public void Send()
    {
        // Invite mode needs at least one selected friend but sends no ids; SendRequestCoro swaps
        // them for the non-user filter.
        if (_sendInvite)
        {
            if (selectFriendsSocialID.Count <= 0)
            {
                return;
            }
            SendRequest(Lang.localeDictionary["flash:1382952380197"], Lang.localeDictionary["flash:1382952379702"]);
        }
        else
        {
            if (selectFriendsUserID.Count > 0)
            {
                // SendGift passes only the first selected user id to GiftManager.SendGifts.
                SendGift();
            }
            else
            {
                SendRequest(Lang.localeDictionary["flash:1462889362615"], Lang.localeDictionary["flash:1463400018504"]);
            }
        }
        viralWindowSend.CloseWindow(false);
        // Cycles the stored counter through 1, 2, 3: stored 3 gives 4, which wraps to 1.
        int serialNumber = (int)PrefsManager.GetObj(PrefsTypes.OpenNumber) + 1;
        if (serialNumber >= 4)
        {
            serialNumber = 1;
        }
        PrefsManager.SetObj(PrefsTypes.OpenNumber, serialNumber);
    }

    void LoadGifts()
    {
        gifts = GiftManager.instance.LoadGifts();
    }

    void SendRequest(string title, string description)
    {
        StartCoroutine(SendRequestCoro(title, description));
    }

    /// <summary>
    /// The wait window stays up only while connectivity is checked. The request is posted only when
    /// online and logged in to Facebook; otherwise a login notice or a no-internet window is shown.
    /// </summary>
    IEnumerator SendRequestCoro(string fbRequestTitle, string fbRequestMessage)
    {
        WaitToLoadWindow.instance.OpenWindow();
        yield return StartCoroutine(NetworkManager.instance.CheckInternet());
        WaitToLoadWindow.instance.CloseWindow(false);
        if (NetworkManager.instance.IsInternetConnected())
        {
            if (SocialNetworking.instance.IsLoggedToFB())
            {
                // The list is passed by reference, not copied.
                List<string> socialIds = selectFriendsSocialID;
                List<object> filter = null;
                if (_sendInvite)
                {
                    filter = new List<object>() { "app_non_users" };
                    socialIds = null;
                }

                FacebookManager.instance.FacebookAppRequest(fbRequestMessage, socialIds, filter, null, 30, string.Empty, fbRequestTitle);
            }
            else
            {
                Hashtable content = new Hashtable();
                content.Add("needCheckBox", false);
                WindowManager.instance.AddWindowToQueue<LoginNoticeWindow>(WindowPriority.Low, content);
            }
        }
        else
        {
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
        }
    }

    /// <summary>
    /// Energy is 30 per entry in GiftManager's gift collection, so 3 gifts give 90. The reward
    /// animation is placed 2 units above the camera at z 0, and the send flow opens afterwards.
    /// </summary>
    void CollectGift(string answer)
    {
        int energyForGift = GiftManager.instance.gifts.Count * 30;
        Stock.instance.Add(Sid.Energy, energyForGift);
        Dictionary<int, int> bonus = new Dictionary<int, int>();
        bonus.Add(Sid.Energy, energyForGift);

        Vector3 pos = Camera.main.gameObject.transform.position + new Vector3(0, 2, 0);
        pos.z = 0;
        Treasures.instance.StartCoroutine(Treasures.instance.InstantiateBonus(bonus, pos, true, 1f));
        InitializationSend();
    }

    void SendGift()
    {
        GiftManager.instance.SendGifts(selectFriendsUserID[0], 28);
        SendRequest(Lang.localeDictionary["flash:1462889362615"], Lang.localeDictionary["flash:1463400018504"]);
    }

    void OpenSendWindow()
    {
        Hashtable content = new Hashtable();
        // The window receives the invite flag, and in invite mode the app-friends pack is hidden.
        content.Add("needInvite", _sendInvite);

        WindowManager.instance.AddWindowToQueue<ViralFriendsGiftWindow>(WindowPriority.Normal, content);
        if (_sendInvite)
        {
            viralWindowSend.SwitchAppFriendPack(false);
        }
    }

    void OpenGrabWindow(string answer)
    {
        // With no loaded gifts and an empty grab grid, the grab window is skipped and the send
        // flow opens instead.
        if (gifts.Count <= 0 && viralWindowGrab.grid.transform.childCount <= 0)
        {
            InitializationSend();
            return;
        }
        Hashtable content = new Hashtable();
        content.Add("gifts", gifts);
        WindowManager.instance.AddWindowToQueue<ViralFriendsGiftGrabWindow>(WindowPriority.Normal, content);
    }

    /// <summary>
    /// Uses the same skip rule as InitializeFriendsSendGrid, so each grid gets one item per
    /// dictionary entry.
    /// </summary>
    void CreateSendItems()
    {
        foreach (KeyValuePair<string, FacebookFriendData> item in showAllFriends)
        {
            if (item.Key == "1" || item.Value.uid == string.Empty)
            {
                continue;
            }
            CreateItem(item.Key, item.Value, viralWindowSend.allFriendsGrid);
        }

        foreach (KeyValuePair<string, FacebookFriendData> item in showAppFriends)
        {
            if (item.Key == "1" || item.Value.uid == string.Empty)
            {
                continue;
            }
            CreateItem(item.Key, item.Value, viralWindowSend.appFriendsGrid);
        }

        viralWindowSend.allFriendsGrid.GetComponent<UIGrid>().Reposition();
        viralWindowSend.appFriendsGrid.GetComponent<UIGrid>().Reposition();
        // Scrolling is turned on only for more than 6 entries.
        if (showAllFriends.Count <= 6)
        {
            viralWindowSend.allFriendScroll.enabled = false;
        }
        else
        {
            viralWindowSend.allFriendScroll.enabled = true;
        }

        if (showAppFriends.Count <= 6)
        {
            viralWindowSend.appFriendsScroll.enabled = false;
        }
        else
        {
            viralWindowSend.appFriendsScroll.enabled = true;
        }
    }

    void CreateItem(string fId, FacebookFriendData fData, GameObject parent)
    {
        GameObject item = NGUITools.AddChild(parent, friendItemSend);
        ViralFriendsGiftItem itemScript = item.GetComponent<ViralFriendsGiftItem>();
        itemScript.Initialization(fId, fData);
        createdItems.Add(itemScript);
    }

    void CreateGrabItems()
    {
    }

    /// <summary>
    /// Both dictionaries are cleared first, so calling InitializeFriendsSendGrid again rebuilds
    /// them rather than adding to them.
    /// </summary>
    void InitializeFriendsSendGrid()
    {
        showAllFriends.Clear();
        showAppFriends.Clear();

        var friends = FriendData.instance.GetPlayerFriends();

        int maxCountFriends = 50;
        int currentFriend = 0;
        foreach (var pair in friends)
        {
            // The counter rises before the skip check, so at most 51 entries are examined, skipped
            // ones included.
            if (currentFriend > maxCountFriends)
            {
                break;
            }
            currentFriend++;
            if (pair.Key == "1" || pair.Value.uid == string.Empty)
            {
                continue;
            }
            showAllFriends.Add(pair.Key, pair.Value);
            // A friend in the game is listed under a user id other than the social id, as
            // SelectFriend tells them apart.
            if (pair.Key != pair.Value.uid)
            {
                showAppFriends.Add(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// Unsubscribes from all three static events so no handler runs on this object once it is
    /// disabled.
    /// </summary>
    void OnDisable()
    {
        ViralFriendsGiftItem.OnClick -= SelectFriend;
        GiftManager.OnSend -= OpenGrabWindow;
        GiftManager.OnGrab -= CollectGift;
    }
}
