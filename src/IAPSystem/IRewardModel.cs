using System.Collections.Generic;

namespace IAPSystem
{
	/// <summary>
	/// Reads the reward of a storage path as a map of item sid to count.
	/// </summary>
	public interface IRewardModel
	{
		Dictionary<int, int> GetRewardDic(string path, BonusLvlData bonusData = null);
		Dictionary<int, int> GetAdditionalRewardDic(string path, Dictionary<int, int> curReward);
	}
}
