/*
 * Returns fixed results: GetRewardDic gives a new empty dictionary and GetAdditionalRewardDic
 * returns the dictionary passed in; path and bonus are not read.
 */
using System.Collections.Generic;

namespace IAPSystem
{
	public class RewardModel : IRewardModel
	{
		private const string AdditionalReward = "extra";

		public RewardModel()
		{
		}

		public Dictionary<int, int> GetRewardDic(string path, BonusLvlData bonusData = null)
		{
			var outputDictionary = new Dictionary<int, int>();

			return outputDictionary;
		}

		public Dictionary<int, int> GetAdditionalRewardDic(string path, Dictionary<int, int> curReward)
		{
			return curReward;
		}
	}
}
