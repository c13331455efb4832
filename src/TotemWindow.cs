/*
 * Shows a totem built from twelve pieces, each revealed once its matching material is in stock.
 * Awake loads every sprite under a Resources path into dictSprites and puts the locked-piece art
 * on each locked slot. OnEnable then runs Initialization, which checks each slot's material, swaps
 * in that material's preview sprite, hides the locked overlay and writes the owned count against
 * twelve. Two button handlers show and hide an information panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class TotemWindow : Window
{
    [SerializeField]
    private GameObject InformationWindow;

    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel informationLabel;
    [SerializeField]
    private UILabel countLabel;
    [SerializeField]
    private UILabel acceptanceButtonLabel;

    [SerializeField]
    private UI2DSprite[] totemLockedParts;

    [SerializeField]
    private UI2DSprite[] totemParts;

    /// <summary>
    /// Total piece count, shown after the slash in the counter.
    /// </summary>
    private const int maxValue = 12;
    /// <summary>
    /// Locked art is looked up as this prefix plus a one-based slot number.
    /// </summary>
    private const string lockedTotemName = "AmuletPiece";

    //sid amuletParts
    private Dictionary<int, int> amuletParts = new Dictionary<int, int>
    {
        { 0, 821 },
        { 1, 822 },
        { 2, 823 },

        { 3, 824 },
        { 4, 825 },
        { 5, 826 },

        { 6, 827 },
        { 7, 828 },
        { 8, 829 },

        { 9, 830 },
        { 10, 831 },
        { 11, 832 }

    };

    /// <summary>
    /// Sprites by asset name; Dictionary.Add throws if two loaded sprites share a name.
    /// </summary>
    public Dictionary<string, Sprite> dictSprites = new Dictionary<string, Sprite>();

    private void Awake()
    {
        LoadSprites();
    }

    private void OnEnable()
    {
        Initialization();
    }

    private void LoadSprites()
    {
        Sprite[] loadingSprites = Resources.LoadAll<Sprite>("BigSprites/Totem/Totem");

        foreach (Sprite sprite in loadingSprites)
        {
            dictSprites.Add(sprite.name, sprite);
        }

        //create locked   
        LoadCorrectSprite(lockedTotemName, true);
        
    }

    /// <summary>
    /// In locked mode it fills every locked slot in order, so slot 0 gets the name plus "1", and
    /// names not found leave the slot unchanged. Otherwise it puts the named sprite into totemParts
    /// at the given index and hides the locked overlay there, or does nothing if the name is
    /// unknown.
    /// </summary>
    private void LoadCorrectSprite(string spriteName, bool loadLockedPieces , int spritePositionInArray = 0)
    {
        int numberOfParts = 0;
        StringBuilder stringBuilder = new StringBuilder();

        if (loadLockedPieces)
        {
            foreach (UI2DSprite loadingSprite in totemLockedParts)
            {
                // Empties the builder before composing each slot's name.
                stringBuilder.Length = 0;
                stringBuilder.Capacity = 0;
                stringBuilder.Append(spriteName + (numberOfParts + 1).ToString());
                if (dictSprites.ContainsKey(stringBuilder.ToString()))
                {
                    totemLockedParts[numberOfParts].sprite2D = dictSprites[stringBuilder.ToString()];
                }
                numberOfParts++;
            }
        }
        else if (!loadLockedPieces && dictSprites.ContainsKey(spriteName))
        {
            totemParts[spritePositionInArray].sprite2D = dictSprites[spriteName];
            //turn off locked parts
            NGUITools.SetActive(totemLockedParts[spritePositionInArray].gameObject, false);
        }
        
    }
    
    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
    }

    public void CloseInformationWindow()
    {
        SoundManager.Instance.PlaySingle("Click");
        NGUITools.SetActive(InformationWindow, false);
    }

    public void OpenInformationWindow()
    {
        SoundManager.Instance.PlaySingle("Click");
        NGUITools.SetActive(InformationWindow, true);
    }

    protected override void Initialization()
    {
        int materialCount = 0;
        // Each entry pairs a slot index with the material sid that is checked in stock and used to
        // find the piece's preview sprite name.
        foreach (KeyValuePair<int, int> dicPair in amuletParts)
        {
          
            if (Stock.instance.CheckMaterial(dicPair.Value))
            {
                materialCount++;
                string sprName = StorageManager.GetSid(dicPair.Value).preview;
                LoadCorrectSprite(sprName, false , dicPair.Key);
            }
        }
        // With 5 pieces owned this reads 5/12.
        countLabel.text = materialCount.ToString() + "/" + maxValue.ToString();

        //set locales

        SetLocales();
    }

    private void SetLocales()
    {
        titleLabel.text = Lang.localeDictionary["flash:1382952379704"];
        informationLabel.text = Lang.localeDictionary["flash:1434374975076"];
        acceptanceButtonLabel.text = Lang.localeDictionary["flash:1382952380298"];
    }


}
