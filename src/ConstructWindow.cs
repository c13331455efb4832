using System.Collections;
using System.Collections.Generic;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The next construction stage of the picked building: the materials it takes (what the stock has
/// against what is needed) and how long it builds. Build pays the materials and starts the stage.
/// </summary>
public class ConstructWindow : Window, IButtonTip
{
    public TextMeshProUGUI titleLabel;
    public TextMeshProUGUI timeLabel;
    /// <summary>One slot per material: an Image for its icon and a text for "have/need".</summary>
    public GameObject itemPrefab;
    public GameObject buildButton;

    private Unit unit;
    private Dictionary<int, int> need = new Dictionary<int, int>();
    private int buildTime;

    public GameObject GetButtonForTip
    {
        get { return buildButton; }
    }

    /// <summary>
    /// Keys: "data" (the building's "devel" entry of the game data). The stage is the picked
    /// unit's level: devel.obj[level] holds its materials (sid to count) and devel.req[level]["t"]
    /// its time in seconds.
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        if (objectsToClear == null)
            objectsToClear = new List<GameObject>();
        ClearObjects();

        unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
        JsonData devel = (JsonData)contentParams["data"];
        titleLabel.text = StorageManager.GetSidTitle(int.Parse(unit.sid));

        need = new Dictionary<int, int>();
        if (devel.Keys.Contains("obj") && devel["obj"].Count > unit.unitLevel)
        {
            JsonData obj = devel["obj"][unit.unitLevel];
            foreach (string sid in obj.Keys)
                need.Add(int.Parse(sid), int.Parse(obj[sid].ToString()));
        }
        buildTime = 0;
        if (devel.Keys.Contains("req") && devel["req"].Count > unit.unitLevel && devel["req"][unit.unitLevel].Keys.Contains("t"))
            buildTime = int.Parse(devel["req"][unit.unitLevel]["t"].ToString());
        timeLabel.text = TimeConverter.timeToString(buildTime);

        foreach (KeyValuePair<int, int> pair in need)
        {
            GameObject item = Instantiate(itemPrefab, grid.transform);
            item.transform.localScale = Vector3.one;
            objectsToClear.Add(item);
            item.GetComponent<Image>().sprite = SpriteManager.instance.GetSprite(pair.Key);
            TextMeshProUGUI count = item.GetComponentInChildren<TextMeshProUGUI>();
            int have = Stock.instance.GetMaterialCount(pair.Key);
            count.text = have + "/" + pair.Value;
            count.color = have >= pair.Value ? Color.white : Color.red;
        }
    }

    /// <summary>
    /// Build: with every material in stock they are taken and the stage starts; otherwise the first
    /// short material is offered (where to find it) and the window stays.
    /// </summary>
    public override void Click()
    {
        if (!Stock.instance.CheckMaterial(need))
        {
            foreach (KeyValuePair<int, int> pair in need)
            {
                if (!Stock.instance.CheckMaterial(pair.Key, pair.Value))
                {
                    WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(pair.Key);
                    return;
                }
            }
        }
        StatData statData = new StatData { StatType = StatisticType.Action, Controller = "Construct", Action = unit.sid };
        if (!Stock.instance.TakeAll(need, statData))
            return;
        unit.StartWork(UnixTime.instance.GetNowTime() + buildTime, unit.crafted, "0");
        CloseWindow(false);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        if (objectsToClear != null)
            ClearObjects();
    }
}
