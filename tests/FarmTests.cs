using System.Reflection;
using Start;
using Xunit;

namespace Game.Tests
{
    public class FarmTests : Player
    {
        // A tap as the picking hands it to the unit's Replace (the fields' colliders may lie over the feeder's point).
        static void Tap(string unit)
        {
            Host.Command("send " + unit + " MouseDown");
            Host.Command("send " + unit + " MouseUp");
        }

        [Fact]
        public void TheAnimalIsFedWaitsAndIsGathered()
        {
            WorldWithStock("\"1\": 0, \"40\": 2");
            var errors = CollectErrors();
            var cow = Host.Find("4_1/250(Clone)/Cow").GetComponent<Animal>();
            // A double tap, sent to the cow itself (the hand its first tap shows over it would take a
            // second click), feeds it: one wheat for two milk in 60 s.
            Host.Command("send 4_1/250(Clone)/Cow Clicked");
            Host.Command("send 4_1/250(Clone)/Cow Clicked");
            Assert.Equal(1, Stock.instance.GetMaterialCount(40));
            Assert.Equal(Unit.UnitState.Product, cow.unitState);
            Host.Command("frames 1750");
            Assert.Equal(Unit.UnitState.Product, cow.unitState);
            Host.Command("frames 100");
            Assert.Equal(Unit.UnitState.NeedCollect, cow.unitState);
            Host.Command("send 4_1/250(Clone)/Cow Clicked");
            Host.Command("send 4_1/250(Clone)/Cow Clicked");
            Assert.Equal(2, Stock.instance.GetMaterialCount(252));
            Assert.Equal(1, Stock.instance.GetMaterialCount(40));
            Assert.Equal(2, cow.capacity);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheFeederTakesItsBaitAndTheFishBringsTheCatch()
        {
            WorldWithStock("\"1\": 0, \"20\": 1");
            var errors = CollectErrors();
            var feeder = Host.Find("4_1/253(Clone)").GetComponent<Feeder>();
            // The new player's feeder has a catch on its way: the fish brings it, a tap takes it.
            Host.Command("frames 300");
            Tap("4_1/253(Clone)");
            Assert.Equal(1, Stock.instance.GetMaterialCount(21));
            Tap("4_1/253(Clone)");
            Host.Command("click canvas/FeederWindow(Clone)/Scroll/Grid/FeederItem(Clone)");
            Assert.Equal("Stone", Text("canvas/FeederWindow(Clone)/Recipe/Title"));
            Host.Command("send canvas/FeederWindow(Clone) Click");
            Assert.False(WindowManager.instance.IsWindowOpen<FeederWindow>());
            Assert.Equal(0, Stock.instance.GetMaterialCount(20));
            Assert.Equal(Unit.UnitState.Product, feeder.unitState);
            Host.Command("frames 1750");
            Assert.Equal(Unit.UnitState.Product, feeder.unitState);
            Host.Command("frames 100");
            Assert.Equal(Unit.UnitState.WaitToCollect, feeder.unitState);
            Host.Command("frames 300");
            Tap("4_1/253(Clone)");
            Assert.Equal(2, Stock.instance.GetMaterialCount(21));
            Assert.Equal(2, feeder.capacity);
            Assert.Empty(errors);
        }

        [Fact]
        public void ThePestBlocksTheFeederItsMessagesHelpFindsTheNetAndTheNetTakesThePestAway()
        {
            WorldWithStock("\"1\": 0, \"20\": 5");
            var errors = CollectErrors();
            var feeder = Host.Find("4_1/253(Clone)").GetComponent<Feeder>();
            Host.Command("frames 300");
            Tap("4_1/253(Clone)");
            // The third feeding brings the pest: the tap on its catch shows the pest's message.
            for (int i = 0; i < 3; i++)
            {
                Tap("4_1/253(Clone)");
                Host.Command("click canvas/FeederWindow(Clone)/Scroll/Grid/FeederItem(Clone)");
                Host.Command("send canvas/FeederWindow(Clone) Click");
                Host.Command("frames 2150");
                Tap("4_1/253(Clone)");
            }
            Host.Command("frames 5");
            Assert.Equal("A pest!", Text("canvas/SimpleWindow(Clone)/Title"));
            Assert.Equal(3, Stock.instance.GetMaterialCount(21));
            // Its close looks for the net: the sawmill makes it.
            Host.Command("send canvas/SimpleWindow(Clone) Click");
            Assert.Equal("60", RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().sid);
            Host.Command("click 4_1/60(Clone)");
            Host.Command("send canvas/ProductionWindow(Clone)/Content/ProductItem(Clone)[2] Craft");
            Host.Command("send canvas/ProductionWindow(Clone)/Recipe Create");
            Host.Command("frames 1850");
            Host.Command("click 4_1/60(Clone)");
            Assert.Equal(1, Stock.instance.GetMaterialCount(575));
            // The tap with the net takes the pest away, with the catch it kept.
            Tap("4_1/253(Clone)");
            Assert.Equal(0, Stock.instance.GetMaterialCount(575));
            Assert.Equal(4, Stock.instance.GetMaterialCount(21));
            Assert.Equal(3, feeder.capacity);
            Host.Command("frames 100");
            Tap("4_1/253(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<FeederWindow>());
            Assert.Empty(errors);
        }

        [Fact]
        public void FeedingTheFeederWithoutItsBaitShowsTheMissingMaterialMessage()
        {
            WorldWithStock("\"1\": 0, \"2\": 5");
            Host.Command("frames 300");
            Tap("4_1/253(Clone)");
            Tap("4_1/253(Clone)");
            Host.Command("click canvas/FeederWindow(Clone)/Scroll/Grid/FeederItem(Clone)");
            Host.Command("send canvas/FeederWindow(Clone) Click");
            // The message waits behind the feeder's window, which stays open.
            Assert.True(WindowManager.instance.IsWindowInQueue<NeedResWindow>());
            Host.Command("send canvas/FeederWindow(Clone) CloseWithSound");
            Host.Command("frames 5");
            Assert.Equal("Not enough Wood.", Text("canvas/NeedResWindow(Clone)/Message"));
            Assert.Equal(Unit.UnitState.None, Host.Find("4_1/253(Clone)").GetComponent<Feeder>().unitState);
        }

        [Fact]
        public void TheMegaFieldIsHarvestedPlantedAndGrowsAgain()
        {
            WorldWithStock("\"1\": 0, \"2\": 15");
            var errors = CollectErrors();
            var field = Host.Find("4_1/254(Clone)").GetComponent<MegaField>();
            // The new player's field is grown: a tap harvests its 4 cells of wheat and offers its recipes.
            Host.Command("frames 60");
            Host.Command("click 4_1/254(Clone)");
            Assert.Equal(4, Stock.instance.GetMaterialCount(40));
            Assert.True(WindowManager.instance.IsWindowOpen<MegaFieldWindow>());
            // Its one recipe: wheat for 10 coins in 60 s.
            Host.Command("click canvas/MegaFieldWindow(Clone)/Grid/MegaFieldItem(Clone)");
            Assert.Equal(5, Stock.instance.GetMaterialCount(2));
            Assert.True(field.cantClick);
            Host.Command("frames 1700");
            Assert.False(field.needCollect);
            Host.Command("frames 150");
            Assert.True(field.needCollect);
            Host.Command("click 4_1/254(Clone)");
            Assert.Equal(8, Stock.instance.GetMaterialCount(40));
            Assert.False(field.needCollect);
            Assert.Empty(errors);
        }

        // A planted field that is destroyed no longer listens to the clock's ticks and syncs.
        [Fact]
        public void ADestroyedPlantedFieldStopsCounting()
        {
            WorldWithStock("\"1\": 0, \"2\": 15");
            var field = Host.Find("4_1/254(Clone)").GetComponent<MegaField>();
            Host.Command("frames 60");
            Host.Command("click 4_1/254(Clone)");
            Host.Command("click canvas/MegaFieldWindow(Clone)/Grid/MegaFieldItem(Clone)");
            UnityEngine.Object.Destroy(field.gameObject);
            Host.Command("frames 1");
            foreach (var e in new[] { typeof(Timer).GetField("OnTick", BindingFlags.NonPublic | BindingFlags.Static), typeof(UnixTime).GetField("OnServerTimeSync", BindingFlags.NonPublic | BindingFlags.Static) })
                Assert.DoesNotContain(((System.Delegate)e.GetValue(null)).GetInvocationList(), handler => handler.Target == field);
        }
    }
}
