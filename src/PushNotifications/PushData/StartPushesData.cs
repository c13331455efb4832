/*
 * Singleton that builds the list of notifications to schedule. CreateData resets PushesList, then
 * adds each unit-based type recorded in PushesScenesData with its delay until the best time across
 * worlds. Types whose time has already passed are skipped with a warning. It then adds or updates
 * the timer types: the every-day bonus until UnixTime's twelve-hour mark, plus fixed six-hour and
 * three-day pushes. DisabledNotificationTypes starts empty and is replaced wholesale by
 * UpdateDisabledList.
 */
using System.Collections.Generic;
using System.Linq;
using PushNotifications.ScenesData;

namespace PushNotifications.PushData
{
	public class StartPushesData
	{
		private static readonly StartPushesData instance;

		static StartPushesData()
		{
			instance = new StartPushesData();
		}

		private StartPushesData()
		{
			DisabledNotificationTypes = new List<VisualNotificationType>();
		}

		public static StartPushesData Instance
		{
			get{ return instance; }
		}

		/// <summary>
		/// Stays null until CreateData runs. GetModel and AddToList read it, so they need
		/// CreateData to have been called first.
		/// </summary>
		public List<ConcretePushModel> PushesList;
		public List<VisualNotificationType> DisabledNotificationTypes;

		public void UpdateDisabledList(List<VisualNotificationType> disabledList)
		{
			// Stores the caller's list reference, so later changes the caller makes to that list
			// also change this list.
			DisabledNotificationTypes = disabledList;
		}

		private void CreatePushList()
		{
			PushesList = new List<ConcretePushModel>();
		}

		private ConcretePushModel CreateConcretePushModel(int bestTime, NotificationType notType)
		{
			ConcretePushModel model = new ConcretePushModel()
			{
				BestTime = bestTime,
				NotificationType = notType,
			};
			return model;
		}

		private void CreateBasicPushesData()
		{
			if (PushesScenesData.GetInstance().AllPushesList == null)
				return;
			foreach (ConcretePushSceneModel curScenePush in PushesScenesData.GetInstance().AllPushesList)
			{
				int bestAllTime = curScenePush.GetBestTimeForAllWorlds();
				NotificationType curType = curScenePush.NotificationType;
				int nowTime = UnixTime.instance.GetNowTimeLocal();
				// Turns an absolute time into a delay. For example, a best time of 5000 with now
				// at 4000 gives 1000 seconds. A type with no world entries gets 0 as its best
				// time, which becomes negative here and is skipped.
				int bestTime = bestAllTime - nowTime;
				if (bestTime < 0)
				{
					CustomLogger.DebugLogger.Warning(this, "[" + curScenePush.NotificationType + "]: " + bestTime,
						CustomLogger.LogColor.Cyan);
					continue;
				}

				ConcretePushModel model = CreateConcretePushModel(bestTime, curType);
				// Uses Add directly, not AddToList, so a type that appears twice in AllPushesList
				// gets two entries.
				PushesList.Add(model);
			}
		}

		private void AddEveryDayBonus()
		{
			int everyDayTime = UnixTime.instance.GetTwelveHoursThisOrNextDay();
			int bestTime = everyDayTime - UnixTime.instance.GetNowTimeLocal();
			// A negative delay means the target has already passed, so no bonus push is added.
			if (bestTime < 0)
			{
				return;
			}

			ConcretePushModel model = CreateConcretePushModel(bestTime, NotificationType.EveryDayBonus);
			AddToList(model);
		}

		private void AddSixHoursLater()
		{
			// 6*60*60 = 21600 seconds.
			ConcretePushModel model = CreateConcretePushModel(6*60*60, NotificationType.SixHoursLater);
			AddToList(model);
		}

		private void AddThreeDaysLater()
		{
			// 3*24*60*60 = 259200 seconds.
			ConcretePushModel model = CreateConcretePushModel(3*24*60*60, NotificationType.ThreeDaysLater);
			AddToList(model);
		}

		private ConcretePushModel GetModel(NotificationType notType)
		{
			return PushesList.FirstOrDefault(curPush => curPush.NotificationType == notType);
		}

		/// <summary>
		/// Keeps at most one entry per type from this path. An existing entry gets the new delay
		/// instead of a second entry being added.
		/// </summary>
		private void AddToList(ConcretePushModel model)
		{
			ConcretePushModel similar = GetModel(model.NotificationType);

			if (similar == null)
			{
				PushesList.Add(model);
			}
			else
			{
				similar.BestTime = model.BestTime;
			}
		}

		private void CreateSpecialPushesData()
		{
			List<NotificationType> specialList = NotificationTypeExtension.GetSpecialListTypes(true);

			foreach (NotificationType notTypeTypes in specialList)
			{
				switch (notTypeTypes)
				{
					case NotificationType.EveryDayBonus:
						AddEveryDayBonus();
						break;
					case NotificationType.SixHoursLater:
						AddSixHoursLater();
						break;
					case NotificationType.ThreeDaysLater:
						AddThreeDaysLater();
						break;
					case NotificationType.Null:
						break;
					default:
						// Reached only if IsSpecial starts returning true for a type that has no
						// case here.
						throw new System.ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Order matters. The list must exist before either fill step, and the special step runs
		/// last so it can update entries already present.
		/// </summary>
		public void CreateData()
		{
			CreatePushList();
			CreateBasicPushesData();
			CreateSpecialPushesData();
		}
	}
}
