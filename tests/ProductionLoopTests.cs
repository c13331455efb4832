using Start;
using Xunit;

namespace Game.Tests
{
    public class ProductionLoopTests : Player
    {
        [Fact]
        public void TheBuildingProducesItsRecipeAndATapCollectsIt()
        {
            // Three wood (material 20) are exactly the recipe's cost, so the stock of wood is 0
            // after Create.
            UseSave(NewPlayersSaveWithStock("{\"1\": 0, \"20\": 3}"));
            Load("4");
            Host.Command("frames 30");

            // The sawmill's first recipe: three wood for a stone in 120 s (its second makes the remedy, its third the net).
            Host.Command("click 4_1/60(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<ProductionWindow>());
            Assert.Equal(3, Host.Find("canvas/ProductionWindow(Clone)/Content").transform.childCount);
            Host.Command("send canvas/ProductionWindow(Clone)/Content/ProductItem(Clone) Craft");
            Assert.True(Host.Find("canvas/ProductionWindow(Clone)/Recipe").activeSelf);
            Host.Command("send canvas/ProductionWindow(Clone)/Recipe Create");
            Assert.Equal(0, Stock.instance.GetMaterialCount(20));
            Assert.False(WindowManager.instance.IsWindowOpen<ProductionWindow>());

            var building = Host.Find("4_1/60(Clone)").GetComponent<Building>();
            // At 30 frames a second, 3500 frames are about 116.7 s, short of the 120 s craft; 130
            // more make about 121 s and pass it.
            Host.Command("frames 3500");
            Assert.False(building.needCollect);
            Host.Command("frames 130");
            Assert.True(building.needCollect);
            Host.Command("click 4_1/60(Clone)");
            // Material 21 is the stone the recipe makes.
            Assert.Equal(1, Stock.instance.GetMaterialCount(21));
            Assert.Equal(Unit.UnitState.Empty, building.unitState);
        }
    }
}
