using System;
using System.Collections.Generic;
using IAP.IAPSystem.IAPBridge;
using IAP.IAPSystem.IAPBridge.NetworkBridge;
using IAP.IAPSystem.IAPManager;
using IAPSystem;
using IAPSystem.IapTypes;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's requests to the server stand-in, sent by the game's own code.</summary>
    public class ServerRoutesTests : PlayerWithServer
    {
        public ServerRoutesTests()
        {
            Load(Scenes.PreGame);
        }

        // Only to wait for a request whose answer the game does not tell anyone.
        bool Stored(string key)
        {
            lock (server.Store) return server.Store.ContainsKey(key);
        }

        static User Player(string id)
        {
            User user = UnityEngine.Object.FindObjectOfType<User>() ?? new GameObject("User").AddComponent<User>();
            user.userID = id;
            return user;
        }

        // A confirmed order is one the server lists back: the game rewards it and consumes it in the store.
        [Fact]
        public void AnOrderCheckConfirmsOnlyAnOrderTheStoreMadePaid()
        {
            Player("buyer");
            new GameObject("IapEventListener").AddComponent<IapEventListener>().Init();
            GoogleIAB.init("key");
            var consumed = new List<string>();
            Action<GooglePurchase> onConsumed = purchase => consumed.Add(purchase.orderId);
            Action<string> onNotConsumed = consumed.Add;
            GoogleIABManager.consumePurchaseSucceededEvent += onConsumed;
            GoogleIABManager.consumePurchaseFailedEvent += onNotConsumed;
            var completed = new List<OrderData>();
            Action<OrderData> onCompleted = completed.Add;
            SalesManagerBridge.OnIapBuyComplete += onCompleted;
            try
            {
                var controller = new IapController();
                var item = new IapItem { CurType = new IapType("pack_test"), ActionId = "7" };
                controller.OnBuyComplete(Order("GPA.1234-5678", "pack_test"), item);
                RunFramesUntil(() => Stored("orders/buyer")); // the controller reported what it consumed
                PlayerLoop.RunFrames(3); // and heard the answer: it takes the next order
                Assert.Empty(consumed);
                Assert.Empty(completed);

                IapEventListener.PurchaseComplete = order => controller.OnBuyComplete(order, item);
                GoogleIAB.TestSetNextPurchasePaid("pack_test");
                GoogleIAB.purchaseProduct("pack_test");
                RunFramesUntil(() => consumed.Count > 0);
                Assert.StartsWith("TEST.ORDER.", Assert.Single(consumed));
                RunFramesUntil(() => completed.Count > 0); // the game completes the bought pack
            }
            finally
            {
                SalesManagerBridge.OnIapBuyComplete -= onCompleted;
                GoogleIABManager.consumePurchaseSucceededEvent -= onConsumed;
                GoogleIABManager.consumePurchaseFailedEvent -= onNotConsumed;
                IapEventListener.PurchaseComplete = null;
            }
        }

        [Fact]
        public void APaidOrderIsListedUntilConsumedAndNotForAnotherProduct()
        {
            Player("buyer");
            GoogleIAB.init("key");
            var bridge = new NetworkBridge();
            string listed = null;
            int answers = 0;
            bridge.GetAllOrdersComplete += answer => listed = answer;
            bridge.BuySendComplete += answer => answers++;
            bridge.ConsumeFinish += () => answers++;
            var item = new IapItem { CurType = new IapType("pack_listed"), ActionId = "7" };
            string orderId = null;
            Action<GooglePurchase> onPaid = purchase => orderId = purchase.orderId;
            GoogleIABManager.purchaseSucceededEvent += onPaid;
            try
            {
                GoogleIAB.TestSetNextPurchasePaid("pack_listed");
                GoogleIAB.purchaseProduct("pack_listed");
                RunFramesUntil(() => orderId != null);
            }
            finally { GoogleIABManager.purchaseSucceededEvent -= onPaid; }
            Func<string, string, string> checkThenList = (order, product) =>
            {
                int before = answers;
                bridge.SendBuyToLocalServer(NetworkBridgeHelper.GetLocalServeyBuyRequestDic(Order(order, product), item));
                RunFramesUntil(() => answers > before);
                listed = null;
                bridge.GetAllOrders(NetworkBridgeHelper.GetAllOrders());
                RunFramesUntil(() => listed != null);
                return listed;
            };

            Assert.DoesNotContain(orderId, checkThenList(orderId, "pack_other"));
            Assert.Contains(orderId, checkThenList(orderId, "pack_listed"));

            var purchase = new PurchaseData { OrderId = orderId, ProductId = "pack_listed", PurchaseToken = "", DeveloperPayload = "" };
            int sent = answers;
            bridge.SendConsumeToLocalServer(NetworkBridgeHelper.ConsumeOrders(new[] { new ConsumeData(new OrderData(item), purchase) }));
            RunFramesUntil(() => answers > sent);
            Assert.DoesNotContain(orderId, checkThenList(orderId, "pack_listed"));
        }

        static IapOrderItem Order(string orderId, string productId)
        {
            return new IapOrderItem(new Dictionary<string, object> { { "orderId", orderId }, { "productId", productId } });
        }

        [Fact]
        public void AGiftSentToAFriendIsListedForTheFriendAndTakenOnce()
        {
            User user = Player("sender");
            string listed = null, sent = null, taken = null;
            Action<string> onTake = answer => listed = answer, onSend = answer => sent = answer, onGrab = answer => taken = answer;
            GiftManager.OnTake += onTake;
            GiftManager.OnSend += onSend;
            GiftManager.OnGrab += onGrab;
            try
            {
                GiftManager.instance.SendGifts("friend", 28);
                RunFramesUntil(() => sent != null);
                user.userID = "friend";
                GiftManager.instance.GetGiftsList();
                RunFramesUntil(() => listed != null);
                Assert.Equal(new[] { 28 }, GiftManager.instance.LoadGifts().Values);

                GiftManager.instance.GrabGifts();
                RunFramesUntil(() => taken != null);
                listed = null;
                GiftManager.instance.GetGiftsList();
                RunFramesUntil(() => listed != null);
                Assert.Empty(GiftManager.instance.LoadGifts());
            }
            finally
            {
                GiftManager.OnTake -= onTake;
                GiftManager.OnSend -= onSend;
                GiftManager.OnGrab -= onGrab;
            }
        }
    }
}
