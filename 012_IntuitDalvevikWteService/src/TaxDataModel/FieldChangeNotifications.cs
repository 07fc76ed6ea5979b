using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using System.Windows.Threading;
using System.Windows;
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Notification service to send field changed notification to clients.
    /// </summary>
    public class FieldChangeNotifications : IFieldChangeNotifications
    {
        /// <summary>
        /// Map of handlers that needs field change notification.
        /// </summary>
        private Dictionary<string, List<Action<string, string, int>>> myActionMap;

        /// <summary>
        /// The subscribed to TDMS
        /// </summary>
        private bool subscribedToTDMS;

        /// <summary>
        /// Add handler.
        /// </summary>
        /// <param name="formId">The form id.</param>
        /// <param name="fieldId">The field id.</param>
        /// <param name="elementIndex">Index of the element.</param>
        /// <param name="handler">The handler.</param>
        public void AddNotification(string formId, string fieldId, int elementIndex, Action<string, string, int> handler)
        {
            // A null handler is ignored without error.
            if (handler == null)
            {
                return;
            }

            // Example key: form "A", field "B", index 0 gives "A.B.0".
            string keyHash = GetKeyHash(formId, fieldId, elementIndex);

            if (!ActionMap.ContainsKey(keyHash))
            {
                // A new key is the point where the service subscription is made. Repeated calls
                // are harmless because of the subscribed flag.
                ActionMap[keyHash] = new List<Action<string, string, int>>();

                // If the keyHash is not present, we haven't subscribed to TDMS changed event.
                SubscribeToFieldChangedNotification();
            }

            // Add this handler to correct field handler list if not already added.
            if (!ActionMap[keyHash].Contains(handler))
            {
                // A handler is stored at most once per key, so it runs once per change.
                ActionMap[keyHash].Add(handler);
            }
        }

        /// <summary>
        /// Removes the notification.
        /// </summary>
        /// <param name="formId">The form id.</param>
        /// <param name="fieldId">The field id.</param>
        /// <param name="elementIndex">Index of the element.</param>
        /// <param name="handler">The handler.</param>
        public void RemoveNotification(string formId, string fieldId, int elementIndex, Action<string, string, int> handler)
        {
            string keyHash = GetKeyHash(formId, fieldId, elementIndex);

            // Removing a handler that was never added does nothing.
            if (ActionMap.ContainsKey(keyHash) && ActionMap[keyHash].Contains(handler))
            {
                ActionMap[keyHash].Remove(handler);

                // Emptied keys are dropped, so an empty map means no listeners and the service
                // event can be released.
                if (ActionMap[keyHash].Count == 0)
                {
                    ActionMap.Remove(keyHash);

                    if (ActionMap.Keys.Count == 0)
                    {
                        UnsubscribeFromFieldChangedNotification();
                    }
                }
            }
        }

        /// <summary>
        /// Removes all notifications.
        /// </summary>
        public void RemoveAllNotifications()
        {
            // The service event is released first so that no change arrives while the lists are
            // being cleared.
            UnsubscribeFromFieldChangedNotification();

            foreach (string key in ActionMap.Keys)
            {
                ActionMap[key].Clear();
            }

            ActionMap.Clear();
        }

        /// <summary>
        /// Gets the action map.
        /// </summary>
        /// <value>The action map.</value>
        private Dictionary<string, List<Action<string, string, int>>> ActionMap
        {
            get
            {
                if (myActionMap == null)
                {
                    myActionMap = new Dictionary<string, List<Action<string, string, int>>>();
                }
                return myActionMap;
            }
        }

        /// <summary>
        /// Subscribes to field changed notification.
        /// </summary>
        private void SubscribeToFieldChangedNotification()
        {
            if (!subscribedToTDMS)
            {
                // The flag below is set even when the service cannot be resolved. Later calls then
                // do not retry until an unsubscribe resets it.
                ITaxDataModelService tdms = Ioc.TryResolve<ITaxDataModelService>();

                if (tdms != null)
                {
                    tdms.FieldChanged += new EventHandler<FieldChangedEventArgs>(tdms_FieldChanged);
                }

                subscribedToTDMS = true;
            }
        }

        /// <summary>
        /// Unsubscribes the field changed notification.
        /// </summary>
        private void UnsubscribeFromFieldChangedNotification()
        {
            if (subscribedToTDMS)
            {
                ITaxDataModelService tdms = Ioc.TryResolve<ITaxDataModelService>();

                if (tdms != null)
                {
                    tdms.FieldChanged -= new EventHandler<FieldChangedEventArgs>(tdms_FieldChanged);
                }

                subscribedToTDMS = false;
            }
        }

        /// <summary>
        /// Handles the FieldChanged event of the tdms control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Intuit.Dalvevik.Wte.Service.TaxDataModel.FieldChangedEventArgs"/> instance containing the event data.</param>
        private void tdms_FieldChanged(object sender, FieldChangedEventArgs e)
        {
            string keyHash = GetKeyHash(e.FormId, e.FieldId, e.ElementIndex);

            if (ActionMap.ContainsKey(keyHash))
            {
                // Handlers are queued on the UI dispatcher at SystemIdle priority. They run after
                // this event returns, not inline.
                foreach (Action<string, string, int> handler in ActionMap[keyHash])
                {
                    System.Windows.Application current = System.Windows.Application.Current;

                    // Without a WPF application no handler is queued, including the remaining ones
                    // for this key.
                    if (current == null)
                    {
                        return;
                    }

                    // Run the notification on main thread.
                    current.Dispatcher.BeginInvoke(handler, DispatcherPriority.SystemIdle, new object[] { e.FormId, e.FieldId, e.ElementIndex });
                }
            }
        }

        /// <summary>
        /// Gets the key hash.
        /// </summary>
        /// <param name="formID">The form ID.</param>
        /// <param name="fieldID">The field ID.</param>
        /// <param name="elementIndex">Index of the element.</param>
        /// <returns></returns>
        private static string GetKeyHash(string formID, string fieldID, int elementIndex)
        {
            // Field ids that contain dots can produce the same key for different triples.
            return string.Format("{0}.{1}.{2}", formID, fieldID, elementIndex);
        }
    }
}
