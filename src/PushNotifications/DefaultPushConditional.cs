/*
 * Singleton push filter that applies no condition. It returns the same list instance it receives,
 * so any change to the result also changes the input.
 */
using System.Collections.Generic;

namespace PushNotifications
{
	public class DefaultPushConditional : IPushConditional
	{
		private static readonly DefaultPushConditional instance;

		static DefaultPushConditional()
		{
			instance = new DefaultPushConditional();
		}

		private DefaultPushConditional()
		{
		}

		public static DefaultPushConditional Instance
		{
			get{ return instance; }
		}

		public List<Unit> UpdateListWithConditions(List<Unit> unitList)
		{
			return unitList;
		}
	}
}
