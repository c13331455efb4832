using System;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The special units of the new player's world: goldens, the lantern, the mission house, the oracle, the pharmacy.</summary>
    public class SpecialUnitsTests : PlayerWithServer
    {

        // The world with the given stock, on the server's clock as the loader leaves it.
        void StartWithStock(string stock)
        {
            // The stock text is spliced after the first entry, so it must be empty or start with a
            // comma: ", \"20\": 2" gives {"1": 0, "20": 2}.
            UseSave(NewPlayersSaveWithStock("{\"1\": 0" + stock + "}"));
            UnixTime.instance.CheckServerTimeWebRequest();
            // Waits until the server's time has arrived, so the world loads on that clock and not
            // an unset one.
            RunFramesUntil(() => UnixTime.instance.GetNowTime() > 1000000);
            LoadNewPlayersWorld();
            Host.Command("frames 30");
        }

        /// <summary>
        /// Shorthand for a material's count in the stock.
        /// </summary>
        static int Count(int sid) { return Stock.instance.GetMaterialCount(sid); }

        [Fact]
        public void TheBoughtChestOffersTheSpeedUpBeforeItsTimeAndThenPaysItsTreasure()
        {
            StartWithStock(", \"2\": 100, \"3\": 1");
            Host.Command("send canvas/TopPanel OpenShop");
            Host.Tap(Host.Find("canvas/UIShopWindow(Clone)/Sections").transform.GetChild(1).gameObject);
            Host.Command("click canvas/UIShopWindow(Clone)/Grid/ShopItem(Clone)");
            Host.Command("click 4_1/80(Clone)");
            var chest = Host.Find("4_1/80(Clone)").GetComponent<Golden>();
            Assert.Equal(Unit.UnitState.Product, chest.unitState);

            Host.Command("click 4_1/80(Clone)");
            Host.Command("frames 5");
            Assert.True(WindowManager.instance.IsWindowOpen<SpeedWindow>());
            Host.Command("send canvas/SpeedWindow(Clone) Click");
            Host.Command("send canvas/ConfirmWindow(Clone) Click");
            // The speed-up spent the single unit of sid 3.
            Assert.Equal(0, Count(3));
            Assert.Equal(Unit.UnitState.NeedCollect, chest.unitState);

            Host.Command("click 4_1/80(Clone)");
            // The 100 coins paid for the chest, so all 50 here come from its treasure.
            Assert.Equal(50, Count(2));
            Assert.Equal(3, Count(20));
            // Once paid, the chest starts producing again.
            Assert.Equal(Unit.UnitState.Product, chest.unitState);
        }

        [Fact]
        public void TheSnailPaysItsTreasureThenATapShowsTheTimeLeft()
        {
            StartWithStock("");
            Host.Command("click 4_1/350(Clone)");
            // The stock started without coins or sid 20, so these are the treasure alone.
            Assert.Equal(50, Count(2));
            Assert.Equal(3, Count(20));
            var snail = Host.Find("4_1/350(Clone)").GetComponent<WalkenGolden>();
            Assert.Equal(Unit.UnitState.Product, snail.unitState);

            Host.Command("click 4_1/350(Clone)");
            Host.Command("frames 5");
            Assert.True(WindowManager.instance.IsWindowOpen<SnailInfoWindow>());
            Assert.Equal("Snail", Text("canvas/SnailInfoWindow(Clone)/Window/Title"));
            // Long enough for the snail's time to run out; its info window is gone by then.
            Host.Command("frames 18000");
            Assert.False(WindowManager.instance.IsWindowOpen<SnailInfoWindow>());
            Assert.Equal(Unit.UnitState.NeedCollect, snail.unitState);
        }

        [Fact]
        public void TheLanternMovesAndATapLightsItForItsTreasureThenTheIslandHearsTapsAgain()
        {
            StartWithStock(", \"7\": 2");
            Transform lantern = Host.Find("LanternSpawner/Lantern(Clone)").transform;
            Vector3 start = lantern.position;
            Host.Command("frames 200");
            Assert.NotEqual(start, lantern.position);

            Host.Command("click LanternSpawner/Lantern(Clone)/351");
            // Lighting costs one of sid 7 (2 to 1) and pays 10 coins.
            Assert.Equal(1, Count(7));
            Assert.Equal(10, Count(2));
            Assert.NotNull(lantern.GetComponentInChildren<FallingProduct>());

            // Taps are blocked for half a second only: then the castle pays its ready tribute (30 coins).
            Host.Command("frames 30");
            Host.Command("click 4_1/403(Clone)");
            // 10 from the lantern plus the tribute's 30.
            Assert.Equal(40, Count(2));
        }

        [Fact]
        public void AnUnlitLanternWithoutEnergyOpensTheShortageWindow()
        {
            StartWithStock("");
            Host.Command("click LanternSpawner/Lantern(Clone)/351");
            Host.Command("frames 5");
            Assert.True(WindowManager.instance.IsWindowOpen<SimpleWindow>());
            // Without energy the lantern pays nothing.
            Assert.Equal(0, Count(2));
        }

        [Fact]
        public void TheTeamGoesOnTheMissionAndComesBackWithItsReward()
        {
            StartWithStock(", \"20\": 2");
            var house = Host.Find("4_1/352(Clone)").GetComponent<Instance>();
            // Hero 353 is free before the mission and away during it.
            Assert.True(UserController.instance.freeHero.ContainsKey(353));

            Host.Command("click 4_1/352(Clone)");
            Host.Command("send canvas/InstanceWindow(Clone)/Heroes/353 OnClick");
            Host.Command("send canvas/InstanceWindow(Clone) Click");
            Assert.False(WindowManager.instance.IsWindowOpen<InstanceWindow>());
            // Sending the team used both units of sid 20.
            Assert.Equal(0, Count(20));
            Assert.Equal(Unit.UnitState.Product, house.unitState);
            Assert.False(UserController.instance.freeHero.ContainsKey(353));

            Host.Command("frames 1850");
            Assert.Equal(Unit.UnitState.NeedCollect, house.unitState);
            Host.Command("click 4_1/352(Clone)/InstanceSample(Clone)");
            Assert.Equal(3, Count(21));
            // The reward is 3 of sid 21 and one of sid 20.
            Assert.Equal(1, Count(20));
            Assert.True(UserController.instance.freeHero.ContainsKey(353));
            Assert.Equal(Unit.UnitState.Empty, house.unitState);
        }

        [Fact]
        public void TheDiverStaysOpenAfterASaveAndItsTeamsChestOpensBeforeItsTime()
        {
            StartWithStock(", \"20\": 2");
            // The game saved as the player left, and a new start from that save.
            SaveManager.instance.SaveUserData();
            LoadNewPlayersWorld();
            // Errors are collected only after the restart from the save.
            var errors = CollectErrors();
            Host.Command("click 4_1/352(Clone)");
            Host.Command("send canvas/InstanceWindow(Clone)/Heroes/353 OnClick");
            Host.Command("send canvas/InstanceWindow(Clone) Click");
            // Tapped before its time, the chest opens the mission window instead of paying.
            Host.Command("click 4_1/352(Clone)/InstanceSample(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<InstanceWindow>());
            // It lists the team that is away: the diver.
            Assert.Equal(1, Host.Find("canvas/InstanceWindow(Clone)").GetComponent<InstanceWindow>().decorHeroesGrid.transform.childCount);
            // On failure the message lists every collected error.
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        [Fact]
        public void TheMissionUnderWayComesBackAfterAStartAndItsChestPaysWhenItsTimeIsUp()
        {
            StartWithStock(", \"20\": 2");
            Host.Command("click 4_1/352(Clone)");
            Host.Command("send canvas/InstanceWindow(Clone)/Heroes/353 OnClick");
            Host.Command("send canvas/InstanceWindow(Clone) Click");
            // The mission must survive quitting and loading again.
            QuitAndStartAgain();

            // The team is still away, and after the mission's minute a tap on the house's chest pays and frees it.
            Assert.Equal(new[] { 353 }, UserController.instance.getSidsFromInstance(352));
            Host.Command("frames 1850");
            Host.Command("click 4_1/352(Clone)/InstanceSample(Clone)");
            Assert.Equal(3, Count(21));
            Assert.Empty(UserController.instance.getSidsFromInstance(352));
        }

        [Fact]
        public void TheOracleGivesOnePredictionFreeAndThenAsksForAGem()
        {
            StartWithStock("");
            Host.Command("click 4_1/679(Clone)");
            Host.Command("frames 5");
            Assert.True(Host.Find("canvas/OracleWindowUI(Clone)/Free").activeSelf);
            Host.Command("send canvas/OracleWindowUI(Clone) GiveTreasure");
            int paid = Count(2) + Count(20);
            // The stock started at zero of both, so the prediction paid either 30 coins or 2 of
            // sid 20.
            Assert.True(paid == 30 || paid == 2);
            Assert.True(Host.Find("canvas/OracleWindowUI(Clone)/Charge").activeSelf);
            // The next free prediction waits until this time.
            Assert.True(Host.Find("4_1/679(Clone)").GetComponent<Oracle>().crafted > UnixTime.instance.GetNowTime());

            // Without a gem the next one opens the shortage window and gives nothing.
            Host.Command("send canvas/OracleWindowUI(Clone) BuyTreasure");
            Host.Command("frames 5");
            Assert.True(WindowManager.instance.IsWindowOpen<SimpleWindow>());
            // The total is unchanged: nothing was given.
            Assert.Equal(paid, Count(2) + Count(20));
        }

        [Fact]
        public void ThePharmacySellsARemedyToItsFirstCustomer()
        {
            // The sawmill's second recipe makes the remedy from two wood in 60 s.
            StartWithStock(", \"20\": 2");
            Host.Command("click 4_1/60(Clone)");
            // Index 1 picks the second recipe.
            Host.Command("send canvas/ProductionWindow(Clone)/Content/ProductItem(Clone)[1] Craft");
            Host.Command("send canvas/ProductionWindow(Clone)/Recipe Create");
            Host.Command("frames 1850");
            Host.Command("click 4_1/60(Clone)");
            Assert.Equal(1, Count(355));
            var pharmacy = Host.Find("4_1/354(Clone)").GetComponent<Pharmacy>();
            Assert.Equal(8, pharmacy.formulaId.Count);
            Host.Command("click 4_1/354(Clone)");
            Host.Command("frames 5");
            Assert.Equal(3, Host.Find("canvas/PharmacyWindow(Clone)/Grid").transform.childCount);
            Host.Command("send canvas/PharmacyWindow(Clone)/Grid/PharmacyItem(Clone) FishBuyDrugs");
            Host.Command("frames 5");
            // The remedy sold for 300 coins from an empty purse, and left the stock.
            Assert.Equal(300, Count(2));
            Assert.Equal(0, Count(355));
            Assert.Equal(3, Host.Find("canvas/PharmacyWindow(Clone)/Grid").transform.childCount);
            // The pharmacy keeps its eight formulas after the sale.
            Assert.Equal(8, pharmacy.formulaId.Count);
        }
    }
}
