/*
 * Holds one purchase order, filled either from a parsed JSON dictionary or, for a bare product
 * type, with an empty token and a randomly made signature, leaving OrderId and OriginalJson null.
 */
using IAPSystem.IapTypes;
using System;
using System.Collections.Generic;

namespace IAPSystem
{
    public class IapOrderItem
    {
        public string OrderId { get; private set; }
        public string ProductId { get; private set; }
        public string PurchaseToken { get; private set; }
        public string Signature { get; private set; }
        public string OriginalJson { get; private set; }

        /// <summary>
        /// Keys are copied only when present, so absent ones leave the property null; a key present
        /// with a null value makes ToString throw.
        /// </summary>
        public IapOrderItem(IDictionary<string, object> jsonData)
        {
            if (jsonData.ContainsKey("orderId"))
            {
                OrderId = jsonData["orderId"].ToString();
            }

            if (jsonData.ContainsKey("productId"))
            {
                ProductId = jsonData["productId"].ToString();
            }

            if (jsonData.ContainsKey("purchaseToken"))
            {
                PurchaseToken = jsonData["purchaseToken"].ToString();
            }

            if (jsonData.ContainsKey("signature"))
            {
                Signature = jsonData["signature"].ToString();
            }

            if (jsonData.ContainsKey("originalJson"))
            {
                OriginalJson = jsonData["originalJson"].ToString();
            }
        }

        public IapOrderItem(IapType type)
        {
            ProductId = type.IapName;
            PurchaseToken = string.Empty;
            Signature = Uniqid(string.Empty, true);
        }

        private string Uniqid(string prefix, bool moreEntropy)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                prefix = string.Empty;
            }

            // Default GUID text is 36 characters with hyphens, so 13 keeps 8 hex digits, a hyphen
            // and 4 more; with an empty prefix the 23-character cut never reaches the second GUID.
            return !moreEntropy ? (prefix + Guid.NewGuid()).Substring(0, 13) : (prefix + Guid.NewGuid() + Guid.NewGuid()).Substring(0, 23);
        }
    }
}
