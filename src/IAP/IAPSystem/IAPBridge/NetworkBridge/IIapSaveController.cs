using System.Collections.Generic;
using IAPSystem;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
	/// <summary>
	/// The order checks not yet answered by the server, kept on the device.
	/// </summary>
	public interface IIapSaveController
	{
		void AddSaveData(Dictionary<string, string> requestData);
		List<NetworkBuyRequestDic> GetDataList();
		void Remove(int id);
	}
}
