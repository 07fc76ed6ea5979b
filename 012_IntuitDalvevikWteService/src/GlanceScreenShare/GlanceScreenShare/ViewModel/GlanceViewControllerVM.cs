/*
 * Drives the screen-share window through one session of the shared visitor helper. The constructor
 * subscribes to the helper and the field masker, sends the window-visible metric and starts the
 * session. The session key appears once the session is created, and the connected state and
 * masking appear once the masker reports a connection. A collision, dropped connection, failure or
 * end goes through Close, which sends that status as a metric, removes all seven subscriptions and
 * raises RequestClose.
 */
using System;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Analytics.OnlineMenuItems;

namespace Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare.ViewModel
{
    /// <summary>
    /// The screen-share window: starts a session, shows its key until an agent connects, then whether
    /// the screen is masked; it asks to be closed when the session ends or fails. Each step is sent as
    /// a screen-share metric.
    /// </summary>
    public class GlanceViewControllerVM : ViewModelBase
    {
        /// <summary>
        /// A single shared helper: every handler this view model adds to it must come off in Close,
        /// or the helper keeps referencing and calling this instance.
        /// </summary>
        private readonly GlanceVisitorHelper myHelper = GlanceVisitorHelper.Instance;
        /// <summary>
        /// Starts true so the window shows loading until the session is created or a connection
        /// arrives.
        /// </summary>
        private bool myIsLoading = true;
        private bool myIsSessionKeyShown;
        private bool myIsConnected;
        private bool myIsScreenMasked;
        private string mySessionKey;

        public GlanceViewControllerVM()
        {
            myHelper.AuthenticationSuccess += OnAuthenticationSuccess;
            myHelper.SessionCreated += OnSessionCreated;
            myHelper.SessionKeyAlreadyInUse += OnSessionKeyAlreadyInUse;
            myHelper.InternetConnectionDroppedInSession += OnInternetConnectionDropped;
            myHelper.SessionFailure += OnSessionFailure;
            myHelper.GlanceSessionEnded += OnSessionEnded;
            GlanceFieldMasker.Instance.ScreenSharingConnected += OnScreenSharingConnected;
            SendMetric(ScreenShareStatus.ScreenShareWindowVisible);
            // Started only after every handler is attached, so an event raised during the start
            // already reaches a handler.
            myHelper.StartGlanceSession();
        }

        /// <summary>
        /// The empty default delegate lets Close raise the event without a null check.
        /// </summary>
        public event EventHandler RequestClose = delegate { };

        public bool IsLoading
        {
            get { return myIsLoading; }
            private set { myIsLoading = value; OnPropertyChanged("IsLoading"); }
        }

        public bool IsSessionKeyShown
        {
            get { return myIsSessionKeyShown; }
            private set { myIsSessionKeyShown = value; OnPropertyChanged("IsSessionKeyShown"); }
        }

        public bool IsConnected
        {
            get { return myIsConnected; }
            private set { myIsConnected = value; OnPropertyChanged("IsConnected"); }
        }

        public bool IsScreenMasked
        {
            get { return myIsScreenMasked; }
            private set { myIsScreenMasked = value; OnPropertyChanged("IsScreenMasked"); }
        }

        public string SessionKey
        {
            get { return mySessionKey; }
            private set { mySessionKey = value; OnPropertyChanged("SessionKey"); }
        }

        private void OnAuthenticationSuccess(object sender, string message)
        {
            SendMetric(ScreenShareStatus.ScreenShareAuthenticationSuccess);
        }

        private void OnSessionCreated(object sender, string sessionKey)
        {
            SessionKey = sessionKey;
            IsLoading = false;
            IsSessionKeyShown = true;
        }

        private void OnScreenSharingConnected(object sender, bool masked)
        {
            // IsConnected is set only below, so the connected metric goes out for the first report
            // only; later reports just refresh the flags.
            if (!IsConnected)
            {
                SendMetric(ScreenShareStatus.ScreenShareSessionConnected);
            }

            IsLoading = false;
            IsSessionKeyShown = false;
            IsConnected = true;
            IsScreenMasked = masked;
            // Unlike the connected metric, the masked metric is sent on every report that says
            // masked.
            if (masked)
            {
                SendMetric(ScreenShareStatus.ScreenShareMaskedScreenSeen);
            }
        }

        private void OnSessionKeyAlreadyInUse(object sender, string message)
        {
            Close(ScreenShareStatus.ScreenShareFailureDueToCollision);
        }

        private void OnInternetConnectionDropped(object sender, string message)
        {
            Close(ScreenShareStatus.ScreenShareFailureDueToInternetInSession);
        }

        private void OnSessionFailure(object sender, string message)
        {
            Close(ScreenShareStatus.ScreenShareFailure);
        }

        private void OnSessionEnded(object sender, string message)
        {
            Close(ScreenShareStatus.ScreenShareSessionEnded);
        }

        /// <summary>
        /// This is the shared end path of the four failure and end handlers. The status metric goes
        /// out before the subscriptions come off, and RequestClose is raised last, once the view
        /// model no longer listens.
        /// </summary>
        private void Close(ScreenShareStatus status)
        {
            SendMetric(status);
            myHelper.AuthenticationSuccess -= OnAuthenticationSuccess;
            myHelper.SessionCreated -= OnSessionCreated;
            myHelper.SessionKeyAlreadyInUse -= OnSessionKeyAlreadyInUse;
            myHelper.InternetConnectionDroppedInSession -= OnInternetConnectionDropped;
            myHelper.SessionFailure -= OnSessionFailure;
            myHelper.GlanceSessionEnded -= OnSessionEnded;
            GlanceFieldMasker.Instance.ScreenSharingConnected -= OnScreenSharingConnected;
            RequestClose(this, EventArgs.Empty);
        }

        private static void SendMetric(ScreenShareStatus status)
        {
            // Every metric uses the menu-item-click action and the status's enum name; for
            // example, ScreenShareStatus.ScreenShareFailure gives the status text
            // "ScreenShareFailure".
            var metric = new ScreenShare { Action = ScreenShareActions.MenuItemClick.ToString(), Status = status.ToString(), ItemName = "ScreenShare" };
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(metric));
        }
    }
}
