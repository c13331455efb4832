/*
 * Acts as a shop category tab: InitButton stores the item type and sub-category popup, and
 * MakeActive or MakeUnactive switch between two looks by changing the background sprite, its
 * depth, the icon's alpha and height, and the background position.
 */
using UnityEngine;

public class ChooseItemTypeButton : MonoBehaviour {


    public UISprite BackgroundSprite;
    public UISprite IconSprite;

    const string IconActiveSpriteName = "Active";
    
    public int BackgroundSpriteDepth_Active = 40;
    public int BackgroundSpriteDepth_Inactive = 20;
    
    public string  BackgroundSpriteActiveName = "Deep_mobile_button-mobile_on";
    public string  BackgroundSpriteInactiveName = "Deep_mobile_button-mobile_off";

    public Vector3 ActivePositionOffset = new Vector3(0f, +4f, 0f);
    ShopItemType _shopItemType;

    ShopItemSubCategory_PopUp _subCategoryPopUp;


    public ShopItemType ShopItemType { get { return _shopItemType; } }

    /// <summary>
    /// Looked up through WindowManager on every access rather than cached.
    /// </summary>
    public UIShopWindow ShopWindow { get { return WindowManager.instance.GetWindow<UIShopWindow>(); } }

    public ShopItemSubCategory_PopUp SubCategoryPopUp { get { return _subCategoryPopUp; } }

	public void Awake ()
	{
	  
	}

    public void InitButton (ShopItemType itemType, ShopItemSubCategory_PopUp subCategoryPopUp)
    {
        string iconSpriteName = string.Empty;
        IconSprite.spriteName = iconSpriteName;
        _shopItemType = itemType;
        _subCategoryPopUp = subCategoryPopUp;
    }

    public void MakeActive()
	{
        SoundManager.Instance.PlaySingle("Click");
		// The child TweenScale is rewound and played forward on each activation, so repeated
		// clicks replay the scale tween from its start.
		GetComponentInChildren<TweenScale>().enabled = true;
        GetComponentInChildren<TweenScale>().ResetToBeginning();
        GetComponentInChildren<TweenScale>().PlayForward();
        SetSpriteActive();
	}
    

    public void MakeUnactive()
    {
        SetSpriteInactive();
    }

    public void OnClick()
    {
     
    }

    public void SetSpriteActive()
    {
        BackgroundSprite.spriteName = BackgroundSpriteActiveName;
        BackgroundSprite.depth = BackgroundSpriteDepth_Active;

        var iconSpriteName = string.Empty;
        IconSprite.color = Color.white;
        IconSprite.height = 62;
        // Position is shifted by an offset rather than set, so SetSpriteActive and
        // SetSpriteInactive have to alternate; two activations in a row raise the background by 8
        // units with the default offset.
        BackgroundSprite.transform.localPosition += ActivePositionOffset;
    }

    public void SetSpriteInactive()
    {
        BackgroundSprite.spriteName = BackgroundSpriteInactiveName;
        BackgroundSprite.depth = BackgroundSpriteDepth_Inactive;

        IconSprite.color = new Color(1f, 1f, 1f, 0.75f);
        IconSprite.height = 59;

        BackgroundSprite.transform.localPosition -= ActivePositionOffset;
    }

}
