// The worlds and the travel between them, and the cloud save's chooser. Each world the data holds
// (Resources/Worlds/<name>.json) is a game scene of that name, built by Build as "4" is; a world other
// than "4" has one island, <name>_1, whose whole map is its open zone. The travel window (NGUI) as its
// prefab holds it: its bars, the map picture, the upgrade button and one world icon (WorldItem) per
// world, named by the world (a tap: WorldItem.Click, wired in the prefab: the host's `send`); the
// loading window with its title and fading picture; the HUD's map button (ButtonManager.OpenMap).
// The sync window holds a grid of SyncItem rows (a row's Choose and the window's Confirm are wired in
// the prefab); SyncManager is a scene object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>The worlds the data holds: the names of Resources/Worlds' files.</summary>
        public static string[] Worlds()
        {
            return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Worlds"), "*.json")
                .Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToArray();
        }

        /// <summary>A world's data as its file holds it: its "units" and "zones".</summary>
        static Newtonsoft.Json.Linq.JObject WorldData(string world)
        {
            var data = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Worlds", world + ".json")));
            return (Newtonsoft.Json.Linq.JObject)data[world];
        }

        /// <summary>Another world's island zone: the storage sid its world file opens, on map id 1.</summary>
        static IslandZoneManager.ZoneStructure[] WorldZones(string world)
        {
            return ((Newtonsoft.Json.Linq.JObject)WorldData(world)["zones"]).Properties()
                .Select(z => new IslandZoneManager.ZoneStructure { zoneSid = z.Name, mapId = "1" }).ToArray();
        }

        static void TravelPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            Transform top = UnityEngine.Object.FindObjectOfType<TopPanelUI>().transform;
            Add<Button>(Ui("MapButton", top).gameObject).onClick.AddListener(top.GetComponent<ButtonManager>().OpenMap);
            Add<SyncManager>(new GameObject("SyncManager"));

            Transform travel = prefabs[typeof(TravelWindow)].transform, back = Ui("Back", travel), upgrade = Ui("UpgradeButton", back);
            var worlds = Worlds().Select(world =>
            {
                Transform icon = Ui(world, back);
                Add<WorldItem>(icon.gameObject, "sprite", Add<UISprite>(icon.gameObject), "titleLabel", Add<UILabel>(Ui("Title", icon).gameObject));
                return icon.gameObject;
            }).ToArray();
            travel.GetComponent<TravelWindow>().Set("titleLabel", Add<UILabel>(Ui("Title", back).gameObject))
                .Set("topElement", Ui("Top", travel).gameObject).Set("bottomElement", Ui("Bottom", travel).gameObject)
                .Set("backElement", back.gameObject).Set("travelElement", worlds)
                .Set("upgradeButton", upgrade.gameObject).Set("upgradeLabel", Add<UILabel>(Ui("Label", upgrade).gameObject))
                .Set("map1_Sprite", Add<UI2DSprite>(Ui("Map", back).gameObject));

            Transform load = prefabs[typeof(TravelLoadWindow)].transform;
            load.GetComponent<TravelLoadWindow>().Set("titleLabel", Label(load, "Title"))
                .Set("tweenSprite", Add<TweenAlphaUI>(Add<Image>(Ui("Picture", load).gameObject).gameObject, "from", 0f, "to", 1f));

            GameObject row = UiPrefab("SyncItem");
            Add<SyncItem>(row, "name", Label(row.transform, "Name"), "level", Label(row.transform, "Level"),
                "gemsCount", Label(row.transform, "Gems"), "coinsCount", Label(row.transform, "Coins"),
                "buttonLabel", Label(row.transform, "ButtonLabel"), "timeLabel", Label(row.transform, "Time"),
                "shine", Add<Image>(Ui("Shine", row.transform).gameObject));
            Transform sync = prefabs[typeof(GameSyncWindow)].transform;
            sync.GetComponent<GameSyncWindow>().Set("syncItemPrefab", row).Set("grid", Ui("Grid", sync).gameObject);
        }
    }
}
