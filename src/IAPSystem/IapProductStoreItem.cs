/*
 * Holds one store product's price data from a parsed JSON dictionary; after copying the raw
 * fields, the constructor derives a formatted price string and a rounded number from the micros
 * amount, so those two steps must run last.
 */
using System.Collections.Generic;

namespace IAPSystem
{

    public class IapProductStoreItem
    {
        public string Price { get; private set; }
        public string PriceCurrencyCode { get; private set; }
        public string PriceWithFormat{ get; private set; }
        public double PriceDoubleText { get; private set; }
        public long PriceAmountMicros { get; private set; }
        public string ProductId { get; private set; }

        public IapProductStoreItem(IDictionary<string, object> jsonData)
        {
            if (jsonData.ContainsKey("price"))
            {
                // The as casts give null, not an exception, for values of another type.
                Price = jsonData["price"] as string;
            }

            if (jsonData.ContainsKey("price_currency_code"))
            {
                PriceCurrencyCode = jsonData["price_currency_code"] as string;
            }

            if (jsonData.ContainsKey("productId"))
            {
                ProductId = jsonData["productId"] as string;
            }

            if (jsonData.ContainsKey("price_amount_micros"))
            {
                // Only a boxed long passes this cast; any other value type or a missing key leaves
                // the amount at 0, so both derived prices become zero.
                long? priceAmountMicros = jsonData["price_amount_micros"] as long?;
                if (priceAmountMicros != null)
                {
                    PriceAmountMicros = (long) priceAmountMicros;
                }
            }

            FormatPriceText();
            GetPriceDoubleText();
        }

        private void FormatPriceText()
        {
            string text = string.Empty;

            var priceAmountMicros = PriceAmountMicros;

            // Micros are millionths of the currency unit: 4990000 with code USD gives 4.99f and
            // the text "4.99 USD".
            var someText = priceAmountMicros / 1000000f;
            text = someText + " " + PriceCurrencyCode;

            PriceWithFormat = text;
        }

        private void GetPriceDoubleText()
        {
            
            var priceAmountMicros = PriceAmountMicros;

            float someText = priceAmountMicros / 1000000f;
            PriceDoubleText = System.Math.Round(someText, 2);
        }

    }
}
