using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FieldTests : Player
    {
        /// <summary>
        /// The new player's world with the given gems, and wheat (4 coins and 1 energy, 60 s) sown on
        /// the field (unit 20) from its window.
        /// </summary>
        static Unit Sown(int gems)
        {
            UseSave(NewPlayersSave.Replace("\"3\": 10", "\"3\": " + gems));
            // The loader scene's clock (UnixTime and its Timer) is there before the game scene, as in the program.
            Assert.NotNull(UnixTime.instance);
            LoadNewPlayersWorld();
            Host.Command("click 4_1/200(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<ProductFieldWindow>());
            Host.Command("send canvas/ProductFieldWindow(Clone)/Content/PlantItem(Clone) AddSurrogate");
            Unit field = UnitPool.Instance.GetUnit(20);
            Assert.Equal(Unit.UnitState.Product, field.unitState);
            Assert.Equal(296, Stock.instance.GetMaterialCount(2));
            Assert.Equal(9, Stock.instance.GetMaterialCount(7));
            return field;
        }

        /// <summary>A tap on the growing field, its speed-up window's button, and the hand it gives, pressed.</summary>
        static void Fertilize()
        {
            Host.Command("click 4_1/200(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<SpeedWindow>());
            Host.Command("send canvas/SpeedWindow(Clone) Click");
            Host.Command("click Hand");
        }

        [Fact]
        public void SownWheatGrowsOnTheClockAndATapHarvestsItIntoTheStock()
        {
            var errors = CollectErrors();
            Unit field = Sown(10);
            Host.Command("frames 1780");
            Assert.Equal(Unit.UnitState.Product, field.unitState);
            Host.Command("frames 60");
            Assert.Equal(Unit.UnitState.NeedCollect, field.unitState);

            // A tap gives the field's hand; pressed, it harvests: two wood.
            Host.Command("click 4_1/200(Clone)");
            Host.Command("click Hand");
            Assert.Equal(2, Stock.instance.GetMaterialCount(20));
            Assert.Equal(Unit.UnitState.None, field.unitState);
            Assert.Empty(errors);
        }

        [Fact]
        public void SpeedingUpBuysTheFertilizerWithGemsAndTheFieldIsGrownAtOnce()
        {
            var errors = CollectErrors();
            Unit field = Sown(10);

            // Without fertilizer (sid 384) its purchase window opens; a pack costs 2 gems, confirmed.
            Fertilize();
            Assert.True(WindowManager.instance.IsWindowOpen<PurchaseWindow>());
            Host.Command("send canvas/PurchaseWindow(Clone)/Window/Scroll/Grid/PurchaseItem(Clone) BuyItem");
            Assert.True(WindowManager.instance.IsWindowOpen<ConfirmWindow>());
            Host.Command("send canvas/ConfirmWindow(Clone) Click");
            Assert.Equal(8, Stock.instance.GetMaterialCount(3));
            Assert.Equal(1, Stock.instance.GetMaterialCount(384));
            Host.Command("send canvas/PurchaseWindow(Clone) CloseWithSound");

            Fertilize();
            Assert.Equal(0, Stock.instance.GetMaterialCount(384));
            Assert.Equal(Unit.UnitState.NeedCollect, field.unitState);
            Assert.Empty(errors);
        }

        [Fact]
        public void WithTooFewGemsTheFertilizerIsRefusedWithTheGamesMessage()
        {
            Unit field = Sown(1);
            Fertilize();
            Host.Command("send canvas/PurchaseWindow(Clone)/Window/Scroll/Grid/PurchaseItem(Clone) BuyItem");
            Assert.False(WindowManager.instance.IsWindowOpen<ConfirmWindow>());
            Assert.True(WindowManager.instance.IsWindowOpen<SimpleWindow>());
            Assert.Equal("Not enough gems", Text("canvas/SimpleWindow(Clone)/Message"));
            Assert.Equal(1, Stock.instance.GetMaterialCount(3));
            Assert.Equal(Unit.UnitState.Product, field.unitState);
        }
    }
}
