// Stands in for the Android local-notification plugin (global Notifications): keeps and prints what is scheduled.
using System.Collections.Generic;
using UnityEngine;

public static class Notifications {
    /// <summary>The notifications scheduled since the last clear (delay in the caller's units: minutes).</summary>
    public static readonly List<(int id, long delay, string title, string message)> scheduled = new List<(int, long, string, string)>();
    static int lastUID;

    public static void ClearLocalNotifications() {
        Debug.Log("Notifications: clear " + scheduled.Count);
        scheduled.Clear();
    }

    public static int NotificationUID() => ++lastUID;

    public static void RequestPermission() => Debug.Log("Notifications: ask permission to notify");

    public static void ScheduleLocalNotificationAndroid(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon) {
        Debug.Log("Notifications: #" + id + " in " + delay + ": " + title + " - " + message);
        scheduled.Add((id, delay, title, message));
    }
}
