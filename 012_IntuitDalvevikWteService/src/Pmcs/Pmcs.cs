/*
 * Filters locally stored notifications by feature name. Configuration entries act as switches that
 * FeatureState reads; the other entries are messages that GetFeatureNotifications returns.
 * displayBlockingFeatureNotification shows those messages through an alert command when
 * checkDisplay finds them due by display count, and it stores a count for each one. The two
 * lookups catch exceptions and return an empty list or the caller's default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Notification;
using Message = Intuit.Dalvevik.Wte.Service.Notification.Message;
using static Intuit.Dalvevik.Wte.UseCase.UseCaseMeditor;

namespace Intuit.Dalvevik.Wte.Service.Pmcs
{
    public class Pmcs
    {
        /// <summary>
        /// Returns the display notifications for a feature. An entry is kept only if its feature
        /// contains the requested name and it is not a configuration entry; any exception gives an
        /// empty list.
        /// </summary>
        public static List<Message> GetFeatureNotifications(string feature)
        {
            bool loadRemote = false;
            List<Message> notifications = new List<Message>();

            try
            {
                notifications = NotificationEngine.Instance.GetLocalNotifications(loadRemote);

                // remove all items not approved for display from list

                notifications.RemoveAll(
                    delegate (Message notif)
                    {
                        return (!notif.feature.Contains(feature) || notif.configuration);
                    }
                    );
            }
            catch (Exception e)
            {
                Logger.Instance().Info(e);
                return new List<Message>();
            }
            return notifications;
        }


        /// <summary>
        /// Reads the first configuration entry that matches the feature. Its miscPayload must be
        /// JSON mapping Enabled to a bool, so {"Enabled":false} returns false. With no match, a
        /// parse failure or a missing Enabled key (the indexer throws), defaultBehaviour is
        /// returned.
        /// </summary>
        public static bool FeatureState(string feature, bool defaultBehaviour)
        {
            bool loadRemote = false;
            List<Message> notifications = new List<Message>();
            try
            {
                notifications = NotificationEngine.Instance.GetLocalNotifications(loadRemote);
                notifications.RemoveAll(
                    delegate (Message notif)
                    {
                        return (!notif.feature.Contains(feature) || !notif.configuration);
                    }
                    );
                if (notifications.Count > 0)
                {
                    var miscData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, bool>>(notifications[0].miscPayload);
                    if (miscData["Enabled"]) { return true; }
                    if (!miscData["Enabled"]) { return false; }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Info(e);
                return defaultBehaviour;
            }
            return defaultBehaviour;
        }

        /// <summary>
        /// A notification is due when its count is a multiple of the step and fewer than
        /// maxDisplayNumber steps have passed. For example, with step 3 and max 2, counts 0 and 3
        /// show, 4 does not, and 6 gives 6/3 = 2, which is not below 2, so it stops.
        /// </summary>
        private static bool checkDisplay(Message notification)
        {
            float stepNum = notification.displayStepNumber;
            float maxDisps = notification.maxDisplayNumber;
            float actualDisp = notification.localFeatureDisplayCount;

            if ((int)(actualDisp % stepNum) == 0 && actualDisp / stepNum < maxDisps)
            {
                return true;
            }
            return false;
        }


        public static void displayBlockingFeatureNotification(string feature, string customTitle = "Notification")
        {
            List<Message> notifications = GetFeatureNotifications(feature);

            foreach (Message notification in notifications)
            {
                string notifText = string.Empty;
                string notifTitle = customTitle;

                if (checkDisplay(notification))
                {
                    notifText = notification.message.Replace("\\n", "\r\n");
                    // The notification's own title replaces the caption only when the caller left
                    // the default Notification title.
                    if (notification.title != string.Empty && notifTitle == "Notification")
                    {
                        notifTitle = notification.title;
                    }
                }

                // This runs for every matching notification, whether or not it is due this time.
                NotificationEngine.Instance.StoreNewCount(notification);

                if (notifText != string.Empty)
                {
                    AlertEventArgs args = new AlertEventArgs(notifText, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    args.Caption = notifTitle;
                    CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", null, args);
                }
            }
        }
    }
}
