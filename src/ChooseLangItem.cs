/*
 * Shows a tick on the language option whose langCode matches the current language, and passes this
 * option's code to ChooseLangWindow when chosen.
 */
using UnityEngine;

public class ChooseLangItem : MonoBehaviour
{
    public string langCode;
    public GameObject tick;

	// Use this for initialization
	void Start ()
	{
	    // At start the option for the current language also reports itself to the window.
	    if (langCode == Lang.GetCurrLanguage()) {
	        ChooseLangWindow chooseLang = WindowManager.instance.GetWindow<ChooseLangWindow>();
	        if (chooseLang) {
	            chooseLang.SetLang(langCode);
	        }
        }
       
	    CheckTick();
	}

    void OnEnable()
    {
        CheckTick();
    }

    void CheckTick()
    {
        if (langCode == Lang.GetCurrLanguage()) {
            NGUITools.SetActive(tick, true);
        } else {
            NGUITools.SetActive(tick, false);
        }
    }

    public void SetLang ()
	{
        ChooseLangWindow chooseLang = WindowManager.instance.GetWindow<ChooseLangWindow>();
        if (chooseLang)
        {
          chooseLang.SetLang(langCode);
        }
        // Only this item's tick is switched on here.
        NGUITools.SetActive(tick, true);
    }
}
