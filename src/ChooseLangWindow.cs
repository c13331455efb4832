using System.Collections;
using SaveManagerNamespace;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The language list. A tapped item chooses its language; OK keeps it and, when it changed, loads
/// its texts and opens the scene again so everything shows in it.
/// </summary>
public class ChooseLangWindow : Window
{
    private string chosenLang;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        chosenLang = Lang.GetCurrLanguage();
    }

    public void SetLang(string langCode)
    {
        chosenLang = langCode;
        // Only the chosen item keeps its tick.
        foreach (ChooseLangItem item in GetComponentsInChildren<ChooseLangItem>(true))
        {
            if (item.langCode != langCode)
                NGUITools.SetActive(item.tick, false);
        }
    }

    /// <summary>
    /// OK: the chosen language is saved and applied.
    /// </summary>
    public override void Click()
    {
        CloseWindow(false);
        if (string.IsNullOrEmpty(chosenLang) || chosenLang == Lang.GetCurrLanguage())
            return;
        PrefsManager.SetObj(PrefsTypes.CurrentLanguage, chosenLang);
        Lang.PickLanguage();
        // The scene reloads from the save, as a trip does: what changed since the last save is saved first.
        SaveManager.instance.SaveUserData();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
