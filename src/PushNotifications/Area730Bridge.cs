/*
 * Static wrapper over the Area730 Android notifications API. Shedule builds one auto-cancelling
 * notification and schedules it after a delay. The other two methods clear shown notifications and
 * cancel scheduled ones.
 */
using Area730.Notifications;

namespace PushNotifications
{
    public class Area730Bridge
    {
        /// <summary>
        /// Incremented after each scheduled notification, so each gets a new id within the process.
        /// It starts again from 0 whenever static state is reset.
        /// </summary>
        private static int Id = 0;

        //test
        public static void CancelAllSample()
        {
            AndroidNotifications.cancelAll();
        }

        public static void ClearAllSample()
        {
            AndroidNotifications.clearAll();
        }

        public static void Shedule(int time, string title, string message, string shortMessage, string iconSmallName, string iconLargeName)
        {
            int id = Id;
            // Converts seconds to milliseconds, so 3600 becomes 3600000.
            long delay = time * 1000;
            var builder = new NotificationBuilder(id, title, message)
                .setTicker(shortMessage)
                .setDefaults(-1)
                .setAlertOnlyOnce(true)
                .setDelay(delay)
                .setAutoCancel(true)
                .setSmallIcon(iconSmallName)
                .setLargeIcon(iconLargeName);

            AndroidNotifications.scheduleNotification(builder.build());
            Id++;
        }
    }
}
