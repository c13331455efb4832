using IAPSystem.IapTypes;

namespace IAPSystem
{
	/// <summary>
	/// The device's store: set up billing, buy a product and consume it once it is rewarded.
	/// </summary>
	public interface IIapNativeAndroid
	{
		void Init();
		void TryFullyInit();
		void Buy(IapType type);
		void Consume(IapType type);
	}
}
