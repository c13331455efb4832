using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ShopBuyTests : Player
    {
        static string Coins() { return Text("canvas/TopPanel/Coins"); }

        static Unit[] Units(string sid) { return Host.Find("4_1").GetComponentsInChildren<Unit>().Where(u => u.sid == sid).ToArray(); }

        [Fact]
        public void ABoughtChestIsPaidWhenPutDownAndStaysAfterASaveAndAStart()
        {
            UseSave(NewPlayersSaveWithStock("{\"2\": 150}"));
            Load("4");
            Host.Command("frames 30");

            // The chest (sid 80, 100 coins) in the shop's second section: the shop closes and the chest comes up to be placed.
            Host.Command("send canvas/TopPanel OpenShop");
            Host.Tap(Host.Find("canvas/UIShopWindow(Clone)/Sections").transform.GetChild(1).gameObject);
            Host.Command("click canvas/UIShopWindow(Clone)/Grid/ShopItem(Clone)");
            Replace chest = Assert.Single(Units("80")).replace;
            Assert.True(chest.GetIsUp());
            Assert.Equal("150", Coins());

            // A tap puts it down: now it is paid for.
            Host.Command("click 4_1/80(Clone)");
            Assert.False(chest.GetIsUp());
            Assert.Equal("50", Coins());
            Vector2 cell = chest.positionInGrid;

            // Saved at the quit; on the next start the chest is where it was put, beside the world's own unit (its id is not reused).
            Host.Command("quit");
            PlayerLoop.Reset();
            Scenes.RegisterAll();
            Load("4");
            Host.Command("frames 30");
            Assert.Equal(cell, Assert.Single(Units("80")).replace.positionInGrid);
            Assert.Single(Units("3"));
            Assert.Equal("50", Coins());
        }
    }
}
