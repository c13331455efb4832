namespace IAPSystem
{
	/// <summary>
	/// The type of IapManagerData.State. Nothing sets or reads that field yet, so it keeps its
	/// default, None; ReadyToBuy and CurIapItem carry the manager's progress.
	/// </summary>
	public enum IapManagerState
	{
		None
	}
}
