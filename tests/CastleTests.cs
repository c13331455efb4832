using System;
using System.Reflection;
using Assets.scripts.City;
using Start;
using Xunit;

namespace Game.Tests
{
    // With the server stand-in, for the tower's connection check and its boost and grow requests.
    public class CastleTests : PlayerWithServer
    {
        [Fact]
        public void TheHutTrainsItsWorkerAndTheTravellerComesBackWithItsTreasure()
        {
            // Thirty of sid 2: the training below takes ten of them (30 → 20) and the trip takes
            // the other twenty (20 → 0).
            WorldWithStock("\"2\": 30");
            // Errors are collected from here, after the load, so anything logged while the scene
            // starts is not asserted on.
            var errors = CollectErrors();

            // The hut's free octopus (sid 8) is trained as a cook for itself and ten coins.
            Host.Command("click 4_1/400(Clone)");
            Assert.Equal("Cook", Text("canvas/WigwamInfoWindow(Clone)/Window/Job"));
            Host.Command("send canvas/WigwamInfoWindow(Clone) ProductPress");
            Host.Command("frames 5");
            // Training swaps the free worker for the trained one: sid 8 goes to 0 and sid 584 to
            // 1, and the hut's child becomes 584.
            Assert.Equal(20, Stock.instance.GetMaterialCount(2));
            Assert.Equal(0, Stock.instance.GetMaterialCount(8));
            Assert.Equal(1, Stock.instance.GetMaterialCount(584));
            Assert.Equal("584", Host.Find("4_1/400(Clone)").GetComponent<Wigwam>().GetChildTechnoSid());

            // The traveller's hut: its reward list, then a trip for twenty coins.
            Host.Command("click 4_1/401(Clone)");
            Host.Command("send canvas/WigwamTravelerWindow(Clone) RewardsListOpen");
            Assert.Equal(4, Host.Find("canvas/WindowWigwamRewardListUI(Clone)/Window/Grid").transform.childCount);
            // The reward list is closed before ProductPress is sent to the traveller's window.
            WindowManager.instance.GetWindow<WindowWigwamRewardListUI>().CloseWindow();
            Host.Command("send canvas/WigwamTravelerWindow(Clone) ProductPress");
            Assert.Equal(0, Stock.instance.GetMaterialCount(2));

            // The trip is kept across two starts.
            QuitAndStartAgain();
            QuitAndStartAgain();
            // Looked up after the second start, so the reference is to the unit in the scene now
            // loaded.
            var hut = Host.Find("4_1/401(Clone)").GetComponent<WigwamTraveler>();
            Assert.True(hut.IsBusy());
            // Sid 402 stays inactive while the trip runs and shows again once the traveller is
            // back (asserted below).
            Assert.False(Host.Find("4_1/402(Clone)").activeSelf);

            // Busy, a tap tells so; after its 600 s it is back with two stones, a pearl, an amulet piece and a starfish.
            Host.Command("click 4_1/401(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<SimpleWindow>());
            // Timed waits here run slightly above 30 frames per second of the stated times: 60 s →
            // 1850, 120 s → 3800, 600 s → 18100.
            Host.Command("frames 18100");
            Assert.False(hut.IsBusy());
            Assert.True(Host.Find("4_1/402(Clone)").activeSelf);
            // Three of the reward counts are checked; the totem count below checks another.
            Assert.Equal(2, Stock.instance.GetMaterialCount(21));
            Assert.Equal(1, Stock.instance.GetMaterialCount(91));
            Assert.Equal(1, Stock.instance.GetMaterialCount(503));
            Host.Command("send canvas/SimpleWindow(Clone) Click");
            // The totem window is opened from the achievement window, which is then closed, so the
            // totem window is left to read.
            Host.Command("send canvas/TopPanel OpenAchivementWindow");
            Host.Command("send canvas/AchivementWindow(Clone) OpenTotemWindow");
            Host.Command("send canvas/AchivementWindow(Clone) CloseWithSound");
            Assert.Equal("1/12", NText("canvas/TotemWindow(Clone)/Count"));
            Assert.Empty(errors);
        }
    
        /// <summary>
        /// Reads an NGUI UILabel, unlike the inherited Text, which reads a TextMeshProUGUI.
        /// </summary>
        static string NText(string path) { return Host.Find(path).GetComponent<UILabel>().text; }

        [Fact]
        public void TheTowerBuysItsMissingKicksForGemsAndBuildsTheNextFloorEachKeptAcrossAStart()
        {
            // Six gems: buying the five missing kicks leaves one, which is what the wait after
            // BuyKicks looks for.
            WorldWithStock("\"3\": 6");

            // The first floor needs five kicks; the new player has none: five gems buy them.
            Host.Command("click 4_1/404(Clone)");
            RunFramesUntil(() => WindowManager.instance.IsWindowOpen<FloorsWindow>());
            Assert.Equal("1/3", NText("canvas/FloorsWindow(Clone)/Floor"));
            Assert.Equal("0/5", NText("canvas/FloorsWindow(Clone)/Kicks"));
            Assert.Equal("5", NText("canvas/FloorsWindow(Clone)/Price"));
            // The build button stays hidden until the kicks reach the floor's need (0/5 here, 5/5
            // after the purchase).
            Assert.False(Host.Find("canvas/FloorsWindow(Clone)/BuildButton").activeSelf);
            Host.Command("send canvas/FloorsWindow(Clone) BuyKicks");
            RunFramesUntil(() => Stock.instance.GetMaterialCount(3) == 1);
            QuitAndStartAgain();
            // Collected only after the restart, so errors logged in the first start are not
            // asserted on.
            var errors = CollectErrors();
            Host.Command("click 4_1/404(Clone)");
            RunFramesUntil(() => WindowManager.instance.IsWindowOpen<FloorsWindow>());
            Assert.Equal("5/5", NText("canvas/FloorsWindow(Clone)/Kicks"));
            Assert.True(Host.Find("canvas/FloorsWindow(Clone)/BuildButton").activeSelf);

            // With its kicks the floor is built: the tower is a floor higher.
            Host.Command("send canvas/FloorsWindow(Clone) Build");
            // Building also goes through the server, so the test waits for unitLevel to reach 2.
            RunFramesUntil(() => Host.Find("4_1/404(Clone)").GetComponent<Floors>().unitLevel == 2);
            Host.Command("frames 30");
            QuitAndStartAgain();
            Host.Command("click 4_1/404(Clone)");
            RunFramesUntil(() => WindowManager.instance.IsWindowOpen<FloorsWindow>());
            Assert.Equal("2/3", NText("canvas/FloorsWindow(Clone)/Floor"));
            // Still one gem after the restart: building the floor spends kicks, not gems.
            Assert.Equal(1, Stock.instance.GetMaterialCount(3));
            Assert.Empty(errors);
        }
    
        [Fact]
        public void TooFewGemsForTheMissingKicksShowTheRefusal()
        {
            // Four gems, one short of the five the missing kicks cost.
            WorldWithStock("\"3\": 4");
            Host.Command("click 4_1/404(Clone)");
            RunFramesUntil(() => WindowManager.instance.IsWindowOpen<FloorsWindow>());
            Host.Command("send canvas/FloorsWindow(Clone) BuyKicks");
            Host.Command("frames 5");
            Assert.True(WindowManager.instance.IsWindowOpen<SimpleWindow>());
            Assert.Equal("Not enough gems", Text("canvas/SimpleWindow(Clone)/Message"));
            // The refusal spends nothing: the gems stay at 4 and no kick is added (capacity 0).
            Assert.Equal(4, Stock.instance.GetMaterialCount(3));
            Assert.Equal(0, Host.Find("4_1/404(Clone)").GetComponent<Floors>().capacity);
        }

        [Fact]
        public void AWatchtowerFromTheStockIsPutDownLeavesTheStockAndIsBuilt()
        {
            // One watchtower (sid 406) and two of sid 20, the two its first stage needs.
            WorldWithStock("\"406\": 1, \"20\": 2");
            var errors = CollectErrors();
            Host.Command("send canvas/TopPanel OpenStock");
            Host.Command("send canvas/StockWindow(Clone)/Scroll/Content/Row0/Item0 Click");
            Assert.Equal("Watchtower", Text("canvas/StockBuildWindow(Clone)/Window/Name"));
            Host.Command("send canvas/StockBuildWindow(Clone) Confirm");
            Host.Command("frames 5");
            Replace tower = Host.Find("4_1/406(Clone)").GetComponent<Replace>();
            Assert.True(tower.GetIsUp());
            // Confirming only raises the tower onto the map; it is still counted in the stock
            // until the tap below puts it down.
            Assert.Equal(1, Stock.instance.GetMaterialCount(406));

            Host.Command("click 4_1/406(Clone)");
            Assert.False(tower.GetIsUp());
            // Putting it down takes it out of the stock.
            Assert.Equal(0, Stock.instance.GetMaterialCount(406));

            // Not built yet, a tap on it shows its first stage's materials; building it takes them, and
            // while it builds a tap shows the time left.
            Host.Command("frames 5");
            Host.Command("click 4_1/406(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<ConstructWindow>());
            // "2/2": both units of sid 20 the stage needs are in the stock; Click then spends
            // them.
            Assert.Equal("2/2", Text("canvas/ConstructWindow(Clone)/Grid/Material(Clone)/Count"));
            Host.Command("send canvas/ConstructWindow(Clone) Click");
            Assert.Equal(0, Stock.instance.GetMaterialCount(20));
            Host.Command("click 4_1/406(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<SpeedWindow>());
            Assert.Empty(errors);
        }
    
        [Fact]
        public void AWatchtowersStageIsCompletedByATapAfterItsTime()
        {
            // A watchtower put down but not built (its stage 0), and the stage's 2 wood in the stock.
            string world = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "Worlds", "4.json"));
            // The world is rewritten before WorldWithStock loads it. A stage-0 watchtower (unit
            // 66) is inserted as a new key just before unit 34.
            SaveManagerNamespace.PrefsManager.SetObjLoadFromSave(SaveManagerNamespace.PrefsTypes.SceneName, "4", world.Replace("\"34\": {",
                "\"66\": {\"id\": 66, \"sid\": \"406\", \"x\": 6, \"z\": 3, \"level\": 0, \"capacity\": 0, \"crafted\": 0, \"craftformula\": 0, \"formulaId\": [\"0\"], \"island\": \"4_1\"},\n  \"34\": {"));
            WorldWithStock("\"20\": 2");
            var errors = CollectErrors();
            var tower = Host.Find("4_1/406(Clone)").GetComponent<Floors>();
            Host.Command("click 4_1/406(Clone)");
            Host.Command("send canvas/ConstructWindow(Clone) Click");
            // Sixty seconds of stage time, plus slack.
            Host.Command("frames 1850");
            Assert.True(tower.needCollect);

            // After its 60 s a tap completes the stage: a level higher, the sign gone, its floors window on the next tap.
            Host.Command("click 4_1/406(Clone)");
            Host.Command("frames 30");
            Assert.Equal(1, tower.unitLevel);
            // Completing the stage removes the ConstructConfirm child.
            Assert.Null(tower.GetComponentInChildren<ConstructConfirm>());
            // The built stage is kept across a start.
            QuitAndStartAgain();
            Host.Command("click 4_1/406(Clone)");
            RunFramesUntil(() => WindowManager.instance.IsWindowOpen<FloorsWindow>());
            // "1/2": the first built stage, out of two floors.
            Assert.Equal("1/2", NText("canvas/FloorsWindow(Clone)/Floor"));
            Assert.Empty(errors);
        }

        [Fact]
        public void TheCastlesReadyTributeIsCollectedAndATapThenShowsItsKicks()
        {
            // A stock of only sid 1 at zero, so the tribute's counts below come from the
            // collection alone.
            WorldWithStock("\"1\": 0");
            var errors = CollectErrors();
            var castle = Host.Find("4_1/403(Clone)").GetComponent<Castle>();
            // The tribute is ready some frames after the load; the test waits for needCollect
            // rather than a set frame count.
            RunFramesUntil(() => castle.needCollect);

            // Its tribute (the view's treasure): thirty coins and a watchtower; the next is due in 120 s.
            Host.Command("click 4_1/403(Clone)");
            Assert.False(castle.needCollect);
            Assert.Equal(30, Stock.instance.GetMaterialCount(2));
            Assert.Equal(1, Stock.instance.GetMaterialCount(406));

            Host.Command("frames 5");
            Host.Command("click 4_1/403(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<CastleWindow>());
            Assert.Equal("0/3", NText("canvas/CastleWindow(Clone)/Kicks"));
            Assert.Equal("Keep", NText("canvas/CastleWindow(Clone)/Grid/View(Clone)/Title"));
            // Right after collecting, the window's collect button has its collider off, and the
            // next tribute follows 3800 frames later.
            Assert.False(Host.Find("canvas/CastleWindow(Clone)/CollectButton").GetComponent<UnityEngine.Collider>().enabled);
            Host.Command("frames 3800");
            Assert.True(castle.needCollect);
            Assert.Empty(errors);
        }
    
        [Fact]
        public void ACastleStillBuildingOrFullAnswersWithItsHoldWindow()
        {
            // The world's castle with three kicks (its first view's need), and a second castle not yet built.
            string world = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "Worlds", "4.json"));
            // The replaced text ends at the first castle's capacity. This text gives that castle
            // capacity 3 and its own formulaId. It then opens unit 65, a level-0 castle at (10,
            // 6), and the rest of the original line becomes unit 65's fields.
            string full = "\"sid\": \"403\", \"x\": 4, \"z\": 9, \"level\": 1, \"capacity\": 3, \"crafted\": 0, \"craftformula\": 0, \"formulaId\": [\"000000\"], \"island\": \"4_1\"},\n"
                + "  \"65\": {\"id\": 65, \"sid\": \"403\", \"x\": 10, \"z\": 6, \"level\": 0, \"capacity\": 0, ";
            SaveManagerNamespace.PrefsManager.SetObjLoadFromSave(SaveManagerNamespace.PrefsTypes.SceneName, "4",
                world.Replace("\"sid\": \"403\", \"x\": 4, \"z\": 9, \"level\": 1, \"capacity\": 0, ", full));
            WorldWithStock("\"1\": 0");

            // After its tribute, a tap on the full castle says it is full.
            var castle = Host.Find("4_1/403(Clone)").GetComponent<Castle>();
            // The tribute is collected first; the next tap then answers with the hold window
            // because the castle is full.
            RunFramesUntil(() => castle.needCollect);
            Host.Command("click 4_1/403(Clone)");
            Host.Command("frames 5");
            Host.Command("click 4_1/403(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<HoldWindow>());
            Assert.Equal("The castle is full.", NText("canvas/HoldWindow(Clone)/Message"));
            WindowManager.instance.GetWindow<HoldWindow>().CloseWindow();

            // The [1] index picks the second object at that path, the unbuilt castle added as unit
            // 65.
            Host.Command("click 4_1/403(Clone)[1]");
            Assert.True(WindowManager.instance.IsWindowOpen<HoldWindow>());
            Assert.Equal("It is still being built.", NText("canvas/HoldWindow(Clone)/Message"));
        }
    }
}
