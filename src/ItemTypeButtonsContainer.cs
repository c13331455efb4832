/*
 * Builds a row of shop item-type buttons from one template inside a UIGrid and keeps them in a
 * list for lookup. CreateItemTypesButtons clones the template once for each dictionary key and
 * pairs each clone with the subcategory popup of the same type. It then makes the hierarchy order
 * match the list order. The other methods read or reset that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Требует UIGrid 
/// </summary>
[RequireComponent(typeof(UIGrid))]
public class ItemTypeButtonsContainer : MonoBehaviour
{
    public ChooseItemTypeButton ButtonTemplate;

    /// <summary>
    /// Filled by the UIGrid property on its first read. RequireComponent makes sure the component
    /// exists on this object.
    /// </summary>
    private UIGrid _uiGrid;
    public UIGrid UIGrid
    {
        get
        {
            if (_uiGrid == null)
            {
                _uiGrid = GetComponent<UIGrid>();
            }
            return _uiGrid;
        }
    }

    private List<ChooseItemTypeButton> _buttonsList = new List<ChooseItemTypeButton>();

    public void CreateItemTypesButtons(Dictionary<ShopItemType, List<KeyValuePair<int, int>>> itemsList ,   List<ShopItemSubCategory_PopUp> subCategoryPopUps)
    {
        foreach (KeyValuePair<ShopItemType, List<KeyValuePair<int, int>>> keyValue in itemsList)
        {
            CreateButton(keyValue.Key, subCategoryPopUps.FirstOrDefault(obj => obj.ItemType == keyValue.Key));
        }
        SortButtonsByShopItemType();
    }
    
    /// <summary>
    /// Reparenting under this transform keeps world scale, so the template's local scale is applied
    /// again afterwards. subCategoryPopUp is null when no popup has this type, because
    /// FirstOrDefault returns null.
    /// </summary>
    private void CreateButton(ShopItemType itemType, ShopItemSubCategory_PopUp subCategoryPopUp)
    {
        GameObject button = GameObject.Instantiate(ButtonTemplate.gameObject);
        button.transform.parent = transform;
        button.transform.localScale = ButtonTemplate.transform.localScale;
        ChooseItemTypeButton buttonScript = button.GetComponent<ChooseItemTypeButton>();
        buttonScript.InitButton(itemType, subCategoryPopUp);

        _buttonsList.Add(buttonScript);
    }

    public ChooseItemTypeButton GetButton(ShopItemType itemType)
    {
        // Returns null when no button has this type.
        return _buttonsList.FirstOrDefault(obj => obj.ShopItemType.Equals(itemType));
    }

    public ChooseItemTypeButton GetFirstButton()
    {
        return _buttonsList.FirstOrDefault();
    }

    public void InitTypeButton()
    {
        foreach (var chooseItemTypeButton in _buttonsList)
        {
            chooseItemTypeButton.MakeUnactive();
        }
    }

    private void SortButtonsByShopItemType()
    {
        // The sibling index follows creation order, which is the enumeration order of the
        // dictionary passed to CreateItemTypesButtons.
        for (int i = 0; i < _buttonsList.Count; i++)
        {
            _buttonsList[i].transform.SetSiblingIndex(i);
        }
    }
}
