/*
 * Lists the entries of a storage record's "kicks" data in an NGUI grid, one KnockItem each, when
 * the window is opened with a "sid" and "level". The picked unit's type decides where the data is
 * read from, and CloseWindow destroys the spawned items after the base close.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class KnockWindow : Window
{
    public GameObject knockItem;
    public UILabel titleLabel;

    public KnockWindow()
    {
    }

    public void Initialization(string sid, int level)
    {
        Unit unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
        LitJson.JsonData jsonKicks = null;
        // A "floors" unit reads kicks straight from the record; any other type reads the list for
        // the given level under "form".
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
            // Each key is parsed as the item sid, so a non-numeric key throws; "c", "b" and "t"
            // come from the entry at the same position.
            int itemSid = int.Parse(key);
            GameObject knockItem = this.knockItem;
            knockItem = NGUITools.AddChild(this.grid, knockItem);
            // The last argument is true only when the "t" field reads "7".
            knockItem.GetComponent<KnockItem>().Initialization(itemSid, int.Parse(jsonKicks[itemIndex]["c"].ToString()), jsonKicks[itemIndex]["b"].ToString(), jsonKicks[itemIndex]["t"].ToString() == 7.ToString());
            this.objectsToClear.Add(knockItem);
            ++itemIndex;
        }
        this.grid.GetComponent<UIGrid>().Reposition();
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
        this.Initialization(contentParams["sid"] as string, (int) contentParams["level"]);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        this.ClearObjects();
    }
}
