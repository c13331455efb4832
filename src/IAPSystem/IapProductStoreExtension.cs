/*
 * Finds display prices for IAP items by matching their type's IapName against IapManager's store
 * product list, and falls back to a price built from the digits in the name when nothing matches.
 */
using CustomLogger;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace IAPSystem
{
    public static class IapProductStoreExtension
    {
        public static string GetSimpleCostPrice(this IIapItem item)
        {
            var name = item.GetIapType().IapName;
            name = GetCostPrice(name);
            return name;
        }

        public static string GetAdditionalCostPrice(this IIapOldPrice itemOldPrice)
        {
            var name = itemOldPrice.GetOldPriceType().IapName;
            name = GetCostPrice(name);
            return name;
        }

        /// <summary>
        /// The first product whose ProductId equals the name supplies the formatted price.
        /// </summary>
        private static string GetCostPrice(string name)
        {
            var productList = IapManager.Instance.GetIapProducts();
            foreach (var productItem in productList)
            {
                if (productItem.ProductId != name)
                {
                    continue;
                }

                return productItem.PriceWithFormat;
            }

            name = GetDefaultName(name);
            return name;
        }

        private static string GetDefaultName(string str)
        {
            // All non-digits are removed and the remaining digits are read as one integer, so
            // "pack_5" gives 5 and then 5 - 0.01f yields "4.99$"; a name with no digits leaves an
            // empty string, which int.Parse rejects.
            var numberString = Regex.Replace(str, "[^\\d]", string.Empty);
            var number = int.Parse(numberString);
            var temp = number - 0.01f;
            var name = temp + "$";
            return name;
        }

        public static IapProductStoreItem GetProductStoreItem(this IapItem item)
        {
            var itemName = item.CurType.IapName;
            DebugLogger.Log(" GetProductStoreItem Name: " + itemName);

            var productItemList = IapManager.Instance.GetIapProducts();
            DebugLogger.Log(" productItemList Count: " + productItemList.Count);

            // Returns null when no store product has this item's name.
            return productItemList.FirstOrDefault(prodItem=> prodItem.ProductId == itemName);
        }
    }
}
