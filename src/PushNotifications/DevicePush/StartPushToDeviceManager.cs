/*
 * Schedules a local device notification for a NotificationType. It first returns early if the
 * type's visual category is in StartPushesData's disabled list. Otherwise it picks a localized
 * message for the type, adds a fixed localized title, and passes bestTime to Area730Bridge as the
 * delay in seconds. ClearAllNotifications clears shown notifications and then cancels scheduled
 * ones.
 */
using System.Collections.Generic;
using PushNotifications.PushData;

namespace PushNotifications.DevicePush
{
	public class StartPushToDeviceManager
	{
		public static void StartDevicePush(NotificationType type, int bestTime)
		{
			if (!IsEnabled(type))
			{
				return;
			}

			string message = GetMessageText(type);
			string title = Locale.__e("flash:1408696336510");
			Area730Bridge.Shedule(bestTime, title, message, "Deepsea Story", "pushsmall", "totemlarge");
		}
        
		/// <summary>
		/// The check is by visual category, so EveryDayBonus, SixHoursLater and ThreeDaysLater,
		/// which all map to EveryDay, are switched off together.
		/// </summary>
		private static bool IsEnabled(NotificationType type)
		{
			List<VisualNotificationType> disabled = StartPushesData.Instance.DisabledNotificationTypes;
			VisualNotificationType visualType = type.GetVisualType();
			return !disabled.Contains(visualType);
		}

		public static void ClearAllNotifications()
		{
			Area730Bridge.ClearAllSample();
			Area730Bridge.CancelAllSample();
		}

		private static string GetMessageText(NotificationType type)
		{
			string devicePushMessage = string.Empty;

			switch (type)
			{
				case NotificationType.HarvestComplete:
					devicePushMessage = Locale.__e("flash:1509004964088");
					break;
				case NotificationType.EnergyIsFull:
					devicePushMessage = Locale.__e("flash:1509008098887");
					break;
				case NotificationType.AnimalsReadyToCollect:
					devicePushMessage = Locale.__e("flash:1509005432464");
					break;
				case NotificationType.BuildingCraftComplete:
					devicePushMessage = Locale.__e("flash:1509008350279");
					break;
				case NotificationType.GoldenDecorComplete:
					devicePushMessage = Locale.__e("flash:1509008576639");
					break;
				case NotificationType.EveryDayBonus:
					devicePushMessage = Locale.__e("flash:1509006194337");
					break;
				case NotificationType.SixHoursLater:
					devicePushMessage = Locale.__e("flash:1432538963543");
					break;
				case NotificationType.ThreeDaysLater:
					devicePushMessage = Locale.__e("flash:1509006391400");
					break;
				// Null leaves the message empty rather than throwing. Any value not listed here
				// throws.
				case NotificationType.Null:
					break;
				default:
					throw new System.ArgumentOutOfRangeException("type", type, null);
			}

			return devicePushMessage;
		}
	}
}
