using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The trade board's open orders by id. An order wants a sellable material from the catalogue, a
/// count growing with the player's level, and pays twice its worth in coins plus experience.
/// </summary>
public class TradeManager
{
    const int COINS_PER_COST = 2;

    static TradeManager _instance;
    public static TradeManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new TradeManager();
            return _instance;
        }
    }

    public Dictionary<int, TradeItemData> activeOrders = new Dictionary<int, TradeItemData>();
    int nextId = 1;

    /// <summary>
    /// Adds count orders for a player of this level, opening delay seconds from now.
    /// </summary>
    public void CreateOrder(int count, int level, int delay)
    {
        List<StorageList.SidOnMapObject> goods = StorageManager.storagelist.sidsdobj
            .Where(item => item.type == "material" && item.cost > 0).ToList();
        if (goods.Count == 0)
            return;
        int now = UnixTime.instance.GetNowTime();
        for (int i = 0; i < count; i++)
        {
            StorageList.SidOnMapObject good = goods[Random.Range(0, goods.Count)];
            int needCount = Random.Range(1, 3 + Mathf.Max(1, level));
            TradeItemData order = new TradeItemData
            {
                id = nextId++,
                needSid = good.sid,
                needCount = needCount,
                rewardCoins = good.cost * needCount * COINS_PER_COST,
                rewardExp = needCount,
                readyTime = now + delay
            };
            activeOrders.Add(order.id, order);
        }
    }

    /// <summary>
    /// Fills an open order from the stock: takes the material, pays the reward, and puts a new
    /// order in its place that opens after delay seconds, and returns it. Null when the order is
    /// not open or the stock lacks the material.
    /// </summary>
    public TradeItemData CompleteOrder(int id, int delay)
    {
        TradeItemData order;
        if (!activeOrders.TryGetValue(id, out order) || order.readyTime > UnixTime.instance.GetNowTime())
            return null;
        if (!Stock.instance.Take(order.needSid, order.needCount, new StatData { StatType = StatisticType.Action, Controller = "trade", Action = "sell" }))
            return null;
        Stock.instance.AddAll(new Dictionary<int, int> { { Sid.Coin, order.rewardCoins }, { Sid.Exp, order.rewardExp } });
        activeOrders.Remove(id);
        CreateOrder(1, User.instance.userLevel, delay);
        return activeOrders[nextId - 1];
    }
}
