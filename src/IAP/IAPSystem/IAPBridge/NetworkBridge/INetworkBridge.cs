using System;
using System.Collections.Generic;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
	/// <summary>
	/// The game server's order routes: each request's answer comes back through its event.
	/// </summary>
	public interface INetworkBridge
	{
		event Action<WebRequestPost.WebRequestCallBackResult> BuySendComplete;
		event Action<string> GetAllOrdersComplete;
		event Action ConsumeFinish;

		int SendBuyToLocalServer(Dictionary<string, string> requestDictionary);
		void GetAllOrders(Dictionary<string, string> requestDictionary);
		void SendConsumeToLocalServer(Dictionary<string, string> requestDictionary);
	}
}
