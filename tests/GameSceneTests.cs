using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameSceneTests : Player
    {
        [Fact]
        public void TheWorldSceneLoadsItsUnitsShowsTheStockAndOpensAWindow()
        {
            // By the assertions below, material 2 shows as Coins and material 3 as Gems.
            UseSave(NewPlayersSaveWithStock("{\"1\": 5, \"2\": 150, \"3\": 7}"));
            // Collected before Load so errors thrown while the scene loads are caught too.
            var errors = CollectErrors();
            Load("4");
            Host.Command("frames 30");

            // The unit object keeps its sid, "3", and is registered in the pool under id 1.
            Unit unit = Host.Find("4_1/3(Clone)").GetComponent<Unit>();
            Assert.Equal("3", unit.sid);
            Assert.Same(unit, UnitPool.Instance.GetUnit(1));
            Assert.True(Host.Find("canvas/TopPanel").activeInHierarchy);
            Assert.Equal("150", Text("canvas/TopPanel/Coins"));
            Assert.Equal("7", Text("canvas/TopPanel/Gems"));

            Host.Command("click canvas/TopPanel/SettingsButton");
            Assert.True(WindowManager.instance.IsWindowOpen<SettingsWindowUI>());

            // Three minutes on, EnergyManager adds one energy (sid 7), which is not an energy pack.
            Host.Command("frames 5420");
            Assert.Equal("1/25", Text("canvas/TopPanel/Energy"));
            Assert.Empty(errors);
        }

        [Fact]
        public void ASaveWithoutAShopEntryLoadsWithAnEmptyShop()
        {
            // The comma goes with the key, so the save stays valid JSON.
            UseSave(NewPlayersSave.Replace("\"shop\": [],", ""));
            Load("4");
            Host.Command("frames 30");
            Assert.Empty(SceneGameData.instance.ShopItemsData);
        }
    }
}
