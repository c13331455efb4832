using IAPSystem.IapTypes;

namespace IAPSystem
{
	/// <summary>
	/// A shop entry that can be bought: its store product, its storage path and its sid.
	/// CreateIapItem turns it into the IapItem of one purchase.
	/// </summary>
	public interface IIapItem
	{
		IapType GetIapType();
		string GetPath();
		string GetSid();
	}
}
