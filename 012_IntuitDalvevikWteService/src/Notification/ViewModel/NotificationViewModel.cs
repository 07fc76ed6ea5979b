/*
 * Backs the notification panel. It fetches messages from INotificationService, filters and trims
 * them into a list, and, when the user picks one, switches to a detail view that shows the message
 * split around an embedded link. Two bool flags choose the view: PopulateNotificationList sets
 * ShowNotificationsListView true, and ShowSelectedNotificationContent sets it false. The Back and
 * Dismiss commands, the NotificationCount setter and every read of the static Instance rerun
 * PopulateNotificationList. The count badge and the panel are gated by the NotificationEnabled
 * setting.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.Security.Authentication;

namespace Intuit.Dalvevik.Wte.Service.Notification.ViewModel
{
    public class NotificationViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared instance, created on the first read of Instance. The public constructor still
        /// allows separate instances.
        /// </summary>
        static NotificationViewModel _instance;
        /// <summary>
        /// Key looked up under ConfigConst.WntaConfiguration by IsNotificationCount and
        /// ShowNotification.
        /// </summary>
        internal const string NotificationEnabled = "NotificationEnabled";

        #region Private members
        /// <summary>
        /// This is to navigate the URL used in the notification message
        /// </summary>
        private string navigateURL = string.Empty;
        
        /// <summary>
        /// This is a message containing URL and we need to navigate to a page defined in URL as a navigation link
        /// </summary>
        private string navigateURLText = string.Empty;

        /// <summary>
        /// This is remaining part after removing the link information
        /// </summary>
        string remainingPart = string.Empty;

        /// <summary>
        /// This is to populate the notification count
        /// </summary>
        string notificationCount = string.Empty;

        /// <summary>
        /// This is to manage the visiblity of notification count
        /// </summary>
        Visibility isNotificationCount = Visibility.Hidden;

        /// <summary>
        /// This is to determine if Notifications should be shown in the software
        /// </summary>
        Visibility showNotification = Visibility.Hidden;

        /// <summary>
        /// list of notification messages
        /// </summary>
        List<Message> notificationMessagesList = new List<Message>();

        /// <summary>
        /// True while the list is shown and false while a single message is shown.
        /// </summary>
        bool myShowNotificationsListView;
        /// <summary>
        /// True when the filtered list is empty or the service returned null.
        /// </summary>
        bool myNoNotifications;
        Message selectedNotification;
        /// <summary>
        /// Starts as the selected message's raw text. ExtractMessages then cuts it down to the text
        /// before the URLValue markup.
        /// </summary>
        string selectedNotificationMsg;
        string selectedNotificationMsgTitle;
        /// <summary>
        /// Target and caption of the first button not named OK, or empty when there is none.
        /// </summary>
        string selectedNotificationUrl = String.Empty;
        string selectedNotificationLinkName = String.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        public NotificationViewModel()
        {

        }

        #endregion

        #region Public members
        /// <summary>
        /// this property binds to navigation url
        /// </summary>
        public string NavigateURL
        {
            get
            {
                return navigateURL;
            }
            set
            {
                navigateURL = value;
                OnPropertyChanged("NavigateURL");
            }
        }

        /// <summary>
        /// this property binds to navigation Text
        /// </summary>
        public string NavigationText
        {
            get
            {
                return navigateURLText;
            }
            set
            {
                navigateURLText = value;
                OnPropertyChanged("NavigationText");
            }
        }

        /// <summary>
        /// this property binds to navigation link Text
        /// </summary>
        public string RemainingText
        {
            get
            {
                return remainingPart;
            }
            set
            {
                remainingPart = value;
                OnPropertyChanged("RemainingText");
            }
        }

        /// <summary>
        /// Lazily creates the shared instance and repopulates its list on every read, so each
        /// access triggers a refresh.
        /// </summary>
        public static NotificationViewModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NotificationViewModel();
                }

                _instance.PopulateNotificationList();
                return _instance;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Splits SelectedNotificationMsg around URLKey/URLValue markup. The key text goes to
        /// NavigationText, the value to NavigateURL, and the text after &lt;/URLValue&gt; to
        /// RemainingText, while SelectedNotificationMsg keeps only the text before
        /// &lt;URLValue&gt;. Example: "Read
        /// &lt;URLKey&gt;FAQ&lt;/URLKey&gt;&lt;URLValue&gt;u&lt;/URLValue&gt; now" gives
        /// NavigationText "FAQ", NavigateURL "u", RemainingText " now" and message "Read ".
        /// </summary>
        private void ExtractMessages()
        {
            // The three link parts are cleared first, so a message without markup does not show
            // the previous selection's link.
            this.NavigateURL = string.Empty;
            this.NavigationText = string.Empty;
            this.RemainingText = string.Empty;

            //This is a hack because the the message is received from another service and back end cant set different tags.
            if (SelectedNotificationMsg.Contains("<URLKey>") && SelectedNotificationMsg.Contains("<URLValue>"))
            {
                try
                {
                    // Lengths of "<URLKey>" and "<URLValue>". The closing tags are one character
                    // longer, hence the +1 terms below.
                    int urlKeyLength = 8;
                    int urlValLength = 10;
                    int startOfUR = SelectedNotificationMsg.IndexOf("<URLKey>");
                    int endOfUR = SelectedNotificationMsg.IndexOf("</URLKey>");
                    
                    // If the closing tag is missing, IndexOf returns -1 and this test fails,
                    // leaving the key markup in place.
                    if (startOfUR < endOfUR)
                    {
                        int startIndex = startOfUR + urlKeyLength;
                        NavigationText = SelectedNotificationMsg.Substring(startIndex, endOfUR - startIndex);
                        // Removes everything from <URLKey> through the 9-character </URLKey>. In
                        // the example, a start of 5 and an end of 16 give a count of 16+8-5+1 =
                        // 20.
                        SelectedNotificationMsg = SelectedNotificationMsg.Remove(startOfUR, (endOfUR + urlKeyLength) - startOfUR + 1);
                    }

                    // Searched again because the removal above shifted the text.
                    startOfUR = SelectedNotificationMsg.IndexOf("<URLValue>");
                    endOfUR = SelectedNotificationMsg.IndexOf("</URLValue>");
                    
                    if (startOfUR < endOfUR)
                    {
                        int startIndex = startOfUR + urlValLength;
                        NavigateURL = SelectedNotificationMsg.Substring(startIndex, endOfUR - startIndex);
                    }

                    // Index just past the 11-character </URLValue>. In the example, 16+10+1 = 27,
                    // which leaves " now" from the 31-character message.
                    int lenToremove = endOfUR + urlValLength + 1;
                    RemainingText = SelectedNotificationMsg.Substring(lenToremove, SelectedNotificationMsg.Length - lenToremove);
                    // Truncates at <URLValue>. In the example this leaves "Read ".
                    SelectedNotificationMsg = SelectedNotificationMsg.Remove(startOfUR, SelectedNotificationMsg.Length - startOfUR);
                }
                catch (Exception ex)
                {
                    // Substring or Remove failures caused by malformed markup are logged, and any
                    // parts already extracted are kept.
                    Logger.Instance().Error("ExtractMessages()- Failed to show the URL link to the user during the Notifcation info" + ex.Message);
                }
            }
        }

        /// <summary>
        /// gets the notifications from the notification service and populates the list
        /// </summary>
        /// 
        private void PopulateNotificationList()
        {
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.ViewModel.PopulateNotificationList().start");
            try
            {
                INotificationService notificationService = Ioc.TryResolve<INotificationService>();
                // When no service is resolved, the list and flags are left unchanged.
                if (notificationService != null)
                {
                    // Assumes empty until the fetch proves otherwise, so a null result leaves the
                    // "no notifications" state on.
                    NoNotificationsList = true;
                    NotificationMessagesList = notificationService.GetNotification();
                    if (NotificationMessagesList != null)
                    {
                        // Keeps only messages whose feature contains "All".
                        NotificationMessagesList.RemoveAll(notif => !notif.feature.Contains("All"));
                        NoNotificationsList = NotificationMessagesList == null || !NotificationMessagesList.Any();
                        if (!NoNotificationsList)
                        {
                            // At most the first three remaining messages are shown.
                            NotificationMessagesList = NotificationMessagesList.Take(3).ToList();
                        }
                    }
                    // Returning to the list view here is what makes the Back command work.
                    ShowNotificationsListView = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown.
                Logger.Instance().Info(ex);
            }
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.ViewModel.PopulateNotificationList().start");
        }
        #endregion

        public string NotificationCount
        {
            get
            {
                // The getter only ever raises the badge to Visible, for a non-empty count other
                // than "0". Nothing here hides it again.
                if (!String.IsNullOrEmpty(notificationCount) && notificationCount != "0")
                {
                    IsNotificationCount = Visibility.Visible;
                }
                return notificationCount;
            }
            set
            {
                notificationCount = value;
                // A new count also refreshes the list, so the badge and the list stay in step.
                PopulateNotificationList();
                OnPropertyChanged("NotificationCount");
            }
        }
        public Visibility IsNotificationCount
        {
            get
            {
                // When the NotificationEnabled setting is false, the badge is hidden regardless of
                // the stored value.
                if (!ConfigManager.GetBoolean(ConfigConst.WntaConfiguration, NotificationEnabled, true))
                {
                    return Visibility.Hidden;
                }
                return isNotificationCount;
            }
            set
            {
                isNotificationCount = value;
                OnPropertyChanged("IsNotificationCount");
            }
        }

        public Visibility ShowNotification
        {
            get
            {
                // Once the setting reads true, the cached field stays Visible. There is no setter,
                // so bindings are not notified of later changes.
                if (ConfigManager.GetBoolean(ConfigConst.WntaConfiguration, NotificationEnabled, true))
                {
                    showNotification = Visibility.Visible;
                }
                return showNotification;
            }
        }

        public List<Message> NotificationMessagesList
        {
            get { return notificationMessagesList; }

            set
            {
                notificationMessagesList = value;
                OnPropertyChanged("NotificationMessagesList");
            }
        }

        public bool ShowNotificationsListView
        {
            get { return myShowNotificationsListView; }

            set
            {
                myShowNotificationsListView = value;
                OnPropertyChanged("ShowNotificationsListView");
            }
        }

        public bool NoNotificationsList
        {
            get { return myNoNotifications; }

            set
            {
                myNoNotifications = value;
                OnPropertyChanged("NoNotificationsList");
            }
        }

        /// <summary>
        /// Property that holds the notification message selected by user
        /// </summary>
        public Message SelectedNotification
        {
            get { return selectedNotification; }

            // Selecting a message loads its detail before the change notification is raised. A
            // null selection is stored and nothing else happens.
            set { selectedNotification = value;
                ShowSelectedNotificationContent();
                OnPropertyChanged("SelectedNotification"); }
        }

        public string SelectedNotificationMsg
        {
            get { return selectedNotificationMsg; }

            set
            {
                selectedNotificationMsg = value;
                OnPropertyChanged("SelectedNotificationMsg");
            }
        }
        public string SelectedNotificationMsgTitle
        {
            get { return selectedNotificationMsgTitle; }

            set
            {
                selectedNotificationMsgTitle = value;
                OnPropertyChanged("SelectedNotificationMsgTitle");
            }
        }

        public string SelectedNotificationUrl
        {
            get { return selectedNotificationUrl; }

            set
            {
                selectedNotificationUrl = value;
                OnPropertyChanged("SelectedNotificationUrl");
            }
        }

        public string SelectedNotificationLinkName
        {
            get { return selectedNotificationLinkName; }

            set
            {
                selectedNotificationLinkName = value;
                OnPropertyChanged("SelectedNotificationLinkName");
            }
        }


        /// <summary>
        /// Marks the selected message as read, copies its text and title, splits out the link,
        /// picks the action button and then switches to the detail view. The copy must come before
        /// ExtractMessages, because ExtractMessages reads SelectedNotificationMsg.
        /// </summary>
        private void ShowSelectedNotificationContent()
        {
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.ViewModel.ShowSelectedNotificationContent().start");
            if (this.SelectedNotification == null)
                return;

            INotificationService notificationService = Ioc.TryResolve<INotificationService>();
            // The service is told about the read before the message is displayed.
            notificationService.ReadNotifications(SelectedNotification);
            SelectedNotificationMsg = SelectedNotification.message;
            SelectedNotificationMsgTitle = SelectedNotification.title;
            ExtractMessages();

            //Set Action Link or url button
            if ((SelectedNotification.buttons != null) && SelectedNotification.buttons.Any() && (SelectedNotification.buttons[0].name != "OK"))
            {
                // Only the first button counts, and a button named "OK" gives no action link.
                SelectedNotificationLinkName = SelectedNotification.buttons[0].name;
                SelectedNotificationUrl = SelectedNotification.buttons[0].url;
            }
            else
            {
                // Clearing both removes any action left from a previously selected message.
                SelectedNotificationLinkName = String.Empty;
                SelectedNotificationUrl = String.Empty;
            }
            // Switches to the detail view. Back restores the list through
            // PopulateNotificationList.
            ShowNotificationsListView = false;
            Logger.Instance().Info("Intuit.Dalvevik.Wte.Service.Notification.ViewModel.ShowSelectedNotificationContent().stop");
        }

        #region PRIVATE MEMBERS

        /// <summary>
        /// Each command field is created on the first read of its property and reused afterwards.
        /// </summary>
        private RelayCommand myNavigateToURICommand;

        private RelayCommand myBackButtonCommand;

        private RelayCommand<object> myDismissButtonCommand;

        private RelayCommand myActionCommand;
        #endregion

        /// <summary>
        /// Command mapped to the Navigated URL in Notification Text
        /// </summary>
        public ICommand NavigateToURICommand
        {
            get
            {
                if (myNavigateToURICommand == null)
                {
                    myNavigateToURICommand = new RelayCommand(() => ExecuteNavigateToURICommand());
                }
                return myNavigateToURICommand;
            }
        }

        /// <summary>
        /// Execute Command for URL in Notification Text
        /// </summary>
        private void ExecuteNavigateToURICommand()
        {
            // Opens the link that ExtractMessages pulled out of the message text.
            JumpToUrl.StartBrowserAtUrl(this.NavigateURL);               
        }

        /// <summary>
        /// Command mapped to the BackButton in Notification View
        /// </summary>
        public ICommand BackButtonCommand
        {
            get
            {
                if (myBackButtonCommand == null)
                {
                    myBackButtonCommand = new RelayCommand(() => ExecuteBackButton());
                }
                return myBackButtonCommand;
            }
        }

        /// <summary>
        /// Execute Command for Back Button in Notification View
        /// </summary>
        internal void ExecuteBackButton() {
            // Refetching sets ShowNotificationsListView true, which returns the view to the list.
            PopulateNotificationList();
        }

        /// <summary>
        /// Command mapped to DismissButton View in Notification View
        /// </summary>
        public ICommand DismissButtonCommand
        {
            get
            {
                if (myDismissButtonCommand == null)
                {
                    myDismissButtonCommand = new RelayCommand<object>((object o) => ExecuteDismissButton(o));
                }
                return myDismissButtonCommand;
            }
        }

        /// <summary>
        /// Execute Command for Dismiss Button in Notification View
        /// </summary>
        internal void ExecuteDismissButton(object param)
        {
            // The command parameter must be a Message. Any other type throws InvalidCastException,
            // and a null is passed on to Dismiss unchanged.
            Message message = (Message)param;
            INotificationService notificationService = Ioc.TryResolve<INotificationService>();
            notificationService.Dismiss(message);
            // The list is refetched so that it reflects the dismissal.
            PopulateNotificationList();
        }

        /// <summary>
        /// Command mapped to Action Button in Notification Text
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand(() => ExecuteAction());
                }
                return myActionCommand;
            }
        }

        /// <summary>
        /// Execute Command for Action Button in Notification Text
        /// </summary>
        internal void ExecuteAction()
        {
            // No browser is launched when the selected message had no button other than OK.
            if (!string.IsNullOrEmpty(SelectedNotificationUrl))
            {
                JumpToUrl.StartBrowserAtUrl(this.SelectedNotificationUrl);
            }
        }
    }
}
