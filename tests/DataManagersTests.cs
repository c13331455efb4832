using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DataManagersTests : Player
    {
        [Fact]
        public void TheSalesFromTheBundleReplaceTheShippedOnes()
        {
            SalesData shipped = ScriptableObjectManager.Instance.GetData<SalesData>();
            Assert.Equal(500, shipped.GetActions(500).sid);

            SalesData fromBundle = ScriptableObject.CreateInstance<SalesData>();
            fromBundle.actions = new[] { new SalesData.saledata { sid = 700 } };
            fromBundle.moneys = new SalesData.moneydata[0];
            ScriptableObjectManager.Instance.SetData(fromBundle);
            try
            {
                Assert.Same(fromBundle, ScriptableObjectManager.Instance.GetData<SalesData>());
                Assert.Null(ScriptableObjectManager.Instance.GetData<SalesData>().GetMoney("Android"));
            }
            finally
            {
                ScriptableObjectManager.Instance.SetData(shipped);
            }
        }

        [Fact]
        public void DataWithNoAssetReadsAsNull()
        {
            Assert.Null(ScriptableObjectManager.Instance.GetData<ReferenceData>());
        }

        [Fact]
        public void TheShipHoldGivesBackItsCountsPlain()
        {
            var hold = new ProtectedDictionary();
            hold.Add(5, 3);
            hold.Add(9, 2);
            hold.Add(5, 1);

            Assert.Equal(new Dictionary<int, int> { { 5, 4 }, { 9, 2 } }, hold.GetDictionary());
        }

        [Fact]
        public void TheCatalogueKnowsASidsTypeAndTheFirstKnownOfSeveralSids()
        {
            Assert.Equal("material", StorageManager.GetSidType(20));
            Assert.Null(StorageManager.GetSidType(12345));
            Assert.Equal(20, StorageManager.GetExistSid(new[] { 12345, 20, 21 }));
            Assert.Equal(0, StorageManager.GetExistSid(new[] { 12345 }));
        }

        [Fact]
        public void AChestRollsItsTableAndAFriendGetsItsVariant()
        {
            var treasures = new GameObject("Treasures").AddComponent<Treasures>();

            Assert.Equal(new Dictionary<int, int> { { 2, 50 }, { 20, 3 } }, treasures.Generate("chest"));
            Assert.Equal(new Dictionary<int, int> { { 2, 50 }, { 20, 3 }, { 3, 2 } }, treasures.Generate("chest", true));
            Assert.Equal(new Dictionary<int, int> { { 2, 10 } }, treasures.Generate("chest", false, Treasures.TreasureType.FRIEND));
            Assert.Empty(treasures.Generate("nothing"));
        }

        [Fact]
        public void ABoostAchievementIsAnnouncedOnceAndPaysItsStage()
        {
            LoadNewPlayersWorld();
            AchivementManager.instance.LoadAchivements();
            var announced = new List<string>();
            AchivementManager.OnUnblockAchivement += announced.Add;
            try
            {
                int coins = Stock.instance.GetMaterialCount(Sid.Coin);

                for (int i = 0; i < 4; i++)
                    AchivementManager.instance.CheckAction("boost", "boost", 0, 1);

                Assert.Equal(new[] { "1" }, announced);
                Assert.Equal(20, AchivementManager.instance.TakeReward(1)[Sid.Coin]);
                Assert.Equal(coins + 20, Stock.instance.GetMaterialCount(Sid.Coin));
                Assert.Equal(1, AchivementManager.instance.achivements[1].stage);
                Assert.Empty(AchivementManager.instance.TakeReward(1));
            }
            finally
            {
                AchivementManager.OnUnblockAchivement -= announced.Add;
            }
        }

        [Fact]
        public void ABoughtActionLeavesTheOffers()
        {
            LoadNewPlayersWorld();
            User.instance.userLevel = 1;
            new GameObject("SpriteManager").AddComponent<SpriteManager>();
            var item = new GameObject("SaleItem", typeof(RectTransform), typeof(Button));
            var sale = item.AddComponent<SaleScrollItem>();
            sale.icon = item.AddComponent<Image>();
            sale.timerLabel = item.AddComponent<TextMeshProUGUI>();
            var presenter = new GameObject("Sales").AddComponent<SalesPresenter>();
            typeof(SalesPresenter).GetField("scrollItemPrefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(presenter, item);
            presenter.salesGrid = new GameObject("Grid");
            new GameObject("TopPanel").AddComponent<TopPanelUI>().salesPresenter = presenter;
            SalesManager.SalesDataReady = true;
            try
            {
                SalesManager.Instance.UpdateOffers();
                Assert.Contains(presenter.SaleScrollItems, i => i.sid == "500");

                SalesManager.Instance.BuyAction("500");

                Assert.True(SalesManager.Instance._actionsArchive["500_actions"].buyed);
                Assert.DoesNotContain(presenter.SaleScrollItems, i => i.sid == "500");
            }
            finally
            {
                SalesManager.SalesDataReady = false;
            }
        }
    }
}
