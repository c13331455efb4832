using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One offer in the top panel's sales list: the picture of its first item and the time left.
/// A tap opens the offer's window; when its time runs out it leaves the list.
/// </summary>
public class SaleScrollItem : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI timerLabel;

    public string sid;
    /// <summary>
    /// The section the offer comes from: SalesManager.ACTIONS, BIGSALE, BULKS or SALES.
    /// </summary>
    public string actType;

    private int endTime;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    // The HUD hides and shows again (the interface's start, a window): the count goes on.
    void OnEnable()
    {
        if (endTime > 0)
            StartCoroutine(CountDown());
    }

    public void Initialize(string saleSid, string type)
    {
        sid = saleSid;
        actType = type;
        SalesData.saledata sale = DataUtility.saledata.GetActions(int.Parse(sid));
        icon.sprite = SpriteManager.instance.GetSprite(sale.items[0]);
        icon.preserveAspect = true;
        if (sale.duration > 0)
        {
            endTime = SalesManager.Instance.GetEndTimeForAction(int.Parse(sid));
            StartCoroutine(CountDown());
        }
        else
        {
            timerLabel.text = string.Empty;
        }
    }

    IEnumerator CountDown()
    {
        int left = endTime - UnixTime.instance.GetNowTime();
        while (left > 0)
        {
            timerLabel.text = TimeConverter.timeToDays(left);
            yield return new WaitForSeconds(1f);
            left = endTime - UnixTime.instance.GetNowTime();
        }
        TopPanelUI.instance.salesPresenter.DeleteSaleScrollItem(this);
    }

    public void OnClick()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (actType == SalesManager.BIGSALE)
        {
            WindowManager.instance.AddWindowToQueue<BigsaleWindow>(WindowPriority.Normal, new Hashtable { { "saleId", sid } });
        }
        else if (actType == SalesManager.BULKS || actType == SalesManager.SALES)
        {
            WindowManager.instance.AddWindowToQueue<SalesSetsWindow>(WindowPriority.Normal, new Hashtable { { "saleId", sid }, { "setType", actType } });
        }
        else
        {
            WindowManager.instance.helper.OpenActionWindow(SalesManager.Key(sid, actType));
        }
    }
}
