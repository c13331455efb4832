using Assets.scripts.City;
using Start;
using Xunit;

namespace Game.Tests
{
    public class CastleTests : Player
    {
        static void WorldWithStock(string stock)
        {
            UseSave(NewPlayersSave.Replace("\"stock\": {\"1\": 0}", "\"stock\": {" + stock + "}"));
            Load("4");
            Host.Command("frames 30");
        }

        [Fact]
        public void TheHutTrainsItsWorkerAndTheTravellerComesBackWithItsTreasure()
        {
            WorldWithStock("\"2\": 30");
            var errors = CollectErrors();
            UnityEngine.Application.logMessageReceived += (m, st, t) => { if (t == UnityEngine.LogType.Exception) System.Console.WriteLine("STACK " + m + "\n" + st); };

            // The hut's free octopus (sid 8) is trained as a cook for itself and ten coins.
            Host.Command("click 4_1/400(Clone)");
            Assert.Equal("Cook", Host.Find("canvas/WigwamInfoWindow(Clone)/Window/Job").GetComponent<TMPro.TextMeshProUGUI>().text);
            Host.Command("send canvas/WigwamInfoWindow(Clone) ProductPress");
            Host.Command("frames 5");
            Assert.Equal(20, Stock.instance.GetMaterialCount(2));
            Assert.Equal(0, Stock.instance.GetMaterialCount(8));
            Assert.Equal(1, Stock.instance.GetMaterialCount(584));
            Assert.Equal("584", Host.Find("4_1/400(Clone)").GetComponent<Wigwam>().GetChildTechnoSid());

            // The traveller's hut: its reward list, then a trip for twenty coins.
            Host.Command("click 4_1/401(Clone)");
            Host.Command("send canvas/WigwamTravelerWindow(Clone) RewardsListOpen");
            Assert.Equal(2, Host.Find("canvas/WindowWigwamRewardListUI(Clone)/Window/Grid").transform.childCount);
            WindowManager.instance.GetWindow<WindowWigwamRewardListUI>().CloseWindow();
            Host.Command("send canvas/WigwamTravelerWindow(Clone) Product");
            var hut = Host.Find("4_1/401(Clone)").GetComponent<WigwamTraveler>();
            Assert.Equal(0, Stock.instance.GetMaterialCount(2));
            Assert.True(hut.IsBusy());
            Assert.False(Host.Find("4_1/402(Clone)").activeSelf);

            // Busy, a tap tells so; after its 600 s it is back with two stones and a pearl.
            Host.Command("click 4_1/401(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<SimpleWindow>());
            Host.Command("frames 18100");
            Assert.False(hut.IsBusy());
            Assert.True(Host.Find("4_1/402(Clone)").activeSelf);
            Assert.Equal(2, Stock.instance.GetMaterialCount(21));
            Assert.Equal(1, Stock.instance.GetMaterialCount(91));
            Assert.Empty(errors);
        }
    }
}
