/*
 * A rate prompt window. Opening it fills localized texts, loads a character sprite from Resources
 * and scales the window in from zero. RateNow checks connectivity. With a connection it opens the
 * store page, reports a social/rate action to QuestManager, saves a ClickRateButton preference one
 * second later and closes. Without one it closes and opens a no-internet simple window. Closing
 * unloads the sprite and sets NotificationManager.showRate to the opposite of dontShowAgain.
 */
using UnityEngine;
using System.Collections;

using TMPro;


public class RateWindow : Window
{
	[SerializeField] GameObject window;
	public TextMeshProUGUI titleLabel;
	public TextMeshProUGUI messageLabel;
	public TextMeshProUGUI rateLabel;
	public bool dontShowAgain = false;

    [SerializeField]
    UnityEngine.UI.Image characterSprite;
    Sprite loadedSprite;

	public void ChangeShowState()
	{
		SoundManager.Instance.PlaySingle("Click");
		// Each call flips the flag, and CloseWindow reads it.
		dontShowAgain = !dontShowAgain;
	}

    public void Initialization(){



    }

    void SetSprites(bool setNow)
    {
        if (setNow)
            {

                characterSprite.enabled = true;

                loadedSprite = Resources.Load<Sprite>("BigSprites/Deep/Profession/Jane_rate");   
                
            characterSprite.sprite = loadedSprite;
            characterSprite.preserveAspect = true;
            // If the load fails the Image is hidden, so no blank image is shown.
            if (characterSprite.sprite == null)
                characterSprite.enabled = false;
        }
        else
        {
            // The Image's reference is cleared before the sprite asset is unloaded.
            characterSprite.sprite = null;
            Resources.UnloadAsset(loadedSprite);
        }

        
    }

	public void RateNow()
	{
        RateChecked ();
	}

    void RateChecked()
    {
        SoundManager.Instance.PlaySingle("Click");
        // check internet connection first.
        if (NetworkManager.checkInternetQuick())
        {
            // open the rate page on google play.
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.drasarex.deep");
            QuestManager.instance.CheckAction("social", "rate", "1", 0.5f,1);
            // The preference is written one second later through Invoke.
            Invoke ("InvokeSetInt", 1.0f);
            // close window.
            CloseWindow(false);
        }
        else
        {
            // if no internet, on clicking rate now, will show informational message.
            CloseWindow(false);
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
        }
    }

    void InvokeSetInt ()
    {
        SaveManagerNamespace.PrefsManager.SetObj (
            SaveManagerNamespace.PrefsTypes.ClickRateButton,
            1
        );
    }

	public override void OpenWindow (int id, System.Collections.Hashtable contentParams)
	{
		// contentParams is not passed on; the base receives null.
		base.OpenWindow (id, null);
        titleLabel.text = Lang.localeDictionary["flash:1511427603492"];
        messageLabel.text = Lang.localeDictionary["flash:1511428968453"];
        rateLabel.text = Lang.localeDictionary["flash:1511427733083"];

        this.SetSprites(true);
        // Animates from zero scale to the current scale over 0.3 seconds.
        iTween.ScaleFrom(window, iTween.Hash("scale", Vector3.zero, "time", 0.3f));
    }

	public override void CloseWindow (bool CascadeClose = false)
	{
        SetSprites(false);
        base.CloseWindow(CascadeClose);
		// save the player's preferences.
		if (dontShowAgain)
			NotificationManager.instance.showRate = false;
		else
			NotificationManager.instance.showRate = true;
			
		// If the window closes mid-animation its scale is reset to one; otherwise the next
		// ScaleFrom would end at the smaller scale.
		if (transform.localScale.x < 1.0f)  
			transform.localScale = Vector3.one;
	}
}
