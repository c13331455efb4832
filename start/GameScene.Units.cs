// The unit prefabs of scene "4": the unit the new player's world holds and one for each item the
// shop sells. The scene's PrefabsManager holds them, and they are registered under their sids, the
// names the asset host's "units" bundle lists them by (AssetBundleLoader loads a sid's bundle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>The sids with a unit prefab: the world's units "3" and "60" (a production building) and the shop's items for world 4.</summary>
        public static string[] UnitSids()
        {
            JObject shop = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "ShopListData.json")));
            IEnumerable<string> sold = shop["shopWorldDatas"].Where(w => (string)w["name"] == "4")
                .SelectMany(w => w["shopchapt"]).SelectMany(c => c["shopsid"]).Select(s => (string)s);
            return new[] { "3", "60" }.Concat(sold).Distinct().ToArray();
        }

        static GameObject[] UnitPrefabs()
        {
            return UnitSids().Select(sid =>
            {
                GameObject prefab = UnitPrefab(sid);
                Resources.Register(sid, prefab);
                return prefab;
            }).ToArray();
        }

        // A unit as its prefab holds it: the unit's script, its place on the grid, a blank sprite.
        static GameObject UnitPrefab(string sid)
        {
            GameObject prefab = PlayerLoop.CreatePrefab(sid);
            Add<SpriteRenderer>(prefab, "sprite", Sprite.Placeholder(sid));
            Add<BoxCollider>(prefab);
            Add<Replace>(prefab);
            // A "building" in the storage list produces from its recipes.
            if (sid == "60") Add<Building>(prefab, "sid", sid);
            else Add<Unit>(prefab, "sid", sid);
            return prefab;
        }
    }
}
