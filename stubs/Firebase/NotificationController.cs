// Stands in for the local notifications plugin's NotificationController, the SDK side that the
// game's PushNotificationManager schedules its reminders through. Nothing is shown: scheduled
// notifications are kept in NotificationController.scheduled, one per id, where a test can read them.
using System.Collections.Generic;
using UnityEngine;

public static class NotificationController
{
    public sealed class Action
    {
    }

    public sealed class Notification
    {
        public int id;
        public long delayMs;
        public string title;
        public string message;
    }

    public static readonly List<Notification> scheduled = new List<Notification>();

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel, params Action[] actions)
    {
        CancelNotification(id);
        scheduled.Add(new Notification { id = id, delayMs = delayMs, title = title, message = message });
    }

    public static void CancelNotification(int id)
    {
        scheduled.RemoveAll(n => n.id == id);
    }

    /// <summary>Clears the notifications shown in the tray: none are ever shown here.</summary>
    public static void ClearNotifications()
    {
    }
}
