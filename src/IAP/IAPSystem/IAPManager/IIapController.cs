using IAPSystem;

namespace IAP.IAPSystem.IAPManager
{
	/// <summary>
	/// Takes a paid order to the game server and back to its reward.
	/// </summary>
	public interface IIapController
	{
		void TrySendRequestFromStartGame();
		void OnBuyComplete(IapOrderItem orderItem, IapItem iapItem);
		void BuyEditor(IapItem item);
	}
}
