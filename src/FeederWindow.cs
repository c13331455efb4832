using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The feeder's window: a strip of its recipes (each a bait that brings a catch) and the chosen
/// recipe. Feed pays one bait and starts the picked feeder on that recipe.
/// </summary>
public class FeederWindow : Window
{
    /// <summary>A recipe of the strip, with a FeederItem.</summary>
    public GameObject itemPrefab;
    /// <summary>The help arrow an item borrows while it is highlighted.</summary>
    public RectTransform Arrow;
    public Image eatIcon;
    public Image outIcon;
    public TextMeshProUGUI recipeLabel;
    public GameObject feedButton;

    // The strip starts at x = -40 and moves 120 per item.
    private const float START_X = -40f;
    private const float ITEM_WIDTH = 120f;
    private const int SHOWN_ITEMS = 5;

    private readonly List<FeederItem> items = new List<FeederItem>();
    private TableData.RecepteFeeder recepte;
    private bool recepteChosen;

    /// <summary>
    /// Keys: "helpsid" (optional, int: a recipe's product the player looks for; its item is
    /// centred and marked).
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        Arrow.gameObject.SetActive(false);
        ClearItems();
        recepteChosen = false;
        feedButton.SetActive(false);

        foreach (int eat in DataUtility.tableData.GetListOfEat())
        {
            TableData.RecepteFeeder rec = DataUtility.tableData.GetRecepteByEat(eat);
            GameObject go = Instantiate(itemPrefab, grid.transform);
            go.transform.localScale = Vector3.one;
            FeederItem item = go.GetComponent<FeederItem>();
            item.Initialization(rec.craftsid.ToString(), User.instance.userLevel);
            items.Add(item);
        }
        grid.GetComponent<RectTransform>().anchoredPosition = new Vector2(START_X, 0f);

        if (contentParams != null && contentParams.ContainsKey("helpsid"))
        {
            int helpSid = (int)contentParams["helpsid"];
            foreach (FeederItem item in items)
            {
                TableData.RecepteFeeder rec = DataUtility.tableData.GetRecepteByCraft(item.GetSid);
                if (rec.craftsid == helpSid || rec.fishsid == helpSid || rec.eatsid == helpSid)
                {
                    item.CenteredScrollView();
                    item.Highlight();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Shows the recipe of the item pressed: the bait it takes and the catch it brings.
    /// </summary>
    public void CreateReceipte(int craftSid, GameObject item)
    {
        recepte = DataUtility.tableData.GetRecepteByCraft(craftSid);
        recepteChosen = true;
        eatIcon.sprite = SpriteManager.instance.GetSprite(recepte.eatsid);
        outIcon.sprite = SpriteManager.instance.GetSprite(recepte.craftsid);
        recipeLabel.text = StorageManager.GetSidTitle(recepte.craftsid);
        feedButton.SetActive(true);
    }

    /// <summary>
    /// Feed: one bait of the chosen recipe is taken and the feeder starts; without the bait it is
    /// offered instead.
    /// </summary>
    public override void Click()
    {
        if (!recepteChosen)
            return;
        if (!Stock.instance.CheckMaterial(recepte.eatsid, 1))
        {
            WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(recepte.eatsid);
            return;
        }
        Feeder feeder = RaycastThrow.Instance.pickedUnit.GetComponent<Feeder>();
        StatData statData = new StatData { StatType = StatisticType.Object, Controller = feeder.sid, Action = "feed", Sid = feeder.sid };
        Stock.instance.Take(recepte.eatsid, 1, statData);
        feeder.StartProduction(recepte.craftsid.ToString());
        CloseWindow(false);
    }

    /// <summary>
    /// Back to the first items of the strip.
    /// </summary>
    public void OnClickLeftArrow()
    {
        grid.GetComponent<RectTransform>().anchoredPosition = new Vector2(START_X, 0f);
    }

    /// <summary>
    /// On to the last items of the strip.
    /// </summary>
    public void OnClickRightArrow()
    {
        int hidden = Mathf.Max(0, items.Count - SHOWN_ITEMS);
        grid.GetComponent<RectTransform>().anchoredPosition = new Vector2(START_X - ITEM_WIDTH * hidden, 0f);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        // The arrow may be lent to an item that is about to go.
        Arrow.transform.SetParent(transform, false);
        Arrow.gameObject.SetActive(false);
        base.CloseWindow(CascadeClose);
        ClearItems();
    }

    private void ClearItems()
    {
        foreach (FeederItem item in items)
        {
            if (item != null)
                Destroy(item.gameObject);
        }
        items.Clear();
    }
}
