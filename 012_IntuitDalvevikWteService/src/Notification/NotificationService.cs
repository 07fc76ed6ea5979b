/*
 * Gives callers access to the notification engine through one shared instance whose methods log
 * and swallow every exception, returning empty or default results instead. Refresh is the only
 * path that contacts the server; GetNotification reads the local file with dismissed messages
 * filtered out.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Notification.ViewModel;
using System;
using System.Collections.Generic;
using System.Security;

namespace Intuit.Dalvevik.Wte.Service.Notification
{
    public class NotificationService : INotificationService
    {
        private static NotificationService instance;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static NotificationService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NotificationService();
                }
                return instance;
            }
        }
        /// <summary>
        /// The count is copied to the view model after GetNotifications, because the engine
        /// recomputes it while saving the server response; if nothing was saved, the previous count
        /// is pushed again.
        /// </summary>
        public List<Message> Refresh()
        {
            List<Message> messages = new List<Message>();
            try
            {
                messages = NotificationEngine.Instance.GetNotifications();
                NotificationViewModel.Instance.NotificationCount = NewNotificationsCount();
            }
            catch(Exception e)
            {
                Logger.Instance().Info(e);
            }
            return messages;
        }

        public void Dismiss(Message notification)
        {
            try
            {
                 NotificationEngine.Instance.DismissNotification(notification);
            }catch(Exception e)
            {
                Logger.Instance().Info(e);
            }
        }

        public List<Message> GetNotification()
        {
            List<Message> messages = new List<Message>();
            try
            {
                messages = NotificationEngine.Instance.GetLocalNotifications(true);
            }catch(Exception e)
            {
                Logger.Instance().Info(e);
            }
            return messages;
        }

        /// <summary>
        /// Always returns true, whether or not the engine managed to mark the message.
        /// </summary>
        public bool ReadNotifications(Message notification)
        {
            try
            {
                NotificationEngine.Instance.ReadNotification(notification);
            }catch(Exception e)
            {
                Logger.Instance().Info(e);
            }
            return true;
        }
        /// <summary>
        /// Returns the engine's cached count, or an empty string if reading it throws.
        /// </summary>
        public string NewNotificationsCount()
        {
            string counterValue = string.Empty;
            try
            {
                counterValue = NotificationEngine.Instance.NewNotificationCount();
            }catch(Exception e)
            {
                Logger.Instance().Info(e);
            }
            return counterValue;
        }
    }
}
