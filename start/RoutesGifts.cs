// The server stand-in's gift routes: a gift sent to a friend waits in the friend's list until the
// friend takes it, once.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using static Start.Routes;

namespace Start
{
    static class GiftRoutes
    {
        public static void Register(GameServer.Server server)
        {
            // GiftManager.SendGifts: one of material sID from uID to fID. The answer is not read.
            server.Route("gift", "send", (form, s) =>
            {
                string friend = Field(form, "fID"), from = Field(form, "uID");
                if (friend == string.Empty || !int.TryParse(Field(form, "sID"), out int sid)) return Error(1);
                int number = (int.TryParse(s.Store.GetValueOrDefault("gifts/count"), out int n) ? n : 0) + 1;
                s.Store["gifts/count"] = number.ToString();
                JObject gifts = Load(s, "gifts/" + friend);
                gifts["g" + number] = new JObject { ["from"] = from, ["sID"] = sid, ["count"] = 1 };
                Keep(s, "gifts/" + friend, gifts);
                return Ok();
            });
            // GiftManager and GiftWindowUI read data.json.gifts: gift id -> {from, sID, count}.
            server.Route("gift", "list", (form, s) => Ok(new JObject { ["json"] = new JObject { ["gifts"] = Load(s, "gifts/" + Field(form, "uID")) } }));
            // GiftManager.GrabGifts: the user's waiting gifts are taken (answered as the list was) and
            // are gone from the list.
            server.Route("gift", "grab", (form, s) =>
            {
                string key = "gifts/" + Field(form, "uID");
                JObject gifts = Load(s, key);
                s.Store.Remove(key);
                return Ok(new JObject { ["json"] = new JObject { ["gifts"] = gifts } });
            });
        }
    }
}
