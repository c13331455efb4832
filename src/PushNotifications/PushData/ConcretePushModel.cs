/*
 * Pairs a notification type with BestTime, its delay in seconds from now.
 */
namespace PushNotifications.PushData
{
	public class ConcretePushModel
	{
		public NotificationType NotificationType;
		public int BestTime;
	}
}
