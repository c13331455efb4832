/*
 * Lists other games, each with an image and a button that opens a fixed store page. Opening scales
 * the panel in, loads the four images from Resources, localizes the button labels and scrolls to
 * the top. Closing unloads those images.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OurGamesWindow : Window
{
    [SerializeField] private GameObject ourGamesWindow;
    [SerializeField] private TextMeshProUGUI[] goLabels;
    [SerializeField] private Image domeImg;
    [SerializeField] private Image lumeriaImg;
    [SerializeField] private Image totemImg;
    [SerializeField] private Image westernImg;
    [Space]
    [SerializeField] private ScrollRect scroll;


    /// <summary>
    /// Store page addresses opened by the four GoTo methods.
    /// </summary>
    private string dome_url = "https://play.google.com/store/apps/details?id=com.drasarex.dome";
    private string lumeria_url = "https://play.google.com/store/apps/details?id=com.Drasarex.CloudKingdom";
    private string totem_url = "https://play.google.com/store/apps/details?id=com.drasarex.TotemFarm";
    private string western_url = "https://play.google.com/store/apps/details?id=com.drasarex.GoldenFrontier";

    /// <summary>
    /// Holds the sprites loaded on open so CloseWindow can unload them; the index order matches the
    /// four Image fields.
    /// </summary>
    private Sprite[] loadedSprites;

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        // The base receives null instead of contentParams.
        base.OpenWindow(id, null);

        iTween.ScaleFrom(ourGamesWindow, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
        Initialization();
        StartCoroutine(ScrollToTop());
    }

    private IEnumerator ScrollToTop()
    {
        // Set after a short wait rather than at once; 1 is the top of a vertical ScrollRect.
        yield return new WaitForSeconds(0.1f);
        scroll.verticalNormalizedPosition = 1;
    }

    private void Initialization()
    {
        loadedSprites = new Sprite[4];

        foreach (var label in goLabels)
        {
            // Every button label gets the same localized text.
            label.text =	Lang.localeDictionary["flash:1474465958506"];
        }

        loadedSprites[0] = Resources.Load<Sprite>("BigSprites/Deep/OurGames/DomePic");
        loadedSprites[1] = Resources.Load<Sprite>("BigSprites/Deep/OurGames/LumeriaPic");
        loadedSprites[2] = Resources.Load<Sprite>("BigSprites/Deep/OurGames/TotemPic");
        loadedSprites[3] = Resources.Load<Sprite>("BigSprites/Deep/OurGames/WesternSettingsPicEng");

        domeImg.sprite = loadedSprites[0];
        lumeriaImg.sprite = loadedSprites[1];
        totemImg.sprite = loadedSprites[2];
        westernImg.sprite = loadedSprites[3];
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        foreach (var sprite in loadedSprites)
        {
            // Unloads the assets loaded in Initialization, so the window must have been opened
            // first.
            Resources.UnloadAsset(sprite);
        }
        base.CloseWindow(CascadeClose);
    }

    public void GoToDome()
    {
        Application.OpenURL(dome_url);
    }

    public void GoToLumeria()
    {
        Application.OpenURL(lumeria_url);
    }

    public void GoToTotem()
    {
        Application.OpenURL(totem_url);
    }

    public void GoToWestern()
    {
        Application.OpenURL(western_url);
    }
}
