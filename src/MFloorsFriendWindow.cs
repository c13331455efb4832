/*
 * Builds an NGUI grid of KnockItem entries from a storage record's kicks data, picking the source
 * by the picked unit's type. OpenWindow only opens the base window, so Initialization must be
 * called to fill the grid. CloseWindow only destroys the spawned items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class MFloorsFriendWindow : Window
{
    public GameObject knockItem;
    public UILabel titleLabel;

    public MFloorsFriendWindow()
    {
    }

    public void Initialization(string sid, int level)
    {
        Unit unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
        LitJson.JsonData jsonKicks = null;
        if (unit.type == "floors")
        {
            jsonKicks = GameData.instance.jsonData["storage"][sid]["kicks"];
        }
        else
        {
            jsonKicks = GameData.instance.jsonData["storage"][sid]["form"]["kicks"][level];
        }
        int itemIndex = 0;
        foreach (string key in (IEnumerable<string>)jsonKicks.Keys)
        {
            int itemSid = int.Parse(key);
            GameObject knockItem = this.knockItem;
            knockItem = NGUITools.AddChild(this.grid, knockItem);
            // Entries are parsed as in the other kick lists, except that the last flag is true
            // only when "t" reads "3".
            knockItem.GetComponent<KnockItem>().Initialization(itemSid, int.Parse(jsonKicks[itemIndex]["c"].ToString()), jsonKicks[itemIndex]["b"].ToString(), jsonKicks[itemIndex]["t"].ToString() == 3.ToString());
            this.objectsToClear.Add(knockItem);
            ++itemIndex;
        }
        this.grid.GetComponent<UIGrid>().Reposition();
        // Scrolling is enabled only for five or more items.
        if (itemIndex <= 4)
        {
            this.grid.GetComponentInParent<UIScrollView>().enabled = false;
        }
        else
        {
            this.grid.GetComponentInParent<UIScrollView>().enabled = true;
        }
    }

    public override void Click()
    {
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id, null);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        this.ClearObjects();
    }
}
