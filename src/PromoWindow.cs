using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offer window of one action: its items with their counts, the time left and the store price.
/// Opened with "saleId" (the action's sid) and "actionType" (its window type text). While open it
/// can be switched to another action with UpdateWindow. Buying goes through PromoWindowIAP.
/// </summary>
public class PromoWindow : Window
{
    [SerializeField] protected GameObject windowBody;
    [SerializeField] protected GameObject saleItemPrefab;
    [SerializeField] protected UILabel titleLabel;
    [SerializeField] protected UILabel descriptionLabel;
    [SerializeField] protected UILabel priceLabel;
    [SerializeField] protected UILabel timerLabel;

    /// <summary>
    /// False while the opening scale runs; an open window is switched to another action only
    /// once it is fully shown.
    /// </summary>
    public bool canOpenScale;
    /// <summary>
    /// The item objects of the shown action.
    /// </summary>
    public List<GameObject> tempSales = new List<GameObject>();

    protected string saleId;
    protected PromoWindowIAP _iap;
    private int endTime;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        string type = contentParams["actionType"] != null ? contentParams["actionType"].ToString() : string.Empty;
        UpdateWindow(contentParams["saleId"].ToString(), SalesManager.Instance.StringToActionType(type));

        canOpenScale = false;
        iTween.ScaleFrom(windowBody, iTween.Hash("scale", Vector3.zero, "time", 0.5f,
            "oncomplete", "OnOpenScaleComplete", "oncompletetarget", gameObject));
    }

    private void OnOpenScaleComplete()
    {
        canOpenScale = true;
    }

    /// <summary>
    /// Shows the action sid: the action's texts (text1 as title, text2 as description, or the
    /// default title), its items and extra items, its price and the time left until it ends.
    /// </summary>
    public virtual void UpdateWindow(string sid, ActionType type)
    {
        saleId = sid;
        ClearSales();

        SalesData.saledata sale = DataUtility.saledata.GetActions(int.Parse(sid));
        _iap = new PromoWindowIAP();
        _iap.UpdateData(sale.socialprice[0].ToString(), sid);
        priceLabel.text = _iap.GetPriceText();

        titleLabel.text = ActionText(sid, "text1", Lang.localeDictionary["flash:1382952379793"]);
        descriptionLabel.text = ActionText(sid, "text2", string.Empty);

        for (int i = 0; i < sale.items.Count; i++)
        {
            AddSaleItem(sale.items[i], sale.itemsCount[i]);
        }
        for (int i = 0; i < sale.extraItems.Count; i++)
        {
            AddSaleItem(sale.extraItems[i], sale.extraItemsCount[i]);
        }
        if (grid != null && grid.GetComponent<UIGrid>() != null)
        {
            grid.GetComponent<UIGrid>().Reposition();
        }

        endTime = SalesManager.Instance.GetEndTimeForAction(int.Parse(sid));
        StopCoroutine("Timer");
        if (sale.duration > 0)
        {
            StartCoroutine("Timer");
        }
        else
        {
            timerLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// A text of the action's data, or fallback when the data has none.
    /// </summary>
    protected static string ActionText(string sid, string key, string fallback)
    {
        LitJson.JsonData actions = GameData.instance.jsonData[SalesManager.ACTIONS];
        if (!actions.Keys.Contains(sid) || !actions[sid].Keys.Contains(key) || actions[sid][key] == null)
        {
            return fallback;
        }
        string text = actions[sid][key].ToString();
        return text != string.Empty ? text : fallback;
    }

    protected void AddSaleItem(int sid, int count)
    {
        GameObject item = NGUITools.AddChild(grid, saleItemPrefab);
        item.GetComponentInChildren<UI2DSprite>().sprite2D = SpriteManager.instance.GetSprite(sid);
        item.GetComponentInChildren<UILabel>().text = "x" + count;
        TipCollider tip = item.GetComponentInChildren<TipCollider>();
        if (tip != null)
        {
            tip.message = Locale.__e("storage:" + sid + ":description");
        }
        tempSales.Add(item);
    }

    private void ClearSales()
    {
        foreach (GameObject item in tempSales)
        {
            if (item != null)
            {
                Destroy(item);
            }
        }
        tempSales.Clear();
    }

    /// <summary>
    /// Counts the time left each second; the window closes when the action ends.
    /// </summary>
    private IEnumerator Timer()
    {
        int left = endTime - UnixTime.instance.GetNowTime();
        while (left > 0)
        {
            timerLabel.text = TimeConverter.timeToDays(left);
            yield return new WaitForSeconds(1f);
            left = endTime - UnixTime.instance.GetNowTime();
        }
        CloseWindow();
    }

    public void BuyAction()
    {
        CloseWindow();
        _iap.BuyIapWithReward();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        StopCoroutine("Timer");
        base.CloseWindow(CascadeClose);
        ClearSales();
        windowBody.transform.localScale = Vector3.one;
    }
}
