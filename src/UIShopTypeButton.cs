/*
 * Binds one shop section toggle: Init places it in a ToggleGroup, sets its section icon and
 * subscribes Select, which asks the shop window to show that section when the toggle turns on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopTypeButton : MonoBehaviour {

    public Toggle toggle;
    [SerializeField]private Image typeimage;

    private ShopItemType shopitemtype;
    private UIShopWindow shopwindow;

    public ShopItemType GetShopType()
    {
        return shopitemtype;
    }

    /// <summary>
    /// инициализация кнопок выбора секций в лавке
    /// </summary>
    /// <param name="_shopwindow"></param>
    /// <param name="toggleroot"></param>
    /// <param name="_shopitemtype"></param>
    public void Init(UIShopWindow _shopwindow, ToggleGroup toggleroot, ShopItemType _shopitemtype)
    {
        toggleroot.RegisterToggle(toggle);
        toggle.group = toggleroot;
        transform.SetParent(toggleroot.transform);
        transform.localScale = Vector3.one;
        toggle.onValueChanged.AddListener(Select);
        shopitemtype = _shopitemtype;                
        shopwindow = _shopwindow;
        // The icon is picked from the section sprites by the enum's integer value, and is left
        // unchanged when that value is past the array's end.
        if ((int)_shopitemtype < SpriteManager.instance.UIShopSection.Length)
        {
            typeimage.sprite = SpriteManager.instance.UIShopSection[(int)_shopitemtype];
        }
    }
    
    /// <summary>
    /// выбор секции в лавке
    /// </summary>
    /// <param name="select"></param>
    public void Select(bool select)
    {
        // Only a toggle turning on calls the window; turn-off events are ignored.
        if (select)
        {
            shopwindow.ChangeSection(shopitemtype);
        } 
    }
}
