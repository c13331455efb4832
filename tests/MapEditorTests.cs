using System.IO;
using MapEditorV2;
using Newtonsoft.Json.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapEditorTests : Player
    {
        static void LoadEditorWithMap()
        {
            // Load reads the island map into the editor.
            Load(GameScene.MapEditor);
            Host.Command("click Canvas/Load");
        }

        [Fact]
        public void LoadingTheMapLaysTheIslandsGridWithItsZones()
        {
            var errors = CollectErrors();
            LoadEditorWithMap();
            // The island map is 16 by 16 cells.
            Assert.Equal(16, DrawGridCell._grid.GetLength(0));
            Assert.Equal(16, DrawGridCell._grid.GetLength(1));
            Assert.Equal(1, DrawGridCell._grid[11, 15].zoneId);
            Assert.Equal(2, DrawGridCell._grid[12, 0].zoneId);
            Assert.NotNull(Host.Find("Grid/SubMesh").GetComponent<MeshFilter>().sharedMesh);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheMarkerPaintsItsZoneOverItsSquareUnderThePointer()
        {
            LoadEditorWithMap();
            Host.Command("type Canvas/MarkerZone 3");
            Host.Command("type Canvas/MarkerSize 2");
            Host.Command("mouse 640 360 1");   // the right button at the screen's centre: cell (8, 8)
            // Size 2 paints the 3x3 square from 7 to 9 around (8, 8); the ring at 6 and 10 keeps
            // zone 1.
            for (int x = 6; x <= 10; x++)
                for (int y = 6; y <= 10; y++)
                    Assert.Equal(x >= 7 && x <= 9 && y >= 7 && y <= 9 ? 3 : 1, DrawGridCell._grid[x, y].zoneId);
        }

        [Fact]
        public void SavingWritesTheMapWithThePaintedCellsUnderTheDataFolder()
        {
            // Redirected under the test's data folder so saving cannot overwrite the game's own
            // map.
            Application.dataPath = Path.Combine(DataPath, "Assets");
            string file = Path.Combine(Application.dataPath, "Resources", "Islands", "4_1.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The game's map is read before saving, so it can be compared afterwards.
            string own = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Islands", "4_1.json"), shipped = File.ReadAllText(own);
            LoadEditorWithMap();
            Host.Command("type Canvas/MarkerZone 4");
            Host.Command("type Canvas/MarkerSize 1");
            // Size 1 paints only cell (8, 8), so its neighbour below stays at 1.
            Host.Command("mouse 640 360 1");
            Host.Command("click Canvas/Save");

            JObject map = JObject.Parse(File.ReadAllText(file));
            Assert.Equal(16, (int)map["mapWidth"]);
            Assert.Equal(4, (int)map["mapArray"][8 * 16 + 8]);
            Assert.Equal(1, (int)map["mapArray"][8 * 16 + 7]);
            // Cell [12, 0], zone 2 on load, sits at index 12 * 16 = 192: the first coordinate
            // times mapWidth, plus the second.
            Assert.Equal(2, (int)map["mapArray"][12 * 16]);
            Assert.Equal(shipped, File.ReadAllText(own));   // the game's own map is untouched
        }

        [Fact]
        public void ANewGridWithAWidthThatIsNoNumberFailsAndLaysNoGrid()
        {
            var errors = CollectErrors();
            Load(GameScene.MapEditor);
            Host.Command("type Canvas/Width ten");
            Host.Command("type Canvas/Height 8");
            Host.Command("click Canvas/Create");
            // The bad width is logged as an exception rather than thrown out of the click.
            Assert.Contains(errors, e => e.StartsWith("FormatException"));
            Assert.Equal(0, Host.Find("Grid").transform.childCount);
        }
    }
}
