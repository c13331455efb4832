using System;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SocialWindowsTests : PlayerWithServer
    {

        [Fact]
        public void WithNoFriendsThePanelOffersTheSignInWhichAnswersFalse()
        {
            LoadNewPlayersWorld();
            // Errors are collected from here on and must stay empty to the end of the test.
            var errors = CollectErrors();
            Host.Tap(Host.Find("canvas/TopPanel/FriendsButton"));
            Assert.True(Host.Find("canvas/FriendsPresenter(Clone)/NoFriends").activeInHierarchy);
            Assert.True(WindowManager.instance.IsWindowOpen<LoginNoticeWindow>());

            // Sign-in answers false here: the notice closes, yet the panel still shows no friends
            // and an empty grid.
            Host.Command("send canvas/LoginNoticeWindow(Clone) Login");
            Assert.False(SocialNetworking.instance.IsLoggedToFB());
            Assert.False(WindowManager.instance.IsWindowOpen<LoginNoticeWindow>());
            Assert.True(Host.Find("canvas/FriendsPresenter(Clone)/NoFriends").activeInHierarchy);
            Assert.Equal(0, Host.Find("canvas/FriendsPresenter(Clone)/Grid").transform.childCount);
            Assert.Empty(errors);
        }

        [Fact]
        public void AMaterialFriendsGiveIsAskedOfThemOnTheFriendsPanel()
        {
            LoadNewPlayersWorld();
            WindowManager.instance.helper.OpenSimpleWindow(21);
            // The window opened by id gets one frame before the Click message is sent to it.
            Host.Command("frames 1");
            Host.Command("send canvas/NeedResWindow(Clone) Click");
            Assert.Equal("Stone", Host.Find("canvas/FriendsPresenter(Clone)/Title").GetComponent<UILabel>().text);
            Assert.True(Host.Find("canvas/FriendsPresenter(Clone)/NoFriends").activeInHierarchy);
            Assert.True(WindowManager.instance.IsWindowOpen<LoginNoticeWindow>());
        }

        [Fact]
        public void TheServersGiftsAreListedAndTakenOnceIntoTheStock()
        {
            LoadNewPlayersWorld();
            Host.Tap(Host.Find("canvas/TopPanel/GiftsButton"));
            Transform grid = Host.Find("canvas/GiftWindowUI(Clone)/Window/Take/Grid").transform;
            // The gift list comes from the server, so frames run until its single item is listed
            // rather than for a fixed count.
            RunFramesUntil(() => grid.childCount == 1);
            Assert.Equal("Wood", grid.Find("GiftTakeItem(Clone)/Title").GetComponent<TMPro.TMP_Text>().text);

            Host.Command("send canvas/GiftWindowUI(Clone) CollectGifts");
            Assert.Equal(3, Stock.instance.GetMaterialCount(20));
            // The server's store is read under its lock; once the gifts key is gone, the reopened
            // window has nothing to list.
            RunFramesUntil(() => { lock (server.Store) return !server.Store.ContainsKey("gifts/" + User.StaticUserID); });
            Host.Command("frames 60");
            Host.Tap(Host.Find("canvas/TopPanel/GiftsButton"));
            Assert.True(WindowManager.instance.IsWindowOpen<GiftWindowUI>());
            Assert.False(Host.Find("canvas/GiftWindowUI(Clone)/Window/Confirm").activeSelf);
            Assert.Equal(0, grid.childCount);
        }

        [Fact]
        public void TheTradeBoardSellsAMaterialForCoinsAndTellsAMissingOne()
        {
            UseSave(NewPlayersSaveWithStock("{\"1\": 0}"));
            LoadNewPlayersWorld();
            // Nine of each material an order may want (a sellable one, drawn at random).
            int[] goods = StorageManager.storagelist.sidsdobj.Where(i => i.type == "material" && i.cost > 0).Select(i => i.sid).ToArray();
            foreach (int sid in goods) Stock.instance.Add(sid, 9);
            Host.Command("click 4_1/450(Clone)");
            Assert.Equal(9, Host.Find("canvas/TradeWindow(Clone)/Grid").transform.childCount);
            TradeItemData order = Host.Find("canvas/TradeWindow(Clone)/Grid/TradeItem(Clone)").GetComponent<TradeItem>().tradeItemData;

            int coins = Stock.instance.GetMaterialCount(2);
            Host.Command("send canvas/TradeWindow(Clone)/Grid/TradeItem(Clone) Trade");
            // The stock held 9 of the ordered material, so an order needing 3 leaves 6.
            Assert.Equal(9 - order.needCount, Stock.instance.GetMaterialCount(order.needSid));
            Assert.Equal(coins + order.rewardCoins, Stock.instance.GetMaterialCount(2));

            // The order's place waits for the next one; the others want what the stock no longer has.
            foreach (int sid in goods) Stock.instance.Take(sid, Stock.instance.GetMaterialCount(sid));
            // Child 1 is another order than the traded one, whose place now waits.
            Host.Find("canvas/TradeWindow(Clone)/Grid").transform.GetChild(1).gameObject.SendMessage("Trade");
            Assert.True(WindowManager.instance.IsWindowOpen<NeedResWindow>());
            // The failed trade pays nothing: coins stay at their earlier total.
            Assert.Equal(coins + order.rewardCoins, Stock.instance.GetMaterialCount(2));
        }

        [Fact]
        public void TheTradeShopSellsToTheServersOrderWhatTheStockHolds()
        {
            UseSave(NewPlayersSaveWithStock("{\"1\": 0, \"20\": 2}"));
            LoadNewPlayersWorld();
            Host.Command("click 4_1/451(Clone)");
            RunFramesUntil(() => WindowManager.instance.IsWindowOpen<TradeshopWindow>());
            const string order = "canvas/TradeshopWindow(Clone)/Grid/TradeshopOrderItem(Clone)/";
            Assert.False(Host.Find(order + "Slot2/2").GetComponent<Collider>().enabled);   // no stone

            Host.Command("click " + order + "Slot1/1");
            // The sale completes over frames, so the test waits for the coins instead of checking
            // at once.
            RunFramesUntil(() => Stock.instance.GetMaterialCount(2) == 25);
            // Both units of sid 20 from the save went to the order.
            Assert.Equal(0, Stock.instance.GetMaterialCount(20));
            Assert.True(Host.Find(order + "Slot1/Bought").activeSelf);
            Assert.False(Host.Find(order + "Slot1/1").activeSelf);
        }
    }
}
