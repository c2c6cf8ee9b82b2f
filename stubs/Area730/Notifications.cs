// Stand-in for Area730 Android local notifications (Area730.Notifications): prints what is scheduled or cancelled.
using System;

namespace Area730.Notifications
{
    public class Notification
    {
        internal int id;
        internal string title;
        internal string body;
        internal long delayMs;
        internal bool repeating;
    }

    public class NotificationBuilder
    {
        private readonly Notification notification = new Notification();

        public NotificationBuilder(int id, string title, string body)
        {
            notification.id = id;
            notification.title = title;
            notification.body = body;
        }

        /// <summary>
        /// These setters ignore their argument and only return the builder, unlike the plugin,
        /// which passes each one on to the Android notification.
        /// </summary>
        public NotificationBuilder setTicker(string ticker) { return this; }
        public NotificationBuilder setDefaults(int flags) { return this; }
        public NotificationBuilder setAlertOnlyOnce(bool flag) { return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { return this; }
        public NotificationBuilder setSmallIcon(string iconName) { return this; }
        public NotificationBuilder setLargeIcon(string iconName) { return this; }
        public NotificationBuilder setColor(string color) { return this; }

        public NotificationBuilder setDelay(long delayMs)
        {
            notification.delayMs = delayMs;
            return this;
        }

        public NotificationBuilder setRepeating(bool isRepeating)
        {
            notification.repeating = isRepeating;
            return this;
        }

        public Notification build()
        {
            return notification;
        }
    }

    public static class AndroidNotifications
    {
        /// <summary>
        /// Only prints a line; nothing is scheduled on the device, unlike the plugin.
        /// </summary>
        public static void scheduleNotification(Notification notification)
        {
            Console.WriteLine("[Notifications] schedule #" + notification.id + " in " + notification.delayMs / 1000 + "s"
                + (notification.repeating ? " (repeating)" : "") + ": " + notification.title + " - " + notification.body);
        }

        public static void clearAll()
        {
            Console.WriteLine("[Notifications] clearAll");
        }

        public static void cancelAll()
        {
            Console.WriteLine("[Notifications] cancelAll");
        }
    }
}
