// The map editor scene "MapEditorV2", built as its scene file would be: the island 4_1 the grid is
// laid over (with the WorldManager its Start reports to) and on it "Aquaman", the walker whose place
// and path LoadMap's grid shows; the grid (DrawGridCell: its mesh's material, the width and height
// fields, the create, load and save buttons wired to TestStart, LoadMap and SaveMap); the marker
// (its size and zone fields wired to SetSize and SetZone) and the cursor drawn over the cells under
// the pointer. The camera looks at the island's middle: the screen's centre (640 360) is cell (8, 8).
using MapEditorV2;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        public const string MapEditor = "MapEditorV2";

        public static void BuildMapEditor(Scene scene)
        {
            Add<WorldManager>(new GameObject("WorldManager"));
            var island = new GameObject("4_1");
            var zones = new IslandZoneManager();
            zones.Set("zoneStructure", new IslandZoneManager.ZoneStructure[0]);
            Island map = Add<Island>(island, "zoneManager", zones);
            GameObject aquaman = Scenes.Child(island, "Aquaman");
            Add<SpriteRenderer>(aquaman, "sprite", Sprite.Placeholder("Aquaman"));
            Add<Animator>(aquaman);
            Add<Replace>(aquaman, "unitIsland", map, "positionInGrid", new Vector2(2f, 2f));
            Add<Walk>(aquaman);

            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0f, -2f, -10f);
            Add<Camera>(camera, "orthographic", true, "orthographicSize", 2.5f);

            // The grid's tiles: a 5x5 atlas of zone colours (blank art).
            var tiles = new Material(Shader.Find("Unlit/Texture")) { name = "GridTiles" };
            var grid = new GameObject("Grid");
            Add<MeshRenderer>(grid, "sharedMaterial", tiles);
            Transform canvas = Ui("Canvas", null);
            DrawGridCell draw = Add<DrawGridCell>(grid, "mat", tiles,
                "WeightGridpublic", Add<InputField>(Ui("Width", canvas).gameObject), "HeightGridpublic", Add<InputField>(Ui("Height", canvas).gameObject));
            Add<Button>(Ui("Create", canvas).gameObject).onClick.AddListener(draw.TestStart);
            Add<Button>(Ui("Load", canvas).gameObject).onClick.AddListener(draw.LoadMap);
            Add<Button>(Ui("Save", canvas).gameObject).onClick.AddListener(draw.SaveMap);

            Marker marker = Add<Marker>(new GameObject("Marker"));
            Add<InputField>(Ui("MarkerSize", canvas).gameObject).onEndEdit.AddListener(marker.SetSize);
            Add<InputField>(Ui("MarkerZone", canvas).gameObject).onEndEdit.AddListener(marker.SetZone);
            var cursor = new GameObject("Cursor");
            Add<MeshFilter>(cursor);
            Add<MeshRenderer>(cursor, "sharedMaterial", tiles);
            Add<MapEditorV2.Cursor>(cursor);
        }
    }
}
