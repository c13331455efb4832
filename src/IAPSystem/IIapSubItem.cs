namespace IAPSystem
{
	/// <summary>
	/// An entry inside a sale: GetSubSid becomes the purchase's ActionSubId.
	/// </summary>
	public interface IIapSubItem
	{
		string GetSubSid();
	}
}
