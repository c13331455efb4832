/*
 * Runs the purchase flow through one instance, created by the static constructor. Its constructor
 * creates an IapEventListener game object, the IapController and the native buyer, then subscribes
 * to inventory, readiness and stock-load events. BuyIapWithReward builds an IapItem, stores it as
 * the current item and, once the native buyer has reported readiness, starts the store purchase.
 * Each purchase outcome event clears both outcome handlers, and a success hands the order and
 * current item to IapController. When the stock first finishes loading, saved requests are resent.
 */
using System.Collections.Generic;
using CustomLogger;
using IAP.IAPSystem.IAPBridge.NetworkBridge;
using IAP.IAPSystem.IAPManager;
using IAPSystem.IapTypes;
using UnityEngine;

namespace IAPSystem
{
	public class IapManager
	{
		private static readonly IapManager instance;
		
		private readonly IapManagerData _data;

		private IIapController _iapController;

		static IapManager()
		{
			instance = new IapManager();
		}

		private IapManager()
		{
			_data = new IapManagerData()
			{
				PlayProductList = new List<IapProductStoreItem>(),
			};

			AddListener();
			InitControllers();
			
			IapNativeBuyer.Instance.Init();
            IapEventListener.QueryInventorySucceeded += QueryInventorySucceeded;
            IapNativeBuyer.Instance.ReadyToBuyConsume += ReadyToBuyConsume;

            IapWorldLoader.StockLoadFinish += ReadAllIaps;
        }

        private static void AddListener()
		{
			var go = new GameObject() {name = "IapEventListener"};
		    var iapEventListener = go.AddComponent<IapEventListener>();
		    iapEventListener.Init();
		    
		}

		private void InitControllers()
		{
			_iapController = new IapController();
		}

        private void ReadAllIaps()
        {
            // Unsubscribes first so the resend runs only for the first stock-load event.
            IapWorldLoader.StockLoadFinish -= ReadAllIaps;

            _iapController.TrySendRequestFromStartGame();
        }

		private void ReadyToBuyConsume()
		{
			DebugLogger.Log(this, "ReadyToBuyConsume");
			_data.ReadyToBuy = true;
		}

		private void QueryInventorySucceeded(List<IapProductStoreItem> iapProductStoreItems
			, List<GooglePurchase> googlePurchases)
		{
			_data.GooglePurchases = googlePurchases;
			_data.PlayProductList = iapProductStoreItems;
		}

		public static IapManager Instance
		{
			get { return instance; }
		}

		private void BuyIap(IapType type)
		{
            // ReadyToBuy is set only by the native buyer's ReadyToBuyConsume event; until then a
            // click reports an init error and retries initialization instead of buying.
            if (!_data.ReadyToBuy)
			{
				DebugLogger.Log(this, "_data is not ReadyToBuy");
				IAP.IAPSystem.IAPBridge.NetworkBridge.NetworkBridge.SendInitError("IAP Click Error");
				IapNativeBuyer.Instance.TryFullyInit();
				return;
			}

			BuyAndroid(type);
		}
		
		private void BuyAndroid(IapType type)
		{
			IapNativeBuyer.Instance.Buy(type);
			// CurIapItem must already be set, which BuyIapWithReward does before calling BuyIap.
			_data.CurIapItem.CurType = type;
			// Handlers are added for each purchase and removed in PurchaseFinished by assigning
			// null, so they do not pile up across purchases.
			IapEventListener.PurchaseComplete += PurchaseComplete;
			IapEventListener.PurchaseFailed += PurchaseFailed;
		}
		
		private void BuyEditor(IapType type)
		{
			IapItem curIapItem = _data.CurIapItem;
			Debug.Log(type.IapName);
			_iapController.BuyEditor(curIapItem);
		}

		private static IapItem TryAddBonusLvl(IapItem iapItem, IIapItem iitem)
		{
			// Only items that implement IIapBonus and report an active bonus level get a
			// BonusLvlData with their sid path.
			IIapBonus bonus = iitem.GetBonusItem();

			if (bonus == null)
			{
				return iapItem;
			}
			if (bonus.IsBonusLvlNow())
			{
				
				iapItem.Bonus = new BonusLvlData()
				{
					SidPath = bonus.GetSidPath()
				};
			}

			return iapItem;
		}

		private void PurchaseFailed(string s)
		{
			// Consumes the failed product by its store name before the handlers are cleared.
			IapNativeBuyer.Consume(_data.CurIapItem.CurType.IapName);
			PurchaseFinished(false);
		}

		public void PurchaseComplete(IapOrderItem iapOrderItem)
		{
			IapItem curIapItem = _data.CurIapItem;
			Debug.Log("PurchaseComplete " + curIapItem);
			
			PurchaseFinished(true);
			
			_iapController.OnBuyComplete(iapOrderItem, curIapItem);
		}

		private void PurchaseFinished(bool successfully)
		{
			// Assigning null removes every subscriber of both events, not only this manager's.
			IapEventListener.PurchaseComplete = null;
			IapEventListener.PurchaseFailed = null;
		}


		public List<IapProductStoreItem> GetIapProducts()
		{
			return _data.PlayProductList;
		}

		public void BuyIapWithReward(IIapItem iitem)
		{
			Debug.Log("BuyIapWithReward " + iitem);
			IapRewardViewBridge.OnAfterClickBuyBtn();
			
			IapItem iapItem = iitem.CreateIapItem();
			iapItem = TryAddBonusLvl(iapItem, iitem);
			
			_data.CurIapItem = iapItem;

			BuyIap(iapItem.CurType);
		}
		
		public void Init()
		{
		}
	}


	/// <summary>
	/// The purchase being made: its store type, path, sale ids and optional bonus; ToString prints
	/// each on its own line for logs.
	/// </summary>
	public class IapItem
	{
		private string iapTypeFieldName = "type";
		private string iapActionIdFieldName = "pos";
		private string iapActionSubIdFieldName = "subpos";

		private IapType _curType;

		private string _path;

		private string _actionId;

		private string _actionSubId;

		private BonusLvlData _bonus;

		public IapType CurType
		{
			get { return _curType; }
			set { _curType = value; }
		}

		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}

		public string ActionId
		{
			get { return _actionId; }
			set { _actionId = value; }
		}

		public string ActionSubId
		{
			get { return _actionSubId; }
			set { _actionSubId = value; }
		}

		public BonusLvlData Bonus
		{
			get { return _bonus; }
			set { _bonus = value; }
		}

        public override string ToString()
		{
			string s = string.Empty;

			s += "CurType: " + CurType;
			s += "\nPath: " + Path;
			s += "\nActionId: " + ActionId;
			s += "\nActionSubId: " + ActionSubId;
			s += "\nBonus: " + Bonus;
			
			return s;
		}
	}
}
