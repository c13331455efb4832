using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A production building's window: a tile for each of its recipes (locked below the recipe's
/// level) and the recipe panel. Producing pays the recipe's materials and starts the building on
/// it.
/// </summary>
public class ProductionWindow : Window, IButtonTip
{
    /// <summary>The scroll content that holds the recipe tiles.</summary>
    public GameObject content;
    /// <summary>A recipe tile, with a ProductItemUI.</summary>
    public GameObject productItemPrefab;
    public RecipeWindow recipeWindow;

    private Unit unit;
    private int helpSid;
    private readonly List<ProductItemUI> items = new List<ProductItemUI>();

    public GameObject GetContent()
    {
        return content;
    }

    /// <summary>
    /// The tip points at the first recipe tile.
    /// </summary>
    public GameObject GetButtonForTip
    {
        get { return items.Count > 0 ? items[0].gameObject : content; }
    }

    /// <summary>
    /// The building is the picked unit; its recipes are its "crafts" in the building data (indices
    /// into the crafting data). Keys: "helpsid" (optional, a product the player looks for: its
    /// tile is highlighted).
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
        helpSid = contentParams != null && contentParams.ContainsKey("helpsid") ? (int)contentParams["helpsid"] : 0;
        if (recipeWindow != null)
            recipeWindow.gameObject.SetActive(false);

        ClearItems();
        BuildingData.buildingdata building = DataUtility.buildingdata.BuildingBySid(int.Parse(unit.sid));
        if (building != null)
        {
            foreach (int fid in building.crafts)
            {
                GameObject item = Instantiate(productItemPrefab, content.transform);
                item.transform.localScale = Vector3.one;
                ProductItemUI productItem = item.GetComponent<ProductItemUI>();
                productItem.Initialization(DataUtility.craftingdata.GetCrafting(fid));
                items.Add(productItem);
            }
        }
        if (helpSid != 0)
            HighLight(true);
        windowLoadFullyEvent();
    }

    /// <summary>
    /// Shows the recipe panel for the recipe fid; needButton shows its produce button.
    /// </summary>
    public void OpenRecipteWindow(int fid, bool needButton)
    {
        recipeWindow.gameObject.SetActive(true);
        recipeWindow.OpenWindow(new Hashtable { { "fId", fid }, { "needButton", needButton } });
    }

    /// <summary>
    /// Marks (or unmarks) the tile of the product the player came for; without one, the first
    /// tile that is open.
    /// </summary>
    public void HighLight(bool need)
    {
        ProductItemUI target = null;
        foreach (ProductItemUI item in items)
        {
            if (helpSid != 0 ? item.GetCraft().outsid == helpSid : User.instance.userLevel >= item.GetCraft().level)
            {
                target = item;
                break;
            }
        }
        if (target != null)
            target.Highlight(need);
    }

    /// <summary>
    /// Pays the recipe fId and starts the building on it; with materials short nothing is taken
    /// and the missing one is offered.
    /// </summary>
    public void Product(int fId)
    {
        CraftingData.CraftData craft = DataUtility.craftingdata.GetCrafting(fId);
        Dictionary<int, int> need = new Dictionary<int, int>();
        for (int i = 0; i < craft.itemsids.Count; i++)
            need.Add(craft.itemsids[i], craft.itemcount[i]);

        if (!Stock.instance.CheckMaterial(need, true))
        {
            foreach (KeyValuePair<int, int> pair in need)
            {
                if (!Stock.instance.CheckMaterial(pair.Key, pair.Value))
                {
                    WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(pair.Key);
                    break;
                }
            }
            return;
        }

        StatData statData = new StatData { StatType = StatisticType.Object, Controller = unit.sid, Action = "crafting", Sid = unit.sid };
        Stock.instance.TakeAll(need, statData, true);
        int nowTime = UnixTime.instance.GetNowTime();
        unit.unitData.craftformula = fId;
        unit.StartWork(unit.upgrade, nowTime + craft.time, fId.ToString());
        unit.unitState = Unit.UnitState.Product;
        if (unit.replace != null && unit.replace.unitIsland != null)
            WorldManager.instance.UpdateUnit(unit.replace.unitIsland.name, unit);
        // The start is reported like the finish (Building.Update), so the reminder is set.
        unit.Push(EventDrivenCore.PushTriggers.StartProduct);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        if (recipeWindow != null && recipeWindow.gameObject.activeSelf)
        {
            recipeWindow.CloseWindow();
            recipeWindow.gameObject.SetActive(false);
        }
        base.CloseWindow(CascadeClose);
        ClearItems();
    }

    private void ClearItems()
    {
        foreach (ProductItemUI item in items)
        {
            if (item != null)
                Destroy(item.gameObject);
        }
        items.Clear();
    }
}
