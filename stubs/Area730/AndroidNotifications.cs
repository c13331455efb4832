// Stand-in for the Area730 local notifications plug-in: nothing reaches a device here. Scheduled
// notifications are kept in a list (AndroidNotifications.Scheduled, for tests) with the simulated
// time they fall due; each schedule, cancel and clear is written to the log.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Area730.Notifications
{
    public class NotificationInstance
    {
        public int id { get; internal set; }
        public string title { get; internal set; }
        public string body { get; internal set; }
        public string ticker { get; internal set; }
        public int defaults { get; internal set; }
        public bool alertOnlyOnce { get; internal set; }
        public long delay { get; internal set; }          // milliseconds
        public bool autoCancel { get; internal set; }
        public string smallIcon { get; internal set; }
        public string largeIcon { get; internal set; }
        public float dueTime { get; internal set; }       // Time.unscaledTime when it shows
        internal NotificationInstance Copy() { return (NotificationInstance)MemberwiseClone(); }
    }

    public class NotificationBuilder
    {
        readonly NotificationInstance n;

        public NotificationBuilder(int id, string title, string body) { n = new NotificationInstance { id = id, title = title, body = body }; }

        public NotificationBuilder setTicker(string ticker) { n.ticker = ticker; return this; }
        public NotificationBuilder setDefaults(int defaults) { n.defaults = defaults; return this; }
        public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce) { n.alertOnlyOnce = alertOnlyOnce; return this; }
        public NotificationBuilder setDelay(long delayMs) { n.delay = delayMs; return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { n.autoCancel = autoCancel; return this; }
        public NotificationBuilder setSmallIcon(string smallIcon) { n.smallIcon = smallIcon; return this; }
        public NotificationBuilder setLargeIcon(string largeIcon) { n.largeIcon = largeIcon; return this; }

        public NotificationInstance build() { return n.Copy(); }
    }

    public static class AndroidNotifications
    {
        static readonly List<NotificationInstance> scheduled = new List<NotificationInstance>();

        /// <summary>What is scheduled or shown and not yet cancelled or cleared, for tests.</summary>
        public static ReadOnlyCollection<NotificationInstance> Scheduled { get; } = scheduled.AsReadOnly();

        // A new notification with the id of an earlier one replaces it.
        public static void scheduleNotification(NotificationInstance notification)
        {
            scheduled.RemoveAll(x => x.id == notification.id);
            notification.dueTime = Time.unscaledTime + notification.delay / 1000f;
            scheduled.Add(notification);
            Debug.Log("AndroidNotifications: scheduled #" + notification.id + " \"" + notification.title + "\" in " + notification.delay / 1000 + " s");
        }

        // Cancels what has not shown yet.
        public static void cancelAll()
        {
            int n = scheduled.RemoveAll(x => x.dueTime > Time.unscaledTime);
            Debug.Log("AndroidNotifications: cancelled " + n + " pending notification(s)");
        }

        // Clears what has already shown.
        public static void clearAll()
        {
            int n = scheduled.RemoveAll(x => x.dueTime <= Time.unscaledTime);
            Debug.Log("AndroidNotifications: cleared " + n + " shown notification(s)");
        }
    }
}
