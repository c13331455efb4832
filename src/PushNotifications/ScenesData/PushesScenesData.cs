using System.Collections.Generic;

namespace PushNotifications.ScenesData
{
	/// <summary>
	/// The reminders' times of every world, one model per notification type. PushManager fills it
	/// and keeps it in prefs; null until PushManager has loaded it.
	/// </summary>
	public class PushesScenesData
	{
		private static readonly PushesScenesData instance = new PushesScenesData();

		public List<ConcretePushSceneModel> AllPushesList;

		public static PushesScenesData GetInstance()
		{
			return instance;
		}
	}
}
