using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OpenZoneTests : Player
    {
        [Fact]
        public void TappingTheClosedZoneShowsItsPriceAndPayingOpensIt()
        {
            // The stock holds 150 coins, so paying the zone's 100-coin price leaves the 50 checked
            // after the click.
            UseSave(NewPlayersSaveWithStock("{\"1\": 0, \"2\": 150}"));
            var errors = CollectErrors();
            Load("4");
            Host.Command("frames 30");
            // Unit 3 stands inside zone 111 and unit 1 outside it: only the zone's own units start
            // blocked.
            Replace inZone = UnitPool.Instance.GetUnit(3).replace;
            Assert.True(inZone.isBlocked);
            Assert.False(UnitPool.Instance.GetUnit(1).replace.isBlocked);

            // A tap on the fog of zone 111 opens its window: the price is 100 coins.
            Host.Command("click Zone111");
            Assert.True(WindowManager.instance.IsWindowOpen<OpenZoneWindow>());
            Assert.Equal("100", Text("canvas/OpenZoneWindow(Clone)/Window/Grid/ZoneItem(Clone)/Count"));
            Assert.True(Host.Find("canvas/OpenZoneWindow(Clone)/Window/OpenButton").activeSelf);

            Host.Command("send canvas/OpenZoneWindow(Clone) Click");
            Assert.False(WindowManager.instance.IsWindowOpen<OpenZoneWindow>());
            Assert.Equal(50, Stock.instance.GetMaterialCount(2));
            Assert.Contains(111, UserController.instance.openZones);
            Assert.Equal("4_1", WorldManager.instance.zonesData["111"]);
            Assert.False(inZone.isBlocked);
            // The fog object is looked up only after two more frames, not in the frame the zone
            // opened.
            Host.Command("frames 2");
            Assert.Null(GameObject.Find("Zone111"));
            Assert.Empty(errors);
        }
    }
}
