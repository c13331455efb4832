/*
 * Asks the player to connect to Facebook. OpenWindow reads the optional "needCheckBox" and
 * "needParticles" flags, lays out the window and scales it in from zero. LoginChecked saves the
 * connect request, then either starts the Facebook connection and reports a quest action or shows
 * a no-internet notice. The "don't show again" choice takes effect only on close.
 */
using System.Collections;
using Facebook.Unity;
using SaveManagerNamespace;
using UnityEngine;
using UnityEngine.UI;

public class LoginNoticeWindow : Window
{
    /// <summary>
    /// Toggled by ChangeShowState and read in CloseWindow; it starts from its serialized value.
    /// </summary>
    public bool dontShowAgain;
    public GameObject checkBox;
    public GameObject button;
    public UILabel messageLabel;
    public UILabel buttonLabel;
    public UILabel dontShowLabel;
    public GameObject buttonParticles;

    [SerializeField] 
    public UI2DSprite characterSprite;

    private Sprite loadedSprite;

    public LoginNoticeWindow()
    {
    }

    public void Initialization(bool needCheckBox = false, bool needParticles = false)
    {
        // With the checkbox visible, the button sits higher (y -73.1) to leave room for it;
        // without the checkbox it sits at y -106.4.
        if (needCheckBox)
        {
            NGUITools.SetActive(this.checkBox, true);
            this.button.transform.localPosition = new Vector3(130f, -73.1f, 0.0f);
        }
        else
        {
            NGUITools.SetActive(this.checkBox, false);
            this.button.transform.localPosition = new Vector3(130f, -106.4f, 0.0f);
        }
        if (needParticles)
            NGUITools.SetActive(this.buttonParticles, true);
        else
            NGUITools.SetActive(this.buttonParticles, false);
    }
    
    private void SetSprites(bool setNow)
    {
        if (setNow)
        {
            loadedSprite = Resources.Load<Sprite>("BigSprites/RateAndFb/FbPic");
            characterSprite.sprite2D = loadedSprite;
            characterSprite.MakePixelPerfect();
        }
        else
        {
            characterSprite.sprite2D = null;
            Resources.UnloadAsset(loadedSprite);
        }
    }

    public void ChangeShowState()
    {
        SoundManager.Instance.PlaySingle("Click");
        this.dontShowAgain = !this.dontShowAgain;
    }

    public void Login()
    {
        this.LoginChecked();
    }

    public void LoginChecked()
    {
        // The NeedConnectFb flag is saved before the network check, so it is set even when the
        // player is offline.
        PrefsManager.SetObj(PrefsTypes.NeedConnectFb, 1);
        SoundManager.Instance.PlaySingle("Click");
        if (NetworkManager.checkInternetQuick())
        {
            SocialNetworking.instance.ConnectToFB();
            QuestManager.instance.CheckAction("social", "facebook", "2704", 0.5f, 1);
            this.CloseWindow(false);
        }
        else
        {
            // The window closes first, then the no-internet notice opens above other windows.
            this.CloseWindow(false);
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
        }
    }

    /// <summary>
    /// Called than window opening. Call setup method (Initialization(...);). Called at WindowManager if window opening something
    /// </summary>
    /// <param name="id">Id storage</param>
    /// <param name="contentParams"></param>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, null);
        bool needParticles = false;
        bool needCheckBox = false;
        // Both flags default to false when the table is null or lacks a key; a key that is present
        // must hold a bool, or the cast throws.
        if (contentParams != null)
        {
            if (contentParams["needParticles"] != null)
                needParticles = (bool)contentParams["needParticles"];
            if (contentParams["needCheckBox"] != null)
                needCheckBox = (bool)contentParams["needCheckBox"];
        }
        this.Initialization(needCheckBox, needParticles);
        
        // iTween grows the window from zero to its current scale over 0.3 seconds.
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        // Closing during the scale-in tween would leave the window shrunk, so any scale under 1 is
        // reset.
        if (this.transform.localScale.x < 1.0)
            this.transform.localScale = Vector3.one;
        // showFB ends as the opposite of dontShowAgain.
        if (this.dontShowAgain)
            NotificationManager.instance.showFB = false;
        else
            NotificationManager.instance.showFB = true;
    }
}
