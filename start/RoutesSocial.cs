// The server stand-in's second player (uid "2", "Nell"): what it holds from her when the game
// starts, as if she had played and sent it (her name, and a gift she sent the device's player).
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
        }
    }
}
