/*
 * Fills a scrolling NGUI grid with one KnockCastleItem per entry of the "view" list that a storage
 * record holds for a given level. OpenWindow reads "sid" and "level" from its parameters, runs the
 * base open and then builds the items. CloseWindow runs the base close and destroys the items
 * through objectsToClear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class KnockCastleWindow : Window
{
    public GameObject knockItem;
    public UILabel titleLabel;

    public KnockCastleWindow()
    {
    }

    public void Initialization(string sid, int level)
    {
        Unit unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
        LitJson.JsonData jsonKicks = null;
        // Only records whose "form" object has a "view" key produce items; otherwise the grid
        // stays empty.
        if (GameData.instance.jsonData["storage"][sid]["form"].Keys.Contains("view"))
        {
            jsonKicks = GameData.instance.jsonData["storage"][sid]["form"]["view"][level];
            int itemIndex = 0;
            // Each entry's key is passed on as is, while sid, cnt and tr are read from the entry
            // at the same position, so keys and values are paired by order.
            foreach (string key in (IEnumerable<string>)jsonKicks.Keys)
            {
                int itemSid = int.Parse(jsonKicks[itemIndex]["sid"].ToString());
                int itemCount = int.Parse(jsonKicks[itemIndex]["cnt"].ToString());
                string trValue = jsonKicks[itemIndex]["tr"].ToString();
                string itemKey = key;
                GameObject newItem = this.knockItem;
                newItem = NGUITools.AddChild(this.grid, newItem);
                newItem.GetComponent<KnockCastleItem>().Initialization(itemSid, itemCount, trValue, itemKey);
                this.objectsToClear.Add(newItem);
                ++itemIndex;
            }
            this.grid.GetComponent<UIGrid>().Reposition();
            // Four or fewer items fit without scrolling, so the scroll view is switched off; five
            // or more turn it on.
            if (itemIndex <= 4)
            {
                this.grid.GetComponentInParent<UIScrollView>().enabled = false;
            }
            else
            {
                this.grid.GetComponentInParent<UIScrollView>().enabled = true;
            }
        }
    }

    public override void Click()
    {
    }

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        base.OpenWindow(id, null);
        this.Initialization(contentParams["sid"] as string, (int) contentParams["level"]);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        this.ClearObjects();
    }
}
