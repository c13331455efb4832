// The routes of the server stand-in: each ctr/act pair the game's compiled code sends, answered with
// the plainest reply the game's own parser of it accepts, from what was sent and what is stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Start
{
    public static class Routes
    {
        public static void RegisterAll(GameServer.Server server)
        {
            // ApplicationLoader.CheckAppVersionWebRequestCoroutine reads data.appVersion.
            server.Route("user", "version", (form, s) => "{\"data\":{\"appVersion\":\"" + Application.version + "\"}}");
            // UnixTime.CheckServerTimeWebRequestCoroutine reads data.__time (unix seconds) and data.ban.
            server.Route("user", "time", (form, s) => "{\"data\":{\"__time\":" + Now() + ",\"ban\":0}}");
            // The asset host: AssetBundleLoader reads Dependencies.json, then each bundle by name.
            server.Serve("/resources/AssetBundles/Android/", name => name == "Dependencies.json" ? Manifest() : Bundle(name));
            UserRoutes.Register(server);
            FloorsRoutes.Register(server);
            GiftRoutes.Register(server);
            OrderRoutes.Register(server);
            SocialRoutes.Register(server);
        }

        /// <summary>The JSON object kept under this key of the server's store (a new one if none).</summary>
        internal static JObject Load(GameServer.Server server, string key)
        {
            return server.Store.TryGetValue(key, out string text) ? JObject.Parse(text) : new JObject();
        }

        internal static void Keep(GameServer.Server server, string key, JToken value)
        {
            server.Store[key] = value.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>Adds an entry to the list kept under this key.</summary>
        internal static void Append(GameServer.Server server, string key, JToken entry)
        {
            JArray list = server.Store.TryGetValue(key, out string text) ? JArray.Parse(text) : new JArray();
            list.Add(entry);
            Keep(server, key, list);
        }

        internal static string Field(Dictionary<string, string> form, string name)
        {
            return form.TryGetValue(name, out string value) && value != null ? value : string.Empty;
        }

        internal static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        // The answers the game's parsers take: "error" 0 is done, another code a refusal they name.
        internal static string Ok() { return "{\"error\":0}"; }
        internal static string Ok(JToken data) { return new JObject { ["error"] = 0, ["data"] = data }.ToString(Newtonsoft.Json.Formatting.None); }
        internal static string Error(int code) { return "{\"error\":" + code + "}"; }

        // The bundles the asset host holds: "scriptable" carries the sales data that
        // AssetBundleLoader.ScriptableDownload hands to ScriptableObjectManager; "units" the unit
        // prefabs that AssetBundleLoader.AddToPrefabsManager loads by sid.
        static readonly Dictionary<string, Dictionary<string, byte[]>> Bundles = new Dictionary<string, Dictionary<string, byte[]>>
        {
            ["scriptable"] = new Dictionary<string, byte[]> { ["SalesData.asset"] = Asset("SalesData", "Data/SalesData.json") },
            // "units": the unit prefabs the host registers under their sids (GameScene.UnitSids).
            ["units"] = GameScene.UnitSids().ToDictionary(sid => sid + ".prefab", sid => new byte[0]),
        };

        // A ScriptableObject asset: the game's data file with the class it is made of.
        static byte[] Asset(string className, string resourceFile)
        {
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", resourceFile)));
            data["m_Script"] = className;
            return Encoding.UTF8.GetBytes(data.ToString());
        }

        // ParseManifest's shape: bundle name -> { assetNames, hash: [asset file hash, type tree hash] }.
        static byte[] Manifest()
        {
            var manifest = new JObject();
            foreach (var bundle in Bundles)
                manifest[bundle.Key] = new JObject
                {
                    ["assetNames"] = new JArray(bundle.Value.Keys.Select(Path.GetFileNameWithoutExtension)),
                    ["hash"] = new JArray(Hash(bundle.Value.Values.SelectMany(b => b).ToArray()), Hash(Encoding.UTF8.GetBytes(string.Join(",", bundle.Value.Keys)))),
                };
            return Encoding.UTF8.GetBytes(manifest.ToString());
        }

        static string Hash(byte[] data) { return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant(); }

        static byte[] Bundle(string name)
        {
            if (!Bundles.TryGetValue(name, out var assets)) return null;
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                    foreach (var asset in assets)
                        using (Stream entry = zip.CreateEntry(asset.Key).Open()) entry.Write(asset.Value, 0, asset.Value.Length);
                return stream.ToArray();
            }
        }
    }
}
