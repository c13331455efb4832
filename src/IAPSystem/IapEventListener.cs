using System.Collections.Generic;
using CustomLogger;
using UnityEngine;

namespace IAPSystem
{
	/// <summary>
	/// Listens to the billing plug-in's GoogleIABManager events and hands them on in the IAP
	/// system's own types. The handlers are static fields, not events, so IapManager can drop a
	/// purchase's handlers by assigning null.
	/// </summary>
	public class IapEventListener : MonoBehaviour
	{
		public static System.Action BillingSupportedEvent;
		/// <summary>
		/// The plug-in here has no "billing not supported" answer (its init always reports
		/// support), so nothing raises this one.
		/// </summary>
		public static System.Action<string> BillingNotSupportedEvent;
		public static System.Action<List<IapProductStoreItem>, List<GooglePurchase>> QueryInventorySucceeded;
		public static System.Action<string> QueryInventoryFailed;
		public static System.Action<IapOrderItem> PurchaseComplete;
		public static System.Action<string> PurchaseFailed;

		/// <summary>
		/// IapManager makes the listener once, so it stays across scene loads.
		/// </summary>
		public void Init()
		{
			DontDestroyOnLoad(gameObject);
			GoogleIABManager.billingSupportedEvent += BillingSupported;
			GoogleIABManager.queryInventorySucceededEvent += InventorySucceeded;
			GoogleIABManager.queryInventoryFailedEvent += InventoryFailed;
			GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += PurchaseFailedHandler;
		}

		private void OnDestroy()
		{
			GoogleIABManager.billingSupportedEvent -= BillingSupported;
			GoogleIABManager.queryInventorySucceededEvent -= InventorySucceeded;
			GoogleIABManager.queryInventoryFailedEvent -= InventoryFailed;
			GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent -= PurchaseFailedHandler;
		}

		private void BillingSupported()
		{
			DebugLogger.Log(this, "BillingSupported");
			if (BillingSupportedEvent != null) BillingSupportedEvent();
		}

		/// <summary>
		/// Each sku's details become an IapProductStoreItem under the store's own keys.
		/// </summary>
		private void InventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			DebugLogger.Log(this, "QueryInventorySucceeded: " + skus.Count + " products, " + purchases.Count + " purchases");
			var products = new List<IapProductStoreItem>();
			foreach (var sku in skus)
			{
				products.Add(new IapProductStoreItem(new Dictionary<string, object>
				{
					{"productId", sku.productId},
					{"price", sku.price},
					{"price_currency_code", sku.priceCurrencyCode},
					{"price_amount_micros", sku.priceAmountMicros}
				}));
			}

			if (QueryInventorySucceeded != null) QueryInventorySucceeded(products, purchases);
		}

		private void InventoryFailed(string error)
		{
			DebugLogger.Log(this, "QueryInventoryFailed: " + error);
			if (QueryInventoryFailed != null) QueryInventoryFailed(error);
		}

		private void PurchaseSucceeded(GooglePurchase purchase)
		{
			DebugLogger.Log(this, "PurchaseSucceeded: " + purchase.productId);
			var orderItem = new IapOrderItem(new Dictionary<string, object>
			{
				{"orderId", purchase.orderId},
				{"productId", purchase.productId}
			});

			if (PurchaseComplete != null) PurchaseComplete(orderItem);
		}

		private void PurchaseFailedHandler(string error, int response)
		{
			DebugLogger.Log(this, "PurchaseFailed: " + error + " (" + response + ")");
			if (PurchaseFailed != null) PurchaseFailed(error);
		}
	}
}
