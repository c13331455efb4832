/*
 * At Start, gives each sub-category button a reference back to this popup; ShopWindow is looked up
 * from WindowManager on every read.
 */
using UnityEngine;

public class ShopItemSubCategory_PopUp : MonoBehaviour
{
    public ChooseSubCategoryItemButton[] ChooseButtons;

    public ShopItemType ItemType;

    public UIShopWindow ShopWindow
    {
        get => WindowManager.instance.GetWindow<UIShopWindow>();
    }

    protected void Start()
    {
        foreach (ChooseSubCategoryItemButton button in ChooseButtons)
        {
            button.SetParentPopUp(this);
        }
    }

    public void OnChooseItemSubCategory(ShopSubCategory category)
    {
    }
}
