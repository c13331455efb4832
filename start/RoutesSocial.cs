// The server stand-in's second player (uid "2", "Nell"): what it holds from her when the game
// starts, as if she had played and sent it (her name, a gift she sent the device's player, her order
// in the trade shop), and the trade shop's routes, which sell to the orders it keeps.
using Newtonsoft.Json.Linq;
using UnityEngine;
using static Start.Routes;

namespace Start
{
    static class SocialRoutes
    {
        public const string Neighbour = "2";

        public static void Register(GameServer.Server server)
        {
            server.Store["aka/" + Neighbour] = "Nell";
            // A gift in the shape the gift/send route keeps: three wood from Nell to the new player.
            Keep(server, "gifts/" + SystemInfo.deviceUniqueIdentifier, new JObject { ["n1"] = new JObject { ["from"] = Neighbour, ["sID"] = 20, ["count"] = 3 } });
            // Nell's order: two wood for 25 coins, a stone for 40, an empty slot.
            Keep(server, "tradeshop/orders", new JObject { [Neighbour] = new JObject { ["photo"] = "", ["aka"] = "Nell", ["level"] = 3, ["items"] = new JArray(
                new JObject { ["sid"] = 20, ["count"] = 2, ["cost"] = 25, ["sold"] = 0 }, new JObject { ["sid"] = 21, ["count"] = 1, ["cost"] = 40, ["sold"] = 0 }, null) } });

            // Tradeshop: data.orders, the other players' orders (user id -> photo, aka, level, items).
            server.Route("tradeshop", "orders", (form, s) =>
            {
                JObject orders = Load(s, "tradeshop/orders");
                orders.Remove(Field(form, "uID"));
                return Ok(new JObject { ["orders"] = orders });
            });
            // TradeshopOrderItem.SellItem: uID sells slot of fID's order; data.slot is the item sold,
            // 1 when the slot is empty or sold already.
            server.Route("tradeshop", "sell", (form, s) =>
            {
                JObject orders = Load(s, "tradeshop/orders");
                JToken item = int.TryParse(Field(form, "slot"), out int slot) ? orders[Field(form, "fID")]?["items"]?[slot] : null;
                if (!(item is JObject) || item.Value<int>("sold") != 0) return Error(1);
                item["sold"] = 1;
                Keep(s, "tradeshop/orders", orders);
                return Ok(new JObject { ["slot"] = item });
            });
        }
    }
}
