// The server stand-in's user and sync routes: online pings, reports, feedback, the save's push and pull,
// a unit's sync, finished quests, and the statistics post. Each answer is the plainest its parser in
// the game takes, made from the posted fields and what the store keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json.Linq;
using static Start.Routes;

namespace Start
{
    static class UserRoutes
    {
        public static void Register(GameServer.Server server)
        {
            // OnlineStatistics only tells "ERROR" from an answer; the server keeps when the user was last seen.
            server.Route("user", "online", (form, s) =>
            {
                long now = Now();
                s.Store["online/" + Field(form, "uID")] = now.ToString();
                return Ok(new JObject { ["__time"] = now });
            });
            // NetworkBridge.SendInitError logs the answer; the report is kept.
            server.Route("user", "report", (form, s) =>
            {
                Append(s, "reports", Entry(form, "uID", "aka", "email", "msg", "type"));
                return Ok();
            });
            // FeedBackWindow does not read the answer; the message is kept.
            server.Route("user", "feedback", (form, s) =>
            {
                Append(s, "feedback", Entry(form, "uID", "mail", "message"));
                return Ok();
            });

            // SocialNetworking.StartPushUserDataToServer: the save's "data/json" part. It replaces the
            // user's save, units synced before it included.
            server.Route("sync", "push", (form, s) =>
            {
                string uid = Field(form, "uID");
                JObject save;
                try { save = JObject.Parse(Field(form, "json")); }
                catch (Exception) { return Error(1); }
                Keep(s, "save/" + uid, save);
                s.Store.Remove("units/" + uid);
                if (form.ContainsKey("aka")) s.Store["aka/" + uid] = Field(form, "aka");
                return Ok();
            });
            // SyncManager.LoadAnotherSave loads an answer holding "json" as the save, in the pushed
            // layout (data/json/user, data/json/worlds...), with the units synced since the push. Without
            // a save the answer does not hold that word.
            server.Route("sync", "pop", (form, s) =>
            {
                string uid = Field(form, "uID");
                if (!s.Store.ContainsKey("save/" + uid)) return Error(2);
                JObject save = Load(s, "save/" + uid);
                foreach (var world in Load(s, "units/" + uid))
                    foreach (var unit in (JObject)world.Value)
                        Node(Node(Node(save, "worlds"), world.Key), "units")[unit.Key] = unit.Value;
                return Ok(new JObject { ["json"] = save });
            });
            // SocialNetworking.SyncUnit: the unit's state in a world; only "ERROR" is read.
            server.Route("sync", "unit", (form, s) =>
            {
                string key = "units/" + Field(form, "uID");
                JObject units = Load(s, key);
                JToken unit;
                try { unit = JToken.Parse(Field(form, "unit")); }
                catch (Exception) { return Error(1); }
                Node(units, Field(form, "wID"))[Field(form, "id")] = unit;
                Keep(s, key, units);
                return Ok();
            });
            // QuestStatisticCollector: a finished quest; its parser wants "error" 0.
            server.Route("sync", "quest", (form, s) =>
            {
                Append(s, "quests/" + Field(form, "uID"), new JObject { ["qID"] = Field(form, "qID"), ["qData"] = Field(form, "qData") });
                return Ok();
            });

            // StatisticsCollector posts to the statistics path (no ctr/act): data is gzipped JSON in
            // Base64. Any answer ends its cycle; the day records are kept.
            server.RoutePost("/statistics", (form, s) =>
            {
                JToken data;
                try { data = JToken.Parse(Gunzip(Convert.FromBase64String(Field(form, "data")))); }
                catch (Exception) { return Error(1); }
                Append(s, "statistics/" + Field(form, "uID"), new JObject { ["type"] = Field(form, "type"), ["pay"] = Field(form, "pay"), ["data"] = data });
                return Ok();
            });
        }

        static JObject Entry(Dictionary<string, string> form, params string[] names)
        {
            var entry = new JObject { ["time"] = Now() };
            foreach (string name in names) entry[name] = Field(form, name);
            return entry;
        }

        /// <summary>The object under this key of parent, made if missing.</summary>
        internal static JObject Node(JObject parent, string key)
        {
            if (!(parent[key] is JObject node)) parent[key] = node = new JObject();
            return node;
        }

        static string Gunzip(byte[] data)
        {
            using (var zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var reader = new StreamReader(zip, Encoding.UTF8)) return reader.ReadToEnd();
        }
    }
}
