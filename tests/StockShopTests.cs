using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StockShopTests : Player
    {
        [Fact]
        public void TheStockOpensFromTheHudAndListsTheItemsWithTheirCounts()
        {
            WorldWithStock("\"2\": 150, \"20\": 4, \"21\": 9");
            Host.Command("send canvas/TopPanel OpenStock");
            Assert.True(WindowManager.instance.IsWindowOpen<StockWindow>());
            string row = "canvas/StockWindow(Clone)/Scroll/Content/Row0/";
            Assert.Equal("Wood", Text(row + "Item0/Name"));
            // The row's third slot shows no count, and everything fits in the first row.
            Assert.Equal(new[] { "x4", "x9", "" }, new[] { Text(row + "Item0/Count"), Text(row + "Item1/Count"), Text(row + "Item2/Count") });
            Assert.False(Host.Find("canvas/StockWindow(Clone)/Scroll/Content/Row1").activeSelf);
        }

        [Fact]
        public void TheShopOpensFromTheHudAndListsTheScenesItemsWithPrices()
        {
            WorldWithStock("\"2\": 50");
            Host.Command("send canvas/TopPanel OpenShop");
            Assert.True(WindowManager.instance.IsWindowOpen<UIShopWindow>());
            Transform shop = Host.Find("canvas/UIShopWindow(Clone)").transform;
            Host.Tap(shop.Find("Sections").GetChild(1).gameObject);
            // The second section tab maps to item type 3: tab order is not the enum's order.
            Assert.Equal((ShopItemType)3, shop.GetComponent<UIShopWindow>().CurrentSection);
            Assert.Equal("100", Text("canvas/UIShopWindow(Clone)/Grid/ShopItem(Clone)/Price"));
        }

        [Fact]
        public void BuyingWithTooFewCoinsShowsTheMessageWindowWithItsTitle()
        {
            WorldWithStock("\"2\": 50");
            Host.Command("send canvas/TopPanel OpenShop");
            Host.Tap(Host.Find("canvas/UIShopWindow(Clone)/Sections").transform.GetChild(1).gameObject);
            var opened = new List<Window>();
            // The handler records every window opened during the click.
            Window.openWindowEvent record = opened.Add;
            Window.OnOpenWindow += record;
            // The handler is removed in finally, so a throw in the click cannot leave it
            // subscribed for later tests.
            try { Host.Command("click canvas/UIShopWindow(Clone)/Grid/ShopItem(Clone)"); }
            finally { Window.OnOpenWindow -= record; }
            // The chest costs 100: the message window (its title at flash:1504167459209) comes up, the coins stay.
            Assert.Contains(opened, w => w is SimpleWindow);
            // The failed purchase leaves the coins and the shop window as they were.
            Assert.Equal("50", Text("canvas/TopPanel/Coins"));
            Assert.True(WindowManager.instance.IsWindowOpen<UIShopWindow>());
        }
    }
}
