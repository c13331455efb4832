using Start;
using Xunit;

namespace Game.Tests
{
    public class StockSellTests : Player
    {
        [Fact]
        public void StartingTheSawmillsRecipeWithoutWoodOpensTheMissingMaterialsWindow()
        {
            // One wood is fewer than the recipe needs, so Create must fail and leave that one in
            // the stock.
            WorldWithStock("\"1\": 0, \"20\": 1");
            Host.Command("click 4_1/60(Clone)");
            Host.Command("send canvas/ProductionWindow(Clone)/Content/ProductItem(Clone) Craft");
            Host.Command("send canvas/ProductionWindow(Clone)/Recipe Create");
            Host.Command("frames 5");
            Assert.True(WindowManager.instance.IsWindowOpen<NeedResWindow>());
            Assert.Equal("Not enough Wood.", Text("canvas/NeedResWindow(Clone)/Message"));
            Assert.Equal(1, Stock.instance.GetMaterialCount(20));
        }

        [Fact]
        public void SellingTwoWoodFromTheStockTakesThemAndAddsTheirPriceInCoinsOnce()
        {
            WorldWithStock("\"2\": 150, \"20\": 4");
            Host.Command("send canvas/TopPanel OpenStock");
            Host.Command("send canvas/StockWindow(Clone)/Scroll/Content/Row0/Item0 Click");
            Assert.True(WindowManager.instance.IsWindowOpen<StockSellWindow>());
            // A press and a release of plus raise the amount to two; their price shows as 10.
            Host.Command("send canvas/StockSellWindow(Clone) PlusClickDown");
            Host.Command("send canvas/StockSellWindow(Clone) PlusClickUp");
            Assert.Equal("10", Text("canvas/StockSellWindow(Clone)/Window/Price"));
            Host.Command("send canvas/StockSellWindow(Clone) SellFromStock");
            // 4 wood less 2 leaves 2, and 150 coins plus 10 makes 160.
            Assert.Equal(2, Stock.instance.GetMaterialCount(20));
            Assert.Equal(160, Stock.instance.GetMaterialCount(2));
            // Frames pass so the HUD counter catches up with the stock.
            Host.Command("frames 30");
            Assert.Equal("160", Text("canvas/TopPanel/Coins"));
            Assert.True(WindowManager.instance.IsWindowOpen<StockWindow>());

            // The sell window is closed (inactive): a message to it reaches nothing.
            Host.Command("send canvas/StockSellWindow(Clone) SellFromStock");
            Assert.Equal(160, Stock.instance.GetMaterialCount(2));
        }
    }
}
