/*
 * Initializes the notification manager on Awake, then schedules a reminder titled with the product
 * name.
 */
using UnityEngine;

public class NotificationHandler : MonoBehaviour
{
    void Awake()
    { 

        UTNotifications.Manager.Instance.Initialize();
        UTNotifications.Manager.Instance.ScheduleNotification(86400, ProjectSelector.instance.ProductName, "Can you pop all bubbles?");

    }
}
