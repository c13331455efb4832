/*
 * Builds reward dictionaries and store paths from sale ids, using StorageManager, SalesManager and
 * DataUtility data.
 */
using System.Collections.Generic;
using System.Linq;
using CustomLogger;
using IAPSystem.IapTypes;
using UnityEngine;

namespace IAPSystem
{
	#region IapFactory

	public class IapFactory
	{
		public static Dictionary<int, int> GetRewardRealsCoins(int sid)
		{
			Dictionary<int, int> reward = new Dictionary<int, int>();
			
			// A "reals" entry gives key 3 its price, plus extra when money is enabled: price 100
			// and extra 20 yield {3: 120}.
			if (StorageManager.GetSidType(sid) == "reals") {
				var realsData = StorageManager.storagelist.reals.FirstOrDefault(item => item.Id == sid);
				if (realsData != null)
				{
					if (SalesManager.Instance.IsMoneyEnabled())
					{
						reward.Add(3, realsData.price + realsData.extra);
					} else
					{
						reward.Add(3, realsData.price);
					}
					
					return reward;
				}
			}

			if (StorageManager.GetSidType(sid) == "coins")
			{
				var coinsData = StorageManager.storagelist.coins.FirstOrDefault(item => item.Id == sid);
				if (coinsData != null) // Покупка монет
				{
					// A "coins" entry gives key 2 its price.
					reward.Add(2, coinsData.price);
					return reward;
				}
			}

			// An id found in neither list still returns a one-entry dictionary {2: 1} after
			// logging an error.
			Debug.LogError("No Reward purchases sid=" + sid);
			reward.Add(2, 1);
			
			return reward;
		}

		public static string GetPath(string actionType, string sid, string subsSid = "")
		{
			// Coins, Reals and Promo share the storage price path, so sid "5" gives
			// "storage/5/price"; unknown types return an empty string.
			switch (actionType)
			{
				case "Coins":
				case "Reals":
					return GetRealsPath(sid);
				case "Promo":
					return GetRealsPath(sid);
				case "Bigsales":
					return GetBigSalePath(sid, subsSid);
				default:
					DebugLogger.Log(null, "Incorrect actionType");
					return string.Empty;
			}
		}

		private static string GetRealsPath(string sid)
		{
			string path = "storage/" + sid + "/price";
			return path;
		}
		private static string GetBigSalePath(string sid, string subsSid = "")
		{
			// Bigsales need a sub id: "7" and "2" give "bigsale/7/items/2/items", and an empty sub
			// id gives an empty string.
			if (subsSid == string.Empty)
			{
				DebugLogger.Log(null, "Empty subSid for bigsale");
				return string.Empty;
			}
			string path = "bigsale/" + sid + "/items/" + subsSid + "/items";
			return path;
		}

		private static string GetActionSalePath(string sid)
		{
			string path = "actions/" + sid + "/items";
			return path;
		}

		public static string GetSidPath(string actionType, string sid)
		{
			DebugLogger.Log(null, "Incorrect actionType");
			return string.Empty;
		}

		private static string GetRealsSidPath(string sid)
		{
			string path = "storage/" + sid;
			return path;
		}

		public static Dictionary<int, int> GetActionSalePath(int sid)
		{
			Dictionary<int, int> dic = new Dictionary<int, int>();
			SalesData.saledata act = DataUtility.saledata.GetActions(sid);
			// Ids and counts are paired by index, so each count list must be at least as long as
			// its id list; an id appearing twice across both lists makes Dictionary.Add throw
			// ArgumentException.
			for (int i = 0; i < act.items.Count; i++)
			{
				dic.Add(act.items[i], act.itemsCount[i]);
			}
			for (int i = 0; i < act.extraItems.Count; i++)
			{
				dic.Add(act.extraItems[i], act.extraItemsCount[i]);
			}
			return dic;
		}
	}

	#endregion
}
