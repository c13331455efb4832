using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The barter's exchange: what it wants (storage "require", a BarterWantItem each, which can buy
/// the missing part for gems) and what it gives (storage "outs", a BarterOffersItem each).
/// Opened with "sid", the barter's storage sid. Exchanging takes the wanted materials and adds
/// the given ones; the button is on only while the stock covers every want.
/// </summary>
public class BarterWindow : Window
{
    [SerializeField] private GameObject wantItemPrefab;
    [SerializeField] private GameObject offerItemPrefab;
    [SerializeField] private GameObject wantGrid;
    [SerializeField] private GameObject offerGrid;
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UIButton exchangeButton;

    private readonly Dictionary<int, int> wants = new Dictionary<int, int>();
    private readonly Dictionary<int, int> offers = new Dictionary<int, int>();
    private string barterSid;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        ClearObjects();
        barterSid = contentParams["sid"].ToString();
        JsonData data = GameData.instance.jsonData["storage"][barterSid];
        titleLabel.text = StorageManager.GetSidTitle(int.Parse(barterSid));

        Fill(data["require"], wants, wantGrid, wantItemPrefab, true);
        Fill(data["outs"], offers, offerGrid, offerItemPrefab, false);
        CheckButtonState();
    }

    private void Fill(JsonData list, Dictionary<int, int> counts, GameObject parent, GameObject prefab, bool want)
    {
        counts.Clear();
        foreach (string sid in list.Keys)
        {
            string count = list[sid].ToString();
            counts.Add(int.Parse(sid), int.Parse(count));
            GameObject item = NGUITools.AddChild(parent, prefab);
            if (want)
            {
                item.GetComponent<BarterWantItem>().Init(sid, count);
            }
            else
            {
                item.GetComponent<BarterOffersItem>().Init(sid, count);
            }
            objectsToClear.Add(item);
        }
        parent.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Called again after a want was bought up to its count.
    /// </summary>
    public void CheckButtonState()
    {
        bool enough = true;
        foreach (KeyValuePair<int, int> want in wants)
        {
            if (Stock.instance.GetMaterialCount(want.Key) < want.Value)
            {
                enough = false;
            }
        }
        exchangeButton.isEnabled = enough;
    }

    public void Exchange()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (!Stock.instance.TakeAll(wants))
        {
            CheckButtonState();
            return;
        }
        if (!Stock.instance.AddAll(offers))
        {
            // No room in the stock: the wanted materials go back.
            Stock.instance.AddAll(wants);
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.Normal, null, SimpleWindowType.Stock);
            return;
        }
        QuestManager.instance.CheckAction("barter", "exchange", barterSid, 0.5f, 1);
        CloseWindow();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }
}
