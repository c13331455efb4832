/*
 * Holds a shop sub-category and its parent popup; a click only plays the click sound and writes an
 * error log line.
 */
using UnityEngine;


public class ChooseSubCategoryItemButton : MonoBehaviour
{
    private ShopItemSubCategory_PopUp _subCategoryPopUp;
    public ShopSubCategory shopSubCategory;


    
	void OnClick () {

        SoundManager.Instance.PlaySingle("Click");
        Debug.LogError("ChooseSubCategoryItemButton");
	}

    public void SetParentPopUp(ShopItemSubCategory_PopUp popUp)
    {
        _subCategoryPopUp = popUp;
    }
}
