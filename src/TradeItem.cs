using UnityEngine;

/// <summary>
/// One order on the trade board: the wanted material and count, the reward, and a countdown while
/// the order waits to open. Filling it (Trade, the button's target) replaces it with a new order.
/// </summary>
public class TradeItem : MonoBehaviour
{
    // Seconds a filled order's place waits for the next one.
    const int NEXT_ORDER_DELAY = 600;

    public TradeItemData tradeItemData;

    public UI2DSprite needIcon;
    public UILabel needLabel;
    public UILabel rewardLabel;
    public UILabel timerLabel;
    public GameObject tradeButton;

    int leftTime;

    public void GenerateTradeItem()
    {
        needIcon.sprite2D = SpriteManager.instance.GetSprite(tradeItemData.needSid);
        needLabel.text = StorageManager.GetSidTitle(tradeItemData.needSid) + " x" + tradeItemData.needCount;
        rewardLabel.text = tradeItemData.rewardCoins.ToString();
        leftTime = tradeItemData.readyTime - UnixTime.instance.GetNowTime();
        bool waiting = leftTime > 0;
        tradeButton.SetActive(!waiting);
        timerLabel.gameObject.SetActive(waiting);
        if (waiting)
        {
            timerLabel.text = TimeConverter.timeToString(leftTime);
            // The window ticks its waiting orders each second; an open one ignores the tick.
            TradeWindow window = WindowManager.instance.GetWindow<TradeWindow>();
            if (window != null && !window.timerItems.Contains(this))
                window.timerItems.Add(this);
        }
    }

    /// <summary>
    /// One second of the wait; the order shows itself when open.
    /// </summary>
    public void Tick()
    {
        if (leftTime <= 0)
            return;
        leftTime--;
        timerLabel.text = TimeConverter.timeToString(leftTime);
        if (leftTime <= 0)
        {
            tradeButton.SetActive(true);
            timerLabel.gameObject.SetActive(false);
        }
    }

    public void Trade()
    {
        TradeItemData next = TradeManager.instance.CompleteOrder(tradeItemData.id, NEXT_ORDER_DELAY);
        if (next == null)
        {
            // Not enough of the material: the window that says so, over the board.
            WindowManager.instance.helper.OpenSimpleWindow(tradeItemData.needSid, WindowPriority.OverOtherWindows);
            return;
        }
        tradeItemData = next;
        GenerateTradeItem();
    }
}
