// The unit prefabs of scene "4": the unit the new player's world holds and one for each item the
// shop sells. The scene's PrefabsManager holds them, and they are registered under their sids, the
// names the asset host's "units" bundle lists them by (AssetBundleLoader loads a sid's bundle). Each
// prefab carries the game's class for its kind, which the storage list's type names.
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
        /// <summary>The sids with a unit prefab: the units of the worlds in Resources/Worlds and the shop's items for world 4.</summary>
        public static string[] UnitSids()
        {
            IEnumerable<string> placed = Worlds().SelectMany(world => ((JObject)WorldData(world)["units"]).Properties()).Select(u => (string)u.Value["sid"]);
            JObject shop = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "ShopListData.json")));
            IEnumerable<string> sold = shop["shopWorldDatas"].Where(w => (string)w["name"] == "4")
                .SelectMany(w => w["shopchapt"]).SelectMany(c => c["shopsid"]).Select(s => (string)s);
            return placed.Concat(sold).Concat(HutSids).Distinct().ToArray();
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
            Type kind;
            if (!UnitKinds.TryGetValue(StorageType(sid), out kind)) kind = typeof(Unit);
            WalkParts(prefab, kind);
            Unit unit = Fill((Unit)prefab.AddComponent(kind));
            unit.sid = sid;
            CastleUnitParts(prefab, unit);
            AnimalParts(prefab);
            return prefab;
        }

        /// <summary>The game's unit class for each storage type, under the names the code gives the kinds.</summary>
        static readonly Dictionary<string, Type> UnitKinds = new Dictionary<string, Type>
        {
            { "field", typeof(FieldTile) }, { "animal", typeof(Animal) }, { "feeder", typeof(Feeder) },
            { "megafield", typeof(MegaField) }, { "golden", typeof(Golden) }, { "walkgolden", typeof(WalkenGolden) },
            { "Resource", typeof(Resource) }, { "Mining", typeof(Mining) }, { "fish", typeof(Fish) },
            { "foodplant", typeof(FoodPlant) }, { "decor", typeof(TileDecor) }, { "building", typeof(Building) },
            { "Lantern", typeof(Lantern) }, { "instance", typeof(Instance) }, { "oracle", typeof(Oracle) },
            { "pharmacy", typeof(Pharmacy) }, { "hero", typeof(Hero) }, { "wigwam", typeof(Wigwam) },
            { "twigwam", typeof(WigwamTraveler) }, { "Castle", typeof(Castle) }, { "floors", typeof(Floors) },
            { "mfloors", typeof(MFloors) }, { "techno", typeof(Assets.scripts.City.Techno) }, { "slave", typeof(Slave) }, { "trade", typeof(Trade) }, { "tradeshop", typeof(Tradeshop) },
        };

        static JObject storage;

        /// <summary>A sid's type in the storage list (src/Resources/Data/StorageList.json).</summary>
        static string StorageType(string sid)
        {
            storage = storage ?? JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "StorageList.json")));
            JToken row = storage["sidsdobj"].FirstOrDefault(r => (string)r["sid"] == sid);
            return row == null ? "" : (string)row["type"];
        }
    }
}
