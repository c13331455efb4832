using IAPSystem.IapTypes;

namespace IAPSystem
{
	/// <summary>
	/// An entry that also shows a crossed-out price: the store product that price comes from.
	/// </summary>
	public interface IIapOldPrice
	{
		IapType GetOldPriceType();
	}
}
