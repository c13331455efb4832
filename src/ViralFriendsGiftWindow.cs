/*
 * A friend-picking popup holding the all-friends and app-friends grids with their scroll views, a
 * select-all mark and a send button. Clicks are forwarded to ViralFriendsGift: the tabs go to
 * SwitchToFriends, select-all to SelectAllFriends and send to Send. The controller calls
 * SwitchSelection and SwitchSendButton back so the mark and button follow the selection.
 * OpenWindow reads needInvite to choose the title and icon, and closing stores tomorrow's midnight
 * time.
 */
using System.Collections;
using UnityEngine;
using SaveManagerNamespace;

public class ViralFriendsGiftWindow : Window
{
    public GameObject allFriendsGrid;
    public GameObject appFriendsGrid;
    public UIScrollView allFriendScroll;
    public UIScrollView appFriendsScroll;

    [SerializeField] UISprite mailOrNectarSprite;
    [SerializeField] UILabel titleLabel;
    [SerializeField] GameObject sendButton;
    [SerializeField] UISprite sendButtonSprite;
    [SerializeField] UILabel buttonLabel;
    [SerializeField] UILabel chooseAllLabel;
    [SerializeField] UILabel allFriendsButtonLabel;
    [SerializeField] UILabel appFriendsButtonLabel;
    [SerializeField] UIFont normFont;
    [SerializeField] UIFont greyFont;
    [SerializeField] GameObject appFriendButton;
    [SerializeField] GameObject markSprite;
    [SerializeField] ViralFriendsGift viralController;

    public UISprite allFSprite;
    public UISprite appFSprite;
    string titleText;
    /// <summary>
    /// Local copy of the select-all mark state; SelectAll toggles it and SwitchSelection overwrites
    /// it.
    /// </summary>
    bool selectAll;

    public void SelectAll()
    {
        SoundManager.Instance.PlaySingle("Click");
        selectAll = !selectAll;
        NGUITools.SetActive(markSprite, selectAll);
        viralController.SelectAllFriends(selectAll);
    }

    /// <summary>
    /// Sets the title key that Start reads. OpenWindow activates the object and calls this in the
    /// same call, so Start runs afterwards with titleText set.
    /// </summary>
    public void Initialize(bool needInvite)
    {
        if (needInvite)
        {
            titleText = "flash:1462980199131";
            mailOrNectarSprite.spriteName = "MailIco";
        }
        else
        {
            titleText = "flash:1462979999879";
            mailOrNectarSprite.spriteName = "EnergyIconSmall";
        }
        mailOrNectarSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        mailOrNectarSprite.MakePixelPerfect();
        // The icon is fitted inside 43x38. When it is too large, the longer side is clamped and
        // the other follows the sprite's aspect ratio. Example: 60 wide by 50 tall is wider, so
        // width becomes 43 and height about 36.
        int maxHeight = 38;
        int maxWidth = 43;
        if (mailOrNectarSprite.height > maxHeight || mailOrNectarSprite.width > maxWidth)
        {
            if (mailOrNectarSprite.height > mailOrNectarSprite.width)
            {
                mailOrNectarSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                mailOrNectarSprite.SetDimensions(10, maxHeight);
            }
            else
            {
                mailOrNectarSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                mailOrNectarSprite.SetDimensions(maxWidth, 10);
            }
        }
    }

    public void SwitchSelection(bool enable)
    {
        selectAll = enable;
        NGUITools.SetActive(markSprite, enable);
    }

    /// <summary>
    /// Returns early when the collider is already in the requested state. Disabling also turns the
    /// collider off so clicks are ignored, and greys out the icon, label font and sprite.
    /// </summary>
    public void SwitchSendButton(bool enable)
    {
        var sendButtonCollider = sendButton.GetComponent<Collider>();
        if (sendButtonCollider.enabled == enable)
        {
            return;
        }
        sendButtonCollider.enabled = enable;

        string target;
        if (enable)
        {
            mailOrNectarSprite.color = Color.white;
            buttonLabel.color = Color.white;
            buttonLabel.bitmapFont = normFont;
            target = "YellowButton";
        }
        else
        {
            mailOrNectarSprite.color = new Color32(255, 255, 255, 80);
            buttonLabel.color = new Color32(255, 255, 255, 150);
            buttonLabel.bitmapFont = greyFont;
            target = "GreyButtonSoft";
        }
        sendButtonSprite.spriteName = target;
        UIButton uiButton = sendButton.GetComponent<UIButton>();
        uiButton.normalSprite = target;
    }

    public void ClickSend()
    {
        SoundManager.Instance.PlaySingle("Click");
        viralController.Send();
    }

    /// <summary>
    /// The click sound plays only on an actual tab change; SwitchToFriends likewise ignores the tab
    /// already shown.
    /// </summary>
    public void ClickAllFriends()
    {
        if (!allFriendsGrid.activeSelf)
        {
            SoundManager.Instance.PlaySingle("Click");
        }

        viralController.SwitchToFriends(ViralFriendsGift.FriendsSwitch.ALL_FRIENDS);
        NGUITools.SetActive(appFriendsGrid, false);
        NGUITools.SetActive(allFriendsGrid, true);
    }

    public void ClickAppFriends()
    {
        if (!appFriendsGrid.activeSelf)
        {
            SoundManager.Instance.PlaySingle("Click");
        }

        viralController.SwitchToFriends(ViralFriendsGift.FriendsSwitch.APP_FRIENDS);
        NGUITools.SetActive(appFriendsGrid, true);
        NGUITools.SetActive(allFriendsGrid, false);
    }

    /// <summary>
    /// Starts with the select-all mark on, matching the preselection made by ViralFriendsGift.
    /// </summary>
    void Start()
    {
        titleLabel.text = Lang.localeDictionary[titleText];
        buttonLabel.text = Lang.localeDictionary["flash:1382952380137"];
        chooseAllLabel.text = Lang.localeDictionary["flash:1406627330998"];
        allFriendsButtonLabel.text = Lang.localeDictionary["flash:1382952380139"];
        appFriendsButtonLabel.text = Lang.localeDictionary["flash:1382952380138"];
        selectAll = true;
        NGUITools.SetActive(markSprite, selectAll);

        if (viralController == null)
        {
            viralController = GetComponentInParent<ViralFriendsGift>();
        }
    }

    public void SwitchAppFriendPack(bool enable)
    {
        NGUITools.SetActive(appFriendButton, enable);
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id);
        bool needInvite = false;
        if (contentParams.ContainsKey("needInvite"))
        {
            needInvite = (bool)contentParams["needInvite"];
        }
        Initialize(needInvite);
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    /// <summary>
    /// Stores tomorrow's midnight under ViralGiftMidnight and flushes PlayerPrefs before clearing
    /// and closing, so the value persists even if the app exits right after.
    /// </summary>
    public override void CloseWindow(bool CascadeClose = false)
    {
        int tomorrowMidnight = UnixTime.instance.GetTommorowTime();
        PrefsManager.SetObj(PrefsTypes.ViralGiftMidnight, tomorrowMidnight);
        PlayerPrefs.Save();
        ClearObjects();
        base.CloseWindow(CascadeClose);
        if (transform.localScale.x < 1)
        {
            transform.localScale = Vector3.one;
        }
    }
}
