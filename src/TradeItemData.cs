/// <summary>
/// A trade order: the material and count the trader wants, the coins and experience it pays, and
/// when it opens (an order waits after one was filled).
/// </summary>
public class TradeItemData
{
    public int id;
    public int needSid;
    public int needCount;
    public int rewardCoins;
    public int rewardExp;
    public int readyTime;
}
