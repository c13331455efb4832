using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The trade shop on the island (storage type "tradeshop"): a tap asks the server for other
/// players' orders (data.orders: user id to order) and opens TradeshopWindow with them, where the
/// player sells them materials for coins. Without an answer the no-internet message shows.
/// </summary>
public class Tradeshop : Unit
{
    public override void OpenWindow()
    {
        Dictionary<string, string> request = new Dictionary<string, string> { { "ctr", "tradeshop" }, { "act", "orders" }, { "uID", User.StaticUserID } };
        StartCoroutine(OpenOrders(WebRequestPost.StartSocketWebRequest(request)));
    }

    private IEnumerator OpenOrders(WebRequestResult result)
    {
        while (!result.finish)
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        if (result.resultString == "ERROR")
        {
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
            yield break;
        }
        Hashtable param = new Hashtable();
        param.Add("orders", JsonMapper.ToObject(result.resultString)["data"]["orders"]);
        WindowManager.instance.AddWindowToQueue<TradeshopWindow>(WindowPriority.Normal, param);
    }
}
