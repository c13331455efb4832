/*
 * Singleton push filter that ignores its input and returns a new empty list, so no unit ever
 * passes through it.
 */
using System.Collections.Generic;

namespace PushNotifications
{
	public class MiningPushConditionals : IPushConditional
	{
		private static readonly MiningPushConditionals instance;

		static MiningPushConditionals()
		{
			instance = new MiningPushConditionals();
		}

		private MiningPushConditionals()
		{
		}

		public static MiningPushConditionals Instance
		{
			get{ return instance; }
		}

		public List<Unit> UpdateListWithConditions(List<Unit> unitList)
		{
			return new List<Unit> ();
		}
	}
}
