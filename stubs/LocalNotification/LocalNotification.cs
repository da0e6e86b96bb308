// Plain stand-in for device local notifications (lornelin.common.LocalNotification), not a device:
// keeps the pending list and logs each notification with its id, due time, title and text.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace lornelin.common
{
    public static class LocalNotification
    {
        public class Pending
        {
            public int id;
            public DateTime due;
            public string title;
            public string message;
        }

        public static readonly List<Pending> pending = new List<Pending>();

        public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true,
            bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default")
        {
            // The colour, sound, vibrate, lights, icon, sound name and channel arguments are
            // ignored here, where a device notification would use them.
            var p = new Pending { id = id, due = DateTime.Now + delay, title = title, message = message };
            pending.RemoveAll(x => x.id == id);
            pending.Add(p);
            Debug.Log($"Notification scheduled: id {id} at {p.due:yyyy-MM-dd HH:mm} \"{title}\" \"{message}\"");
        }

        public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true,
            bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default")
            => SendNotification(id, TimeSpan.FromMilliseconds(delayMs), title, message, bgColor, sound, vibrate, lights, bigIcon, soundName, channel);

        public static void CancelNotification(int id)
        {
            pending.RemoveAll(x => x.id == id);
            Debug.Log("Notification cancelled: id " + id);
        }

        public static void ClearNotifications()
        {
            Debug.Log("Notifications cleared: " + pending.Count + " pending");
            pending.Clear();
        }
    }
}
