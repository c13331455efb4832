// Stand-in for the Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager): nothing is
// paid here. init reports billing supported; queryInventory answers the sku details a test set with
// TestSetPrice (none otherwise) and the purchases not yet consumed; a purchase fails as cancelled
// by the user, unless a test called TestSetNextPurchasePaid for that sku; the server stand-in asks
// IsPaid whether an order was so paid. The answers come as
// GoogleIABManager events on a later frame, never inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase
{
    public string productId { get; internal set; }
    public string orderId { get; internal set; }
}

public class GoogleSkuInfo
{
    public string productId { get; internal set; }
    public string price { get; internal set; }
    public string priceCurrencyCode { get; internal set; }
    public long priceAmountMicros { get; internal set; }
}

public static class GoogleIAB
{
    const int UserCanceled = 1, BillingUnavailable = 3, ItemAlreadyOwned = 7, ItemNotOwned = 8;

    static readonly Dictionary<string, GoogleSkuInfo> prices = new Dictionary<string, GoogleSkuInfo>();
    static readonly HashSet<string> paidNext = new HashSet<string>();
    static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
    // every purchase that succeeded (a test's TestSetNextPurchasePaid made it so), consumed or not
    static readonly List<GooglePurchase> paid = new List<GooglePurchase>();
    static bool logging, ready;
    static int orders;

    /// <summary>For tests: the details queryInventory answers for this sku.</summary>
    public static void TestSetPrice(string sku, string price, string currencyCode, long priceAmountMicros)
    {
        prices[sku] = new GoogleSkuInfo { productId = sku, price = price, priceCurrencyCode = currencyCode, priceAmountMicros = priceAmountMicros };
    }

    /// <summary>For tests: the next purchase of this sku succeeds instead of being cancelled.</summary>
    public static void TestSetNextPurchasePaid(string sku) { paidNext.Add(sku); }

    public static void enableLogging(bool shouldEnable) { logging = shouldEnable; }

    public static void init(string publicKey)
    {
        Log("init");
        ready = true;
        GoogleIABManager.Post(GoogleIABManager.RaiseBillingSupported);
    }

    public static void queryInventory(string[] skus)
    {
        Log("queryInventory " + string.Join(",", skus));
        if (!ready) { GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventoryFailed("Billing service is not set up")); return; }
        var details = skus.Where(prices.ContainsKey).Select(s => prices[s]).ToList();
        var purchases = owned.ToList();
        GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, details));
    }

    public static void purchaseProduct(string sku)
    {
        Log("purchaseProduct " + sku);
        if (!ready) { GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("Billing service is not set up", BillingUnavailable)); return; }
        if (owned.Any(p => p.productId == sku)) { GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("Item already owned", ItemAlreadyOwned)); return; }
        if (!paidNext.Remove(sku)) { GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("User canceled", UserCanceled)); return; }
        orders++;
        var purchase = new GooglePurchase { productId = sku, orderId = "TEST.ORDER." + orders };
        owned.Add(purchase);
        lock (paid) paid.Add(purchase);
        GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
    }

    public static void consumeProduct(string sku)
    {
        Log("consumeProduct " + sku);
        GooglePurchase purchase = owned.FirstOrDefault(p => p.productId == sku);
        if (purchase == null) { GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku + " (" + ItemNotOwned + ")")); return; }
        owned.Remove(purchase);
        GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
    }

    /// <summary>For the server stand-in's order check: whether the store made this order of this sku paid.</summary>
    internal static bool IsPaid(string orderId, string sku)
    {
        lock (paid) return !string.IsNullOrEmpty(orderId) && paid.Any(p => p.orderId == orderId && p.productId == sku);
    }

    static void Log(string message) { if (logging) Debug.Log("GoogleIAB: " + message); }
}

// The object that receives the store's answers and raises them as events, one frame later.
public class GoogleIABManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    static GoogleIABManager instance;
    readonly List<(int frame, Action answer)> pending = new List<(int, Action)>();

    internal static void Post(Action answer)
    {
        if (instance == null)
        {
            var go = new GameObject("GoogleIABManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<GoogleIABManager>();
        }
        instance.pending.Add((Time.frameCount, answer));
    }

    void Update()
    {
        foreach (var p in pending.Where(p => p.frame < Time.frameCount).ToList())
        {
            pending.Remove(p);
            try { p.answer(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
    internal static void RaiseQueryInventoryFailed(string error) { queryInventoryFailedEvent?.Invoke(error); }
    internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
    internal static void RaisePurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
    internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
    internal static void RaiseConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}
