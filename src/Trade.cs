using UnityEngine;

/// <summary>
/// The trade board on the island (storage type "trade"): a tap opens its board of orders,
/// TradeWindow, where materials from the stock are sold for coins.
/// </summary>
public class Trade : Unit
{
    public override void OpenWindow()
    {
        WindowManager.instance.AddWindowToQueue<TradeWindow>(WindowPriority.Normal, null);
    }
}
