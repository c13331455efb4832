/*
 * Saves each completed store purchase as a buy request and sends every saved request to the
 * server. After the last reply it fetches all orders, grants their rewards and sends a consume
 * request. _buyCountElements is fixed from the saved list's size at send time, and
 * _curCountElements counts replies, so two saved requests start the order fetch on the second
 * reply. _isBusyNow is set when a purchase starts a round and is cleared only by the bridge's
 * consume-finished event, so new purchases are blocked until then.
 */
using System.Collections.Generic;
using CustomLogger;
using IAP.IAPSystem.IAPBridge.NetworkBridge;
using IAPSystem;

namespace IAP.IAPSystem.IAPManager
{
    public class IapController : IIapController
    {
        private readonly IIapSaveController _saveController;
	    private readonly INetworkBridge _networkBridge;
	    private readonly IRewardController _rewardController;

        /// <summary>
        /// Number of buy requests sent in the current round; compared with _curCountElements to
        /// detect the last reply.
        /// </summary>
        private int _buyCountElements;
        private int _curCountElements;

        private bool _isBusyNow;

	    public IapController()
	    {
		    _saveController = new IapSaveController();
		    _networkBridge = new NetworkBridge();
		    _rewardController = new RewardController();
		    
		    // Handlers are attached here, before any send, so replies raised by the bridge have a
		    // listener.
		    _networkBridge.BuySendComplete += NetworkBridgeOnBuySendComplete;
		    _networkBridge.GetAllOrdersComplete += NetworkBridgeOnGetAllOrdersComplete;
		    _networkBridge.ConsumeFinish += NetworkBridgeOnConsumeFinish;
	    }

	    public void TrySendRequestFromStartGame()
        {
            SendAllRequestToServer();
        }

        private void NetworkBridgeOnConsumeFinish()
        {
            _isBusyNow = false;
        }

        private void NetworkBridgeOnGetAllOrdersComplete(string s)
        {
            DebugLogger.Log(this, "NetworkBridgeOnGetAllOrdersComplete: " + s);
            _rewardController.GetReward(s);
            // The list is filled by the GetReward call above, so these two calls must stay in this
            // order.
            var consumeDataList = _rewardController.GetRewardList();
            var consumerData = NetworkBridgeHelper.ConsumeOrders(consumeDataList);
            _networkBridge.SendConsumeToLocalServer(consumerData);
        }

        private void NetworkBridgeOnBuySendComplete(WebRequestPost.WebRequestCallBackResult webRequestCallBackResult)
        {
            DebugLogger.Log(this, "NetworkBridgeOnBuySendComplete");
            _curCountElements++;
            int id = webRequestCallBackResult.Id;
            // Removes by the reply's request id, the same kind of value stored as WebRequestId
            // when the request was sent.
            _saveController.Remove(id);
            if (_curCountElements == _buyCountElements)
            {
                DebugLogger.Log(this, "_curCountElements == _buyCountElements");
                GetAllOrdersFromServer();
            }
        }

        private void GetAllOrdersFromServer()
        {
            DebugLogger.Log(this, "GetAllOrdersFromServer");
            var requestAllData = NetworkBridgeHelper.GetAllOrders();
            _networkBridge.GetAllOrders(requestAllData);
        }

        private void SendAllRequestToServer()
        {
            List<NetworkBuyRequestDic> dataList = _saveController.GetDataList();
	        // Every saved request is sent, including any left from earlier rounds, and the
	        // expected reply count includes them all.
	        _buyCountElements = dataList.Count;
            foreach (var nitem in dataList)
            {
                int requestId = _networkBridge.SendBuyToLocalServer(nitem.RequestData);
                nitem.WebRequestId = requestId;
            }
        }

        public void OnBuyComplete(IapOrderItem orderItem, IapItem iapItem)
        {
            // While a round is in progress the purchase is returned from without being saved or
            // sent.
            if (_isBusyNow)
            {
                return;
            }

            DebugLogger.Log(this, "OnBuyComplete");
            _isBusyNow = true;
            // Resets the reply counter before the new send round.
            _curCountElements = 0;
            var orderItemDictionary = NetworkBridgeHelper.GetLocalServeyBuyRequestDic(orderItem, iapItem);
            _saveController.AddSaveData(orderItemDictionary);
            DebugLogger.Log(this, "AddToSaveDicComplete");
            SendAllRequestToServer();
        }

	    public void BuyEditor(IapItem item)
	    {
		    _rewardController.GetRewardFromEditor(item);
	    }
    }
}
