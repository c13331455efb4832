// The server stand-in's order routes. An order check confirms an order only when the billing
// stand-in reports that order of that product paid (only a test's own GoogleIAB call makes one so);
// a confirmed order is listed for its user until the game reports it consumed, and never again.
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using static Start.Routes;

namespace Start
{
    static class OrderRoutes
    {
        public static void Register(GameServer.Server server)
        {
            // NetworkBridgeHelper.GetLocalServeyBuyRequestDic: data is Base64 of
            // {"PurchaseData":{ProductId, PurchaseToken, DeveloperPayload, OrderId}}. IapController
            // counts the answer and then asks for the orders; error 3 is an order not paid.
            server.Route("orders", "checkorder", (form, s) =>
            {
                JObject purchase = Decode(Field(form, "data"))?["PurchaseData"] as JObject;
                if (purchase == null) return Error(1);
                string orderId = (string)purchase["OrderId"], productId = (string)purchase["ProductId"];
                if (!GameServer.Server.IsOrderPaid(orderId, productId)) return Error(3);

                string uid = Field(form, "uID");
                JObject consumed = Load(s, "orders/consumed");
                JObject orders = Load(s, "orders/" + uid);
                if (consumed[orderId] == null && orders[orderId] == null)
                {
                    // PurchaseData's parser wants every field as text.
                    orders[orderId] = new JObject(new[] { "ProductId", "PurchaseToken", "DeveloperPayload", "OrderId" }
                        .Select(name => new JProperty(name, (string)purchase[name] ?? string.Empty)));
                    Keep(s, "orders/" + uid, orders);
                }
                return Ok();
            });
            // RewardController reads data.result: key -> PurchaseData, each one rewarded.
            server.Route("orders", "getorders", (form, s) => Ok(new JObject { ["result"] = Load(s, "orders/" + Field(form, "uID")) }));
            // NetworkBridgeHelper.ConsumeOrders: data is Base64 of {"ConsumeData":[{OrderId,
            // StatisticsData}]}; those orders are done and leave the list. The answer is not read.
            server.Route("orders", "localserverconsume", (form, s) =>
            {
                JArray done = Decode(Field(form, "data"))?["ConsumeData"] as JArray;
                if (done == null) return Error(1);
                string uid = Field(form, "uID");
                JObject orders = Load(s, "orders/" + uid);
                JObject consumed = Load(s, "orders/consumed");
                foreach (JToken item in done)
                {
                    string orderId = (string)item["OrderId"];
                    if (orderId == null || orders[orderId] == null) continue;
                    orders.Remove(orderId);
                    consumed[orderId] = new JObject { ["uID"] = uid, ["time"] = Now(), ["statistics"] = item["StatisticsData"] };
                }
                Keep(s, "orders/" + uid, orders);
                Keep(s, "orders/consumed", consumed);
                return Ok();
            });
        }

        static JObject Decode(string base64)
        {
            try { return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(base64))); }
            catch (Exception) { return null; }
        }
    }
}
