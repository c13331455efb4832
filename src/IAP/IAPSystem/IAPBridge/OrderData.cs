/*
 * Describes a purchase for the server. It holds a server type mapped from the IAP type, the action
 * ids as pos and subpos, the store price and currency, a bonus flag and the item's market name.
 * Its lowercase field names become the JSON keys when NetworkBridgeHelper serializes it as the
 * developer payload.
 */
using IAPSystem;
using IAPSystem.IapTypes;
using CustomLogger;
using Newtonsoft.Json;

namespace IAP.IAPSystem.IAPBridge
{
    public class OrderData
    {
        public string type;
        public string pos;
        public string subpos;
        public string id;
        public int bonus;
        public string marketId;
        public double cost;
        public string currency;

        public OrderData()
        {
        }

        /// <summary>
        /// If the store item is missing, cost stays 0 and currency stays null.
        /// </summary>
        public OrderData(IapItem iapItem)
        {
            type = GetTypeOfIap(iapItem);
            pos = iapItem.ActionId;
            subpos = iapItem.ActionSubId;
            GetProductStoreInfo(iapItem);

            id = string.Empty;
            // bonus is a flag, not an amount: 1 when the item has any Bonus object, 0 when it is
            // null.
            bonus = iapItem.Bonus == null ? 0 : 1;
            marketId = iapItem.CurType.IapName;
        }

        private void GetProductStoreInfo(IapItem iapItem)
        {
            var productStoreItem = iapItem.GetProductStoreItem();
            DebugLogger.Log(this, "productStoreItem: " + productStoreItem);

            if (productStoreItem == null)
            {
                return;
            }

            cost = productStoreItem.PriceDoubleText;
            currency = productStoreItem.PriceCurrencyCode;
        }

        /// <summary>
        /// Maps the type name to a server label. "Coins", "Actions" and "BigSale" use the
        /// ActionServerNames constants, so "Actions" gives "Promo". "Gems" gives the literal
        /// "Reals". Any other name gives an empty string.
        /// </summary>
        public static string GetTypeOfIap(IapItem item)
        {
            var iapTypeName = item.CurType.GetIapTypeName();

            var serverType = string.Empty;
            switch (iapTypeName)
            {
                case "Coins":
                    serverType = ActionServerNames.CoinsName;
                    break;
                case "Gems":
                    serverType = "Reals";
                    break;
                case "Actions":
                    serverType = ActionServerNames.ActionName;
                    break;
                case "BigSale":
                    serverType = ActionServerNames.BigsaleName;
                    break;
            }

            return serverType;
        }

        public override string ToString()
        {
            var rep = "{id:" + id + " marketId:" + marketId
                + " type:" + type + " pos:" + pos + " subpos:" + subpos
                + " bonus:" + bonus + " cost:" + cost + " currency:" + currency + "}";

            return rep;
        }
    }
}
