/*
 * Singleton push filter that keeps units whose crafted timestamp is at least 1800 seconds after
 * UnixTime's now. With now at 1000, crafted 2800 is kept because the difference is exactly 1800,
 * and 2799 is dropped. Input order is kept.
 */
using System.Collections.Generic;
using System.Linq;

namespace PushNotifications
{
	public class DecorPushConditionals : IPushConditional
	{
		private const int BlockedTime = 1800;
		private static readonly DecorPushConditionals instance;

		static DecorPushConditionals()
		{
			instance = new DecorPushConditionals();
		}

		private DecorPushConditionals()
		{
		}

		public static DecorPushConditionals Instance
		{
			get{ return instance; }
		}

		public List<Unit> UpdateListWithConditions(List<Unit> unitList)
		{
			int nowTime = UnixTime.instance.GetNowTime();

			return unitList
				.Select(unit => new { unit, timeLeft = unit.crafted })
				.Select(a => new {a, differenceTime = a.timeLeft - nowTime})
				.Where(a => a.differenceTime >= BlockedTime)
				.Select(a => a.a.unit)
					.ToList();
		}
	}
}
