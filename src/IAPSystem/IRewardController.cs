using System.Collections.Generic;
using IAP.IAPSystem.IAPBridge.NetworkBridge;

namespace IAPSystem
{
	/// <summary>
	/// Grants the rewards of the orders the server confirmed and lists them for the consume report.
	/// </summary>
	public interface IRewardController
	{
		void GetReward(string ordersData);
		IEnumerable<ConsumeData> GetRewardList();
		void GetRewardFromEditor(IapItem item);
	}
}
