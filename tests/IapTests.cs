using System.Collections.Generic;
using Core.SceneConfigurator;
using IAP.IAPSystem.IAPBridge.NetworkBridge;
using IAPSystem;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class IapTests : Player
    {
        readonly List<string> failed = new List<string>();
        readonly List<IapOrderItem> paid = new List<IapOrderItem>();

        // The listener as IapManager makes it, with a purchase's handlers as BuyAndroid adds them.
        void StartListener()
        {
            Load(Scenes.PreGame);
            new GameObject { name = "IapEventListener" }.AddComponent<IapEventListener>().Init();
            IapEventListener.PurchaseFailed = failed.Add;
            IapEventListener.PurchaseComplete = paid.Add;
            GoogleIAB.init("key");
            PlayerLoop.RunFrame();
        }

        [Fact]
        public void APurchaseIsCancelledUnlessTheStoreReportsItPaid()
        {
            StartListener();

            GoogleIAB.purchaseProduct("10_gems");
            PlayerLoop.RunFrame();
            Assert.Equal(new[] { "User canceled" }, failed);
            Assert.Empty(paid);

            GoogleIAB.TestSetNextPurchasePaid("10_gems");
            GoogleIAB.purchaseProduct("10_gems");
            PlayerLoop.RunFrame();
            GoogleIAB.consumeProduct("10_gems");
            Assert.Single(failed);
            Assert.Equal("10_gems", Assert.Single(paid).ProductId);
            Assert.StartsWith("TEST.ORDER.", paid[0].OrderId);
        }

        [Fact]
        public void TheStorePricesReachTheGameAsProductItems()
        {
            List<IapProductStoreItem> products = null;
            IapEventListener.QueryInventorySucceeded = (items, purchases) => products = items;
            GoogleIAB.TestSetPrice("5_coins", "$4.99", "USD", 4990000);
            StartListener();

            GoogleIAB.queryInventory(new[] { "5_coins", "3_coins" });
            PlayerLoop.RunFrame();

            var product = Assert.Single(products);
            Assert.Equal("5_coins", product.ProductId);
            Assert.Equal(4.99, product.PriceDoubleText);
            Assert.Equal("4.99 USD", product.PriceWithFormat);
        }

        [Fact]
        public void UnsentOrderChecksAreKeptOnTheDeviceAcrossAStart()
        {
            Load(Scenes.PreGame);
            new GameObject("StartSceneMonoFile").AddComponent<StartSceneMonoFile>();
            var saveController = new IapSaveController();
            Assert.Empty(saveController.GetDataList());

            saveController.AddSaveData(new Dictionary<string, string> { { "ctr", "orders" }, { "act", "checkorder" } });
            Host.Command("quit");

            var saved = Assert.Single(new IapSaveController().GetDataList());
            Assert.Equal("checkorder", saved.RequestData["act"]);
        }

        [Fact]
        public void AnOffersPricePicksItsActionProductAndAPriceTheStoreDoesNotSellThrows()
        {
            Load(Scenes.PreGame);
            var iap = new PromoWindowIAP();
            iap.UpdateData("5", "12");
            Assert.Equal("5_actions", iap.GetIapType().IapName);
            Assert.Equal("4.99$", iap.GetPriceText());

            iap.UpdateData("7", "12");
            Assert.Throws<System.ArgumentOutOfRangeException>(() => iap.GetIapType());
        }
    }
}
