/*
 * Routes completed purchases to SalesManager by sale category; the string overload also raises a
 * static event with the order before dispatching, so subscribers hear of every purchase, even one
 * whose type matches no case.
 */
using CustomLogger;
using IAP.IAPSystem.IAPBridge;
using System;

namespace IAPSystem
{
    public class SalesManagerBridge
    {
        public static event Action<OrderData> OnIapBuyComplete;

        public static void IapBuyComplete(IapItem item)
        {
            // Only the action id is lowercased; the type name must match exactly, and other types
            // do nothing.
            string lower = item.ActionId.ToLower();

            switch (item.CurType.GetIapTypeName())
            {
                case "Actions":
                    SalesManager.Instance.BuyAction(lower);
                    break;
                case "BigSale":
                    SalesManager.Instance.BuyBigsale(lower);
                    break;
            }
        }

        public static void IapBuyComplete(string saleId, string productId, OrderData order)
        {
            var type = productId.GetTypeForStatistics();
            DebugLogger.Log("type:" + type);
            OnIapBuyComplete?.Invoke(order);
            // Coins and gems ignore saleId, and saleId is passed on as given, without the
            // lowercasing the other overload applies.
            switch (type)
            {
                case "actions":
                    SalesManager.Instance.BuyAction(saleId);
                    break;
                case "bigsale":
                    SalesManager.Instance.BuyBigsale(saleId);
                    break;
                case "coins":
                    SalesManager.Instance.BuyCoins();
                    break;
                case "gems":
                    SalesManager.Instance.BuyGems();
                    break;
            }
        }
    }
}
