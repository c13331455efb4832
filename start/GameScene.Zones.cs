// The island's zones and the window that opens a closed one. The island 4_1 has two zones: 110
// (map id 1, open in the new player's world) and 111 (map id 2, closed). A closed zone is shown by
// its fog: a sprite with a 2D collider on the fog layer (11) and CSHighlighterController, which a
// tap (EventTriggerCustom's touch input, with the scene's event system) lights up and asks for the
// zone's window. OpenZoneWindow as its prefab holds it: the scaled panel, the title, description
// and open button's labels, the grid of price rows (ConstructionItem prefab); its open button calls
// Click, wired in the prefab: the host's `send`.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>The island's zone structures, and the closed zone's fog and the zone input in the scene.</summary>
        static IslandZoneManager.ZoneStructure[] IslandZones()
        {
            if (UnityEngine.Object.FindObjectOfType<EventSystem>() == null)
                Add<EventSystem>(new GameObject("EventSystem"));
            Add<EventTriggerCustom>(new GameObject("ZoneInput"));
            // Paying for a zone counts the coins in the statistics (Stock.TakeAll with its StatData).
            if (UnityEngine.Object.FindObjectOfType<StatisticsCollector>() == null)
                Add<StatisticsCollector>(new GameObject("StatisticsCollector"));

            // The fog over map id 2 (grid rows 12-15), away from the units under it.
            var fog = new GameObject("Zone111") { layer = 11 };
            fog.transform.position = new Vector3(1.3f, -2.4f, 0f);
            Add<SpriteRenderer>(fog, "sprite", Sprite.Placeholder("fog"));
            Add<BoxCollider2D>(fog, "size", new Vector2(2f, 1f));
            var view = Add<CSHighlighterController>(fog);

            return new[]
            {
                new IslandZoneManager.ZoneStructure { zoneSid = "110", mapId = "1" },
                new IslandZoneManager.ZoneStructure { zoneSid = "111", mapId = "2", ZoneView = view },
            };
        }

        static void ZonesPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            GameObject row = UiPrefab("ZoneItem");
            Add<ConstructionItem>(row, "icon", Add<Image>(Ui("Icon", row.transform).gameObject), "countLabel", Label(row.transform, "Count"),
                "findButton", Ui("Find", row.transform).gameObject);

            Transform window = prefabs[typeof(OpenZoneWindow)].transform, panel = Ui("Window", window), open = Ui("OpenButton", panel);
            Add<Button>(open.gameObject);
            window.GetComponent<OpenZoneWindow>().Set("OpenWindowObj", panel.gameObject).Set("grid", Ui("Grid", panel).gameObject)
                .Set("constructionItem", row).Set("openButton", open.gameObject).Set("openButtonLabel", Label(open, "Label"))
                .Set("titleLabel", Label(panel, "Title")).Set("descriptionLabel", Label(panel, "Description"));
        }
    }
}
