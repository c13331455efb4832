namespace IAPSystem
{
	/// <summary>
	/// An entry that may carry a bonus level; while IsBonusLvlNow is true the purchase records
	/// GetSidPath as its BonusLvlData.
	/// </summary>
	public interface IIapBonus
	{
		bool IsBonusLvlNow();
		string GetSidPath();
	}
}
