/*
 * Tab bar shared by the settings-area windows. Start localizes the four tab labels, shows the flag
 * for the current language and enlarges the tab of the window it belongs to. Each button closes
 * that window and queues the chosen one over other windows, unless the chosen one is already the
 * current window.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsButtonContainer : MonoBehaviour
{
    /// <summary>
    /// The window hosting this bar; its type decides which tab is highlighted and which button does
    /// nothing.
    /// </summary>
    [SerializeField] private Window currentWinow;

    [SerializeField] private TextMeshProUGUI langLabel;
    [SerializeField] private TextMeshProUGUI settingsLabel;
    [SerializeField] private TextMeshProUGUI feedbackLabel;
    [SerializeField] private TextMeshProUGUI gamesLabel;

    [SerializeField] private Image flagButtonSprite;
    [SerializeField] private Sprite[] languageSprites;

    [SerializeField] private RectTransform[] settingButtons;

    private void Start()
    {
        langLabel.text =		Lang.localeDictionary["flash:1504164602880"];
        settingsLabel.text =	Lang.localeDictionary["flash:1504164218512"];
        feedbackLabel.text =	Lang.localeDictionary["flash:1507300710593"];
        gamesLabel.text =		Lang.localeDictionary["flash:1512051720428"];

        // Language codes map to flag indices 0 to 8 in the order ru, en, de, pl, es, fr, it, nl,
        // pt, so languageSprites needs at least nine entries for pt; any other code leaves the
        // flag unchanged.
        switch(Lang.GetCurrLanguage())
        {
            case "ru":
            flagButtonSprite.sprite = languageSprites[0];
            break;
            case "en":
            flagButtonSprite.sprite = languageSprites[1];
            break;
            case "de":
            flagButtonSprite.sprite = languageSprites[2];
            break;
            case "pl":
            flagButtonSprite.sprite = languageSprites[3];
            break;
            case "es":
            flagButtonSprite.sprite = languageSprites[4];
            break;
            case "fr":
            flagButtonSprite.sprite = languageSprites[5];
            break;
            case "it":
            flagButtonSprite.sprite = languageSprites[6];
            break;
            case "nl":
            flagButtonSprite.sprite = languageSprites[7];
            break;
            case "pt":
            flagButtonSprite.sprite = languageSprites[8];
            break;
        }

        // All tabs are reset to scale one, then the current one is drawn at 1.2; index 0 is
        // language, 1 settings, 2 feedback and 3 games.
        for(int i = 0; i < settingButtons.Length; i++){
            settingButtons[i].localScale = Vector3.one;
        }

        if(currentWinow is ChooseLangWindow)
            settingButtons[0].localScale = new Vector3(1.2f, 1.2f, 1);
        else if(currentWinow is SettingsWindowUI)
            settingButtons[1].localScale = new Vector3(1.2f, 1.2f, 1);
        else if(currentWinow is FeedBackWindow)
            settingButtons[2].localScale = new Vector3(1.2f, 1.2f, 1);
        else if(currentWinow is OurGamesWindow)
            settingButtons[3].localScale = new Vector3(1.2f, 1.2f, 1);
    }

    public void LanguageBtn()
    {
        // Does nothing when already in this window; otherwise closes the current window first and
        // then queues the language window.
        if(!(currentWinow is ChooseLangWindow)){
            currentWinow.CloseWindow();
            WindowManager.instance.AddWindowToQueue<ChooseLangWindow>(WindowPriority.OverOtherWindows, null);
        }
    }

    public void SettingsBtn()
    {
        // The same pattern holds for settings, feedback and games: the button for the current
        // window is inert.
        if(!(currentWinow is SettingsWindowUI)){
            currentWinow.CloseWindow();
            WindowManager.instance.AddWindowToQueue<SettingsWindowUI>(WindowPriority.OverOtherWindows, null);
        }
    }

    public void FeedbackBtn()
    {
        if(!(currentWinow is FeedBackWindow)){
            currentWinow.CloseWindow();
            WindowManager.instance.AddWindowToQueue<FeedBackWindow>(WindowPriority.OverOtherWindows, null);
        }
    }

    public void OurGamesBtn()
    {
        if(!(currentWinow is OurGamesWindow)){
            currentWinow.CloseWindow();
            WindowManager.instance.AddWindowToQueue<OurGamesWindow>(WindowPriority.OverOtherWindows, null);
        }
    }
}
