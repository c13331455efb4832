// The server stand-in's floors routes: friends' kicks on a player's floors buildings, kept per user,
// world and building, and the building's kick, boost and grow (sent with the unit's type as ctr).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using static Start.Routes;

namespace Start
{
    static class FloorsRoutes
    {
        // The save type FloorsManager merges the kicks into.
        const string FloorsType = "MFloors";

        public static void Register(GameServer.Server server)
        {
            // FloorsManager.SendKickDataToServer: friend fID kicked building replaceID of user uID
            // kickCount times; kicks add up per friend. The answer is not read.
            server.Route("floors", "mfkick", (form, s) =>
            {
                if (!int.TryParse(Field(form, "kickCount"), out int count) || count <= 0) return Error(1);
                string key = "floors/" + Field(form, "uID");
                JObject all = Load(s, key);
                string replaceId = Field(form, "replaceID");
                JObject floors = UserRoutes.Node(UserRoutes.Node(all, Field(form, "wID")), replaceId);
                floors["type"] = FloorsType;
                floors["replaceID"] = int.TryParse(replaceId, out int id) ? id : 0;
                JObject kicks = UserRoutes.Node(floors, "friendsKicks");
                string friend = Field(form, "fID");
                kicks[friend] = (kicks.Value<int?>(friend) ?? 0) + count;
                Keep(s, key, all);
                return Ok();
            });
            // FloorsManager.ParseAnswerData: error 0 with data.result the building's record, 9 when
            // the user has none for it.
            server.Route("floors", "getfloorsdata", (form, s) =>
            {
                JToken floors = Load(s, "floors/" + Field(form, "uID"))[Field(form, "wID")]?[Field(form, "replaceID")];
                return floors == null ? Error(9) : Ok(new JObject { ["result"] = floors });
            });
            // The same parser: data.result.floorsData (world -> replaceID -> record), 79 when none.
            server.Route("floors", "getallfloorsdata", (form, s) =>
            {
                JObject all = Load(s, "floors/" + Field(form, "uID"));
                return all.Count == 0 ? Error(79) : Ok(new JObject { ["result"] = new JObject { ["floorsData"] = all } });
            });

            // KnockItem: guest kicked building id of user uID in world wID. data.kicks is the
            // building's kicks so far (from the user's pushed save, then one a kick); data.bonus
            // (sid -> count) is none.
            server.Route("*", "kick", (form, s) =>
            {
                string uid = Field(form, "uID"), world = Field(form, "wID"), id = Field(form, "id");
                JObject buildings = Load(s, "kicks/" + uid);
                JObject building = UserRoutes.Node(UserRoutes.Node(buildings, world), id);
                int kicks = building.Value<int?>("kicks") ?? SavedKicks(s, uid, world, id);
                building["kicks"] = kicks + 1;
                UserRoutes.Node(building, "guests")[Field(form, "guest")] = (building["guests"]?.Value<int?>(Field(form, "guest")) ?? 0) + 1;
                Keep(s, "kicks/" + uid, buildings);
                return Ok(new JObject { ["kicks"] = kicks + 1, ["bonus"] = new JObject() });
            });
            // Floors.BuyKicksCoro: the owner bought the floor's missing kicks; only a failed request
            // is read.
            server.Route("*", "boost", (form, s) => Mark(s, form, building => building["boosted"] = true));
            // Floors.BuildCoro: the floor is built; the next floor starts without kicks.
            server.Route("*", "grow", (form, s) => Mark(s, form, building =>
            {
                building["level"] = (building.Value<int?>("level") ?? 0) + 1;
                building["kicks"] = 0;
                building.Remove("guests");
                building.Remove("boosted");
            }));
        }

        static string Mark(GameServer.Server s, Dictionary<string, string> form, Action<JObject> change)
        {
            string key = "kicks/" + Field(form, "uID");
            JObject buildings = Load(s, key);
            change(UserRoutes.Node(UserRoutes.Node(buildings, Field(form, "wID")), Field(form, "id")));
            Keep(s, key, buildings);
            return Ok();
        }

        // The kicks the user's pushed save has for the unit (its "kicks" field, as Floors reads a
        // friend's save), 0 without one.
        static int SavedKicks(GameServer.Server s, string uid, string world, string id)
        {
            JToken kicks = Load(s, "save/" + uid)["worlds"]?[world]?["units"]?[id]?["kicks"];
            return kicks != null && int.TryParse(kicks.ToString(), out int n) ? n : 0;
        }
    }
}
