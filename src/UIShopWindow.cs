using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop: a tab for each section this scene sells (its ShopItemTypes) and the items of the
/// chosen section with their prices. Buying checks the money, then hands the new unit to the
/// player to place; the price goes with the unit and is paid when it is put down.
/// </summary>
public class UIShopWindow : Window
{
    public const int COINS = Sid.Coin;
    public const int GEMS = Sid.Gem;

    public ToggleGroup sectionsRoot;
    /// <summary>A section tab, with a UIShopTypeButton.</summary>
    public GameObject sectionButtonPrefab;
    /// <summary>An item: a Button, an Image for its icon and a text for its price.</summary>
    public GameObject itemPrefab;

    private readonly List<UIShopTypeButton> sectionButtons = new List<UIShopTypeButton>();
    private readonly Dictionary<int, GameObject> shownItems = new Dictionary<int, GameObject>();
    private List<int> helpSids = new List<int>();
    private int buySid;

    public ShopItemType CurrentSection { get; private set; }

    /// <summary>
    /// Keys: "helpsid" (optional, List&lt;int&gt;: items the player looks for; the shop opens on the
    /// section of the first one sold here and marks them).
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        helpSids = contentParams != null && contentParams.ContainsKey("helpsid") ? (List<int>)contentParams["helpsid"] : new List<int>();

        ShopItemType[] sections = SceneConfigManager.CurrentSceneConfig.ShopItemTypes;
        if (sectionButtons.Count == 0)
        {
            foreach (ShopItemType type in sections)
            {
                UIShopTypeButton button = Instantiate(sectionButtonPrefab).GetComponent<UIShopTypeButton>();
                button.Init(this, sectionsRoot, type);
                sectionButtons.Add(button);
            }
        }

        ShopItemType first = sections.Length > 0 ? sections[0] : ShopItemType.Shop;
        foreach (int sid in helpSids)
        {
            ShopItemType section;
            if (FindSection(sid, sections, out section))
            {
                first = section;
                break;
            }
        }
        ChangeSection(first);
    }

    /// <summary>
    /// Shows the items of a section, in the shop list's order, without those blocked by quests.
    /// </summary>
    public void ChangeSection(ShopItemType type)
    {
        CurrentSection = type;
        foreach (UIShopTypeButton button in sectionButtons)
        {
            if (button.GetShopType() == type && !button.toggle.isOn)
                button.toggle.isOn = true;
        }

        ClearItems();
        foreach (int sid in DataUtility.shopListData.GetWorld().shopchapt[(int)type].Shopsid)
        {
            StorageList.SidOnMapObject data = StorageManager.GetSid(sid);
            if (data == null)
                continue;
            GameObject item = Instantiate(itemPrefab, grid.transform);
            item.transform.localScale = Vector3.one;
            item.GetComponent<Image>().sprite = SpriteManager.instance.GetSprite(sid);
            item.GetComponentInChildren<TextMeshProUGUI>().text = data._price.ToString();
            int itemSid = sid;
            item.GetComponent<Button>().onClick.AddListener(() => Buy(itemSid));
            // Items the player came for stand out.
            if (helpSids.Contains(sid))
                item.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            shownItems.Add(sid, item);
        }
    }

    /// <summary>
    /// With too little money its window is offered instead. Otherwise the shop closes and the unit
    /// comes up for placing.
    /// </summary>
    public void Buy(int sid)
    {
        StorageList.SidOnMapObject data = StorageManager.GetSid(sid);
        int currency = data.pricecurrencyGems ? GEMS : COINS;
        if (!Stock.instance.CheckMaterial(currency, data._price))
        {
            WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(currency);
            return;
        }
        buySid = sid;
        CloseWindow(false);
        PrefabsManager.instance.TryLoadUnit(sid.ToString(), CreateUnit);
    }

    private void CreateUnit()
    {
        StorageList.SidOnMapObject data = StorageManager.GetSid(buySid);
        int currency = data.pricecurrencyGems ? GEMS : COINS;
        Vector2Int position = RaycastSingle.GetPositionInGrid();
        GameObject unit = DuplicateController.instance.DuplicateUnit(position, true, buySid.ToString(), currency, data._price);
        Replace replace = unit.GetComponentInChildren<Replace>();
        replace.fromShop = true;
        replace.isStart = true;
        MonoSingleton<CameraScale>.Instance.cameraControl.CenterToGameObject(unit);
        RaycastThrow.Instance.activeUnitForReplace = replace.gameObject;
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearItems();
    }

    private static bool FindSection(int sid, ShopItemType[] sections, out ShopItemType section)
    {
        foreach (ShopItemType type in sections)
        {
            if (DataUtility.shopListData.GetWorld().shopchapt[(int)type].Shopsid.Contains(sid))
            {
                section = type;
                return true;
            }
        }
        section = ShopItemType.Invisible;
        return false;
    }

    private void ClearItems()
    {
        foreach (GameObject item in shownItems.Values)
        {
            if (item != null)
                Destroy(item);
        }
        shownItems.Clear();
    }
}
