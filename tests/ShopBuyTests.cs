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
        public void ABoughtFieldIsSavedWhereItIsPutDown()
        {
            WorldWithStock("\"2\": 50");
            // The shop's first section: the field (10 coins). A tap puts it down and pays; a second comes up beside it.
            Host.Command("send canvas/TopPanel OpenShop");
            Host.Command("click canvas/UIShopWindow(Clone)/Grid/ShopItem(Clone)");
            Unit field = Units("200").Single(u => u.replace.GetIsUp());
            Host.Command("click 4_1/60(Clone)");
            Assert.Equal("40", Coins());
            Vector2 cell = field.replace.positionInGrid;

            QuitAndStartAgain();
            // Where it was put, beside the world's own units (its id is not reused), paid once.
            Assert.Contains(Units("200"), u => u.replace.positionInGrid == cell);
            Assert.Single(Units("3"));
            Assert.Equal("40", Coins());
        }

        // The shop's energy section, its item N: [1] the energy tree (sid 82, 30 coins), [2] sid 83 (3 gems). It comes up at the cell under the screen's centre, (0, 0).
        static void BuyEnergy(int item)
        {
            Host.Command("send canvas/TopPanel OpenShop");
            Host.Command("click canvas/UIShopWindow(Clone)/Sections/ShopSection(Clone)[0]");
            Host.Command("click canvas/UIShopWindow(Clone)/Grid/ShopItem(Clone)[" + item + "]");
        }

        [Fact]
        public void TwoBoughtEnergyTreesAreDraggedToTwoCellsEachPaidOnceAndAPlacedOneIsMovedByAHeldPress()
        {
            UseSave(NewPlayersSaveWithStock("{\"2\": 60}"));
            Load("4");
            Host.Command("frames 30");
            BuyEnergy(1);
            Host.Command("click 4_1/82(Clone)");
            // The second comes up on the first's cell: dragged to cell (0, 3) (the screen point of cell (x, z) is 640 + 15.9 (x - z), 360 - 8.72 (x + z)).
            BuyEnergy(1);
            Host.Command("drag 640 360 592 334 1 10");
            Assert.Equal("0", Coins());

            // The first, held 30 frames (0.8 s picks it up), goes to cell (1, 2); it is saved there.
            Host.Command("drag 640 360 624 334 30 10");
            QuitAndStartAgain();
            Assert.Equal(new[] { new Vector2(0, 3), new Vector2(1, 2) }, Units("82").Select(u => u.replace.positionInGrid).OrderBy(p => p.x));
            Assert.Equal("0", Coins());
        }

        [Fact]
        public void ABoughtUnitPutDownWithATapOnAnotherUnitLeavesThatUnitUnpressed()
        {
            Load("4");
            Host.Command("frames 30");
            BuyEnergy(2);
            Host.Command("click 4_1/60(Clone)");
            Host.Command("frames 30");
            Assert.Equal("7", Text("canvas/TopPanel/Gems"));
            Assert.DoesNotContain(Host.Find("4_1").GetComponentsInChildren<Replace>(), r => r.GetIsUp());
        }
    }
}
