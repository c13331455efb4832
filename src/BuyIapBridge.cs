/*
 * Static pass-through that forwards a reward purchase to the shared IapManager instance.
 */
using IAPSystem;

public class BuyIapBridge
{
    public static void BuyIapWithReward(IIapItem iapItem)
    {
        IapManager.Instance.BuyIapWithReward(iapItem);
    }
}
