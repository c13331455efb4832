using System.Collections.Generic;
using Newtonsoft.Json;
using SaveManagerNamespace;
using Xunit;

namespace Game.Tests
{
    /// <summary>A new player's world opens in scene "4" as the host builds it.</summary>
    public class WorldTests : Player
    {
        [Fact]
        public void TheNewPlayersWorldLoadsItsUnitsByIsland()
        {
            LoadNewPlayersWorld();

            Assert.Equal("4", WorldManager.instance.currentWorldName);
            Assert.True(WorldManager.instance.IsMainWorld);
            Assert.Equal("3", WorldManager.instance.unitData["4_1"]["1"].sid);
        }

        [Fact]
        public void ChangesSavedBeforeQuitAreMergedOnTheNextLoad()
        {
            // A change with id 0 removes the unit; a zone change opens zone 7 on its island.
            var changes = new Dictionary<string, Dictionary<string, UnitData>>
            {
                { "4_1", new Dictionary<string, UnitData> { { "1", new UnitData() }, { "zone7", new UnitData { id = 7 } } } }
            };
            PrefsManager.SetObj(PrefsTypes.CurrentSceneChanges, JsonConvert.SerializeObject(changes));
            LoadNewPlayersWorld();

            Assert.False(WorldManager.instance.unitData["4_1"].ContainsKey("1"));
            Assert.Equal("4_1", WorldManager.instance.zonesData["7"]);
            // The merged world is the world's save now.
            Assert.DoesNotContain("\"1\":", PrefsManager.GetObj(PrefsTypes.SceneName).ToString());
            Assert.Equal(string.Empty, PrefsManager.GetObj(PrefsTypes.CurrentSceneChanges).ToString());
        }
    }
}
