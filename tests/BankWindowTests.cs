using System;
using System.Reflection;
using IAPSystem;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BankWindowTests : PlayerWithServer
    {

        const string Pack = "canvas/BankWindow(Clone)/Gems/BankItem(Clone)";

        // IapManager is made once a process, by its static constructor, as on a start of the player; the
        // tests share the process, so this test makes again what that start makes: the listener object,
        // the billing service's handlers and the store's product list.
        internal static void StartIapAsALaunchDoes()
        {
            IapManager manager = IapManager.Instance;
            if (UnityEngine.Object.FindObjectOfType<IapEventListener>() != null) return; // made just now
            typeof(IapManager).GetMethod("AddListener", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            IapEventListener.BillingSupportedEvent = null; IapEventListener.BillingNotSupportedEvent = null;
            IapEventListener.QueryInventorySucceeded = null; IapEventListener.QueryInventoryFailed = null;
            IapNativeBuyer.Instance.Init();
            IapEventListener.QueryInventorySucceeded += (Action<System.Collections.Generic.List<IapProductStoreItem>, System.Collections.Generic.List<GooglePurchase>>)
                Delegate.CreateDelegate(typeof(Action<System.Collections.Generic.List<IapProductStoreItem>, System.Collections.Generic.List<GooglePurchase>>), manager, "QueryInventorySucceeded");
        }

        void OpenTheBanksGems()
        {
            GoogleIAB.TestSetPrice("10_gems", "$9.99", "USD", 9990000);
            GoogleIAB.TestSetPrice("5_coins", "$4.99", "USD", 4990000);
            Load("4");
            Host.Command("frames 30");
            StartIapAsALaunchDoes();
            Host.Command("frames 5");
            Host.Command("click canvas/TopPanel/GemsButton");
        }

        [Fact]
        public void TheHudsGemsButtonOpensTheBankWithTheStoresPrices()
        {
            OpenTheBanksGems();
            Assert.True(WindowManager.instance.IsWindowOpen<BankWindow>());
            Assert.True(Host.Find("canvas/BankWindow(Clone)/Gems").activeSelf);
            Assert.Equal("9.99 USD", Text(Pack + "/Price"));
            Assert.Equal("4.99 USD", Text("canvas/BankWindow(Clone)/Coins/BankItem(Clone)/Price"));
        }
    }
}
