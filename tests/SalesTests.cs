using System;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SalesTests : PlayerWithServer
    {
        /// <summary>
        /// The flag is static, so Restore clears it for the tests that follow.
        /// </summary>
        public SalesTests()
        {
            // The sales bundle came with the loader (the same data as Resources/Data/SalesData.json).
            SalesManager.SalesDataReady = true;
        }

        protected override void Restore()
        {
            SalesManager.SalesDataReady = false;
        }

        const string Row = "canvas/TopPanel/Sales/Grid";

        /// <summary>
        /// The sids in the order the row holds them.
        /// </summary>
        static string[] RowSids() { return TopPanelUI.instance.salesPresenter.SaleScrollItems.Select(i => i.sid).ToArray(); }

        // The game scene after the server's time came, as the loader has it before.
        static void LoadWithTheServersTime()
        {
            UnixTime.instance.CheckServerTimeWebRequest();
            // The server's time must have come before the load, because the offers' timers count
            // from it.
            RunFramesUntil(() => UnixTime.instance.IsTimeGet);
            Load("4");
        }

        // ... and with the store's product list asked for, as a start of the player makes it.
        static void LoadWithTheStore()
        {
            LoadWithTheServersTime();
            Host.Command("frames 30");
            // Five frames let the store's product list come back.
            BankWindowTests.StartIapAsALaunchDoes();
            Host.Command("frames 5");
        }

        [Fact]
        public void TheRowShowsTheOffersWithTheirTimeATapOpensOneAndAnOfferPastItsTimeLeaves()
        {
            // The one-hour promo was first offered an hour less three seconds before the server's time: it leaves the row after them.
            long start = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3597;
            UseSave(NewPlayersSave.Replace("\"actions\": {}", "\"actions\": {\"500_actions\": {\"sid\": \"500\", \"type\": \"actions\", \"startTime\": " + start + ", \"buyed\": false}}"));
            LoadWithTheServersTime();
            Host.Command("frames 5");
            // All six offers show, in sid order; the items at positions 1 and 4 show one and three
            // days.
            Assert.Equal(new[] { "500", "501", "502", "503", "504", "505" }, RowSids());
            Assert.Equal("1 d", Text(Row + "/SaleScrollItem(Clone)[1]/Timer"));
            Assert.Equal("3 d", Text(Row + "/SaleScrollItem(Clone)[4]/Timer"));

            Host.Command("frames 150");
            Assert.Equal(new[] { "501", "502", "503", "504", "505" }, RowSids());

            Host.Command("click " + Row + "/SaleScrollItem(Clone)");
            Assert.True(WindowManager.instance.IsWindowOpen<BuildingSaleWindow>());
        }

        [Fact]
        public void AnOffersWindowShowsItsGoodsAndPriceAndOnlyAPaidPurchaseGivesThem()
        {
            // The price comes in micros: 990000 / 1000000 is the 0.99 shown.
            GoogleIAB.TestSetPrice("1_actions", "$0.99", "USD", 990000);
            LoadWithTheStore();
            // Each of these row items opens its own window type; two frames after each close let
            // the next one open.
            foreach (var (item, window) in new[] { (2, typeof(PremiumSaleWindow)), (3, typeof(MiraWindow)), (1, typeof(BuildingSaleWindow)) })
            {
                Host.Command("click " + Row + "/SaleScrollItem(Clone)[" + item + "]");
                Window open = (Window)Host.Find("canvas/" + window.Name + "(Clone)").GetComponent(window);
                Assert.True(open.gameObject.activeSelf);
                open.CloseWindow();
                Host.Command("frames 2");
            }

            // The row's first item is promo 500.
            Host.Command("click " + Row + "/SaleScrollItem(Clone)");
            const string Promo = "canvas/PromoWindow(Clone)/Window";
            Assert.Equal("0.99 USD", Host.Find(Promo + "/Price").GetComponent<UILabel>().text);
            Assert.Equal("x100", Host.Find(Promo + "/Grid/SaleItem(Clone)/Count").GetComponent<UILabel>().text);
            int coins = Stock.instance.GetMaterialCount(2), gems = Stock.instance.GetMaterialCount(3);
            // A purchase that is not paid closes the window, gives nothing and leaves the offer in
            // the row.
            Host.Command("send canvas/PromoWindow(Clone) BuyAction");
            Host.Command("frames 30");
            Assert.False(WindowManager.instance.IsWindowOpen<PromoWindow>());
            Assert.Equal(coins, Stock.instance.GetMaterialCount(2));
            Assert.Contains("500", RowSids());

            // Only the next purchase is paid: it gives 100 coins and 5 gems and takes the offer
            // out of the row.
            GoogleIAB.TestSetNextPurchasePaid("1_actions");
            Host.Command("click " + Row + "/SaleScrollItem(Clone)");
            Host.Command("send canvas/PromoWindow(Clone) BuyAction");
            RunFramesUntil(() => Stock.instance.GetMaterialCount(2) > coins);
            Assert.Equal(coins + 100, Stock.instance.GetMaterialCount(2));
            Assert.Equal(gems + 5, Stock.instance.GetMaterialCount(3));
            Assert.DoesNotContain("500", RowSids());
            Host.Command("frames 30"); // the consume report, which ends the purchase
        }

        [Fact]
        public void TheBigSaleShowsItsItemsAndExtrasAndItsPurchaseGoesToBilling()
        {
            // 14990000 micros are 14.99.
            GoogleIAB.TestSetPrice("15_actions", "$14.99", "USD", 14990000);
            LoadWithTheStore();
            Host.Command("click " + Row + "/SaleScrollItem(Clone)[4]");
            const string Big = "canvas/BigsaleWindow(Clone)/Window";
            Assert.Equal(2, Host.Find(Big + "/Grid").transform.childCount);
            Assert.Equal("x50", Text(Big + "/Extra/BigsaleItem(Clone)/Count"));
            Assert.Equal("14.99 USD", Text(Big + "/Price"));

            int coins = Stock.instance.GetMaterialCount(2);
            // No paid purchase is set, so the buy closes the window and the coins stay the same.
            Host.Command("send canvas/BigsaleWindow(Clone) BuyAction");
            Host.Command("frames 30");
            Assert.False(WindowManager.instance.IsWindowOpen<BigsaleWindow>());
            Assert.Equal(coins, Stock.instance.GetMaterialCount(2));
        }
    
        [Fact]
        public void TheSetsOfferOpensItsWindowWithAPageOfFourSetsAndItsTime()
        {
            LoadWithTheServersTime();
            Host.Command("frames 30");
            Host.Command("click " + Row + "/SaleScrollItem(Clone)[5]");
            const string Sets = "canvas/SalesSetsWindow(Clone)";
            Assert.Equal(4, Host.Find(Sets + "/Scroll/Grid/SetsPage(Clone)").transform.childCount);
            Assert.Equal("1", Host.Find(Sets + "/Scroll/Grid/SetsPage(Clone)/SetsItem(Clone)/Count").GetComponent<UILabel>().text);
            // The timer starts with one day and 23 hours.
            Assert.StartsWith("1 d 23 h", Host.Find(Sets + "/Timer").GetComponent<UILabel>().text);
        }

        [Fact]
        public void ALockedViewOfTheChangeableDecorIsPaidForAndThenShown()
        {
            // 50 coins are exactly the locked view's price, so the stock is 0 afterwards.
            UseSave(NewPlayersSaveWithStock("{\"1\": 0, \"2\": 50}"));
            LoadWithTheServersTime();
            Host.Command("frames 30");
            Host.Command("click 4_1/550(Clone)");
            const string Views = "canvas/ChangeableWindow(Clone)/Grid/ChangeableItem(Clone)";
            Assert.False(Host.Find(Views + "[0]/Lock").activeSelf);
            Assert.True(Host.Find(Views + "[1]/Lock").activeSelf);

            // The locked view's price shows once the views' window is closed.
            Host.Command("send " + Views + "[1] ChangeSprite");
            Host.Command("send canvas/ChangeableWindow(Clone) CloseWithSound");
            Assert.Equal("50/50", Host.Find("canvas/ActionUniversalWindow(Clone)/Grid/RequireItem(Clone)/Count").GetComponent<UILabel>().text);
            Host.Command("send canvas/ActionUniversalWindow(Clone) Confirm");

            Unit decor = Host.Find("4_1/550(Clone)").GetComponent<Unit>();
            Assert.Equal(0, Stock.instance.GetMaterialCount(2));
            // The decor now has the bought view's formula "110" at level 1.
            Assert.Equal("110", decor.formulaId[0]);
            Assert.Equal(1, decor.unitLevel);
        }
    
        [Fact]
        public void TheEnergyHintShowsAndTheShopSellsTheEnergyItemsForCoinsOrGems()
        {
            // 30 coins are exactly the price of item 82.
            UseSave(NewPlayersSaveWithStock("{\"1\": 0, \"2\": 30}"));
            LoadWithTheServersTime();
            Host.Command("frames 30");
            Host.Command("click canvas/TopPanel/EnergyIcon");
            Assert.Equal("Energy", Text("canvas/TopPanel/EnergyHint/Title"));

            // The energy items are in the shop's second section: 82 for 30 coins, 83 for 3 gems.
            Host.Command("click canvas/TopPanel/EnergyButton");
            Host.Command("click canvas/UIShopWindow(Clone)/Sections/ShopSection(Clone)[0]");
            // This item opens a SimpleWindow on top of the shop, which stays open.
            Host.Command("click canvas/UIShopWindow(Clone)/Grid/ShopItem(Clone)[2]");
            Assert.True(WindowManager.instance.IsWindowOpen<SimpleWindow>());
            Assert.True(WindowManager.instance.IsWindowOpen<UIShopWindow>());

            Host.Command("click canvas/UIShopWindow(Clone)/Grid/ShopItem(Clone)[1]");
            // The tap on the put-down item 82 ends the purchase; its 30 coins leave 0.
            Host.Command("click 4_1/82(Clone)");
            Assert.Equal(0, Stock.instance.GetMaterialCount(2));
        }
    }
}
