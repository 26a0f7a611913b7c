// Stand-in for the UTNotifications device-notification plug-in: scheduling records and prints the
// notification instead of posting it to a device.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class Manager
    {
        public static readonly Manager Instance = new Manager();
        public readonly List<string> Scheduled = new List<string>();

        public void Initialize()
        {
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text)
        {
            string note = "in " + triggerInSeconds + "s: " + title + " - " + text;
            Scheduled.Add(note);
            Console.WriteLine("[Notification] " + note);
        }
    }
}
