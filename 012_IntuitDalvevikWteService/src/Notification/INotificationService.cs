using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Notification
{
    /// <summary>
    /// The in-product notifications: fetched from the notification service and kept in a local file.
    /// </summary>
    public interface INotificationService
    {
        List<Message> Refresh();

        void Dismiss(Message notification);

        List<Message> GetNotification();

        bool ReadNotifications(Message notification);

        string NewNotificationsCount();
    }
}
