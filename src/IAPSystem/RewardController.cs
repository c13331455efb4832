/*
 * Turns the server's order list into rewards. Each order is parsed from a purchase's developer
 * payload, and its reward is computed from type and sale id and shown. The product is then
 * consumed on the native buyer, and the sale is reported to SalesManagerBridge. GetReward(string)
 * also builds the ConsumeData list that GetRewardList returns, so it has to run first, or
 * GetRewardList returns null.
 */
using System.Collections.Generic;
using CustomLogger;
using IAP.IAPSystem.IAPBridge;
using IAP.IAPSystem.IAPBridge.NetworkBridge;
using LitJson;
using UnityEngine;

namespace IAPSystem
{
	public class RewardController : IRewardController
	{
		private IRewardModel _rewardModel;

		private string _rewardString;

		private List<ConsumeData> _consumeDataList;

		private List<OrderData> _orderDataList;

		public RewardController()
		{
			
		}

		private void InitRewardModel()
		{
			// The model is created once and reused.
			if (_rewardModel != null)
			{
				return;
			}
			_rewardModel = new RewardModel();
		}

        public void GetReward(string path, BonusLvlData bonusData = null)
        {
            InitRewardModel();
            
            // Ignores path and bonus and always reports a reward of {3: 1}.
            IapRewardViewBridge.AfterRewardComplete(new Dictionary<int, int>() { { 3, 1 } });
        }

		public void GetReward(string actionType, string sid)
		{
			InitRewardModel();
			Dictionary<int, int> realsRewardDic = new Dictionary<int, int>();

			switch (actionType)
			{
				case "Coins":
				case "Reals":
					// A non-numeric sid makes int.Parse throw FormatException.
					realsRewardDic = IapFactory.GetRewardRealsCoins(int.Parse(sid));
					break;
				case "Promo":
					Debug.Log("Promo GetReward " + int.Parse(sid));
					realsRewardDic = IapFactory.GetActionSalePath(int.Parse(sid));
					break;
				case "Bigsales":
				// Bigsales and unknown types log and return without showing any reward.
				default:
					DebugLogger.Log(null, "Incorrect actionType");
					return;
			}

			IapRewardViewBridge.AfterRewardComplete(realsRewardDic);
		}

		private void GetRewardFromOrderData(OrderData order)
		{
			GetReward(order.type, order.pos);
            IapNativeBuyer.Consume(order.marketId);
		    SalesManagerBridge.IapBuyComplete(order.pos, order.marketId, order);
        }

        public void GetRewardFromEditor(IapItem item)
        {
		    string type = OrderData.GetTypeOfIap(item);
            GetReward(type, item.ActionId);
            SalesManagerBridge.IapBuyComplete(item.ActionId, item.CurType.IapName, null);
        }

		private void GetRewardsFromList(IEnumerable<OrderData> orderList)
		{
			foreach (var orderData in orderList)
			{
				GetRewardFromOrderData(orderData);
			}
		}

		private List<ConsumeData> GetConsumeDataList(string ordersData)
		{
			DebugLogger.Log(null, "GetRewardFromBuy: " + ordersData);
			var jsonData = JsonMapper.ToObject(ordersData);
			// Expects an object at data.result whose values are purchases; the keys are used only
			// to look those values up.
			var orderListJson = jsonData["data"]["result"];
			
			var consumeList = new List<ConsumeData>();
			// Rebuilt on each call, in the same order as the consume list returned below.
			_orderDataList = new List<OrderData>();
			foreach (string key in orderListJson.Keys)
			{
				var itemJson = orderListJson[key];
				var purchaseData = new PurchaseData(itemJson);
				var orderData = JsonMapper.ToObject<OrderData>(purchaseData.DeveloperPayload);
				_orderDataList.Add(orderData);
				var consumData = new ConsumeData(orderData, purchaseData);
				consumeList.Add(consumData);
			}

			return consumeList;
		}

		public void GetReward(string ordersData)
		{
			_rewardString = ordersData;
			_consumeDataList = GetConsumeDataList(ordersData);
			GetRewardsFromList(_orderDataList);
		}

		public IEnumerable<ConsumeData> GetRewardList()
		{
			return _consumeDataList;
		}
	}
}
