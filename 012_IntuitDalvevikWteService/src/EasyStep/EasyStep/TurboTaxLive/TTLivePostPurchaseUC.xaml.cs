/*
 * Shows the post-purchase expert screen and sends its analytics. The control builds a
 * TTLivePostPurchaseViewModel as its DataContext and passes the BackOnly flag on to it. The flag
 * sets the button's text and command parameter, and it sets the topic on later metrics.
 * ActionCommand sends each button parameter to ExecuteAction. Back and Done set an interview
 * result code, and GetCallBack opens scheduling. Scheduling may first go through the sign-in
 * overlay or an already-signed-in prompt.
 */
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Analytics.Import;
using Intuit.Dalvevik.Wte.Service.Analytics.TTLive;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.TurboTaxLive
{
    public partial class TTLivePostPurchaseUC : UserControl
    {
        /// <summary>
        /// Mirrors the BackOnly property and is passed on to the view model each time the property
        /// is set.
        /// </summary>
        private bool backOnly = false;

        public TTLivePostPurchaseUC()
        {
            InitializeComponent();
            TTLivePostPurchaseViewModel viewModel = new TTLivePostPurchaseViewModel();
            this.DataContext = viewModel;

            // One screen-shown event is published per construction through this constructor, with
            // the current e-file status text attached.
            LiveTaxAdviceMetrix metrix = new LiveTaxAdviceMetrix
            {
                screen = TTLiveScreen.PostPurchase.ToString(),
                eventName = TTLiveEvent.ShowPostPurchaseScreen.ToString(),
                efstatus = ElectronicFilingStatus.GetEFileStatusText()
            };

            // The topic tells the two flows apart in analytics: panel for the back-only flow and
            // review otherwise.
            if (backOnly)
            {
                metrix.topic = TTLiveTopic.panel.ToString();
            }
            else
            {
                metrix.topic = TTLiveTopic.review.ToString();
            }

            // send to old analytics
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(metrix) { SendToSplunk = true });
        }

        /// <summary>
        /// This constructor publishes no screen-shown metric.
        /// </summary>
        public TTLivePostPurchaseUC(ViewExecutionContext env)
        {
            InitializeComponent();
            this.DataContext = new TTLivePostPurchaseViewModel(env);
        }

        public bool BackOnly
        {
            get
            {

                return backOnly;
            }
            set
            {
                backOnly = value;

                // DataContext may have been replaced or may not be this view model type, so the
                // null check skips the update rather than throwing.
                TTLivePostPurchaseViewModel viewModel = this.DataContext as TTLivePostPurchaseViewModel;
                if (viewModel != null)
                {
                    viewModel.SetBackOnlyValue(backOnly);
                }
            }
        }
    }

    /// <summary>
    /// Backs the post-purchase screen. Its properties raise OnPropertyChanged for the bound XAML.
    /// ExecuteAction turns button parameters into interview result codes, click metrics or the
    /// scheduling flow.
    /// </summary>
    internal class TTLivePostPurchaseViewModel : CommandViewModelBase
    {
        private string buttonText;
        private string commandParameter;
        private string signInText;
        string firstBulletText;
        /// <summary>
        /// Passed to the OII control as its Workflow and sent as Flow in the sign-out metric.
        /// </summary>
        public string workFlow { get; private set; }
        /// <summary>
        /// Holds the scheduling window most recently created by ShowSchedulingWindow or
        /// OverlayContent_Unloaded.
        /// </summary>
        private TTLiveScheduling ttLive;
        /// <summary>
        /// Set only through SetBackOnlyValue, and read when choosing the analytics topic in
        /// ExecuteAction and ShowSchedulingWindow.
        /// </summary>
        private bool backOnlyFlow;

        public TTLivePostPurchaseViewModel(bool backOnly = false)
        {
            // Setting the flag first fills ButtonText and CommandParameter before any binding
            // reads them.
            SetBackOnlyValue(backOnly);
            SetSignInAndBulletTextValue();
            workFlow = "schedule";
        }

        public TTLivePostPurchaseViewModel(ViewExecutionContext env, bool backOnly = false ) : this(backOnly)
        {
            // This runs after the chained constructor and fills myActionCommand, so the lazy
            // ActionCommand getter returns this command instead of building the one that calls
            // ExecuteAction.
            myActionCommand = new RelayCommand<string>(delegate (string o)
            {
            });
        }

        public string ButtonText
        {
            get { return buttonText; }
            set { buttonText = value; OnPropertyChanged("ButtonText"); }
        }

        public string CommandParameter
        {
            get { return commandParameter; }
            set { commandParameter = value; OnPropertyChanged("CommandParameter"); }
        }

        public string SignInText
        {
            get { return signInText; }
            set { signInText = value; OnPropertyChanged("SignInText"); }
        }

        public string FirstBulletText
        {
            get { return firstBulletText; }
            set { firstBulletText = value; OnPropertyChanged("FirstBulletText"); }
        }

        private void SetSignInAndBulletTextValue()
        {
            // Sign-in state is read once, when the view model is built, so this text does not
            // change if the user signs in later.
            SignInText = OII.OIIHandler.IsUserSignedIn ? Resources.XAML_Resource.ttlive_connect_expert : Resources.XAML_Resource.ttlive_signin;
            // The chosen sign-in text is put into the first bullet's format string, so the bullet
            // always matches SignInText.
            FirstBulletText = string.Format(Resources.XAML_Resource.ttlive_bullet1, SignInText);
        }

        /// <summary>
        /// The CommandParameter strings set here must match the literals compared in ExecuteAction:
        /// kEPRC_Back gives result code 1004 and kEPRC_Done gives 1005.
        /// </summary>
        internal void SetBackOnlyValue(bool backOnly)
        {
            this.backOnlyFlow = backOnly;
            if (backOnly)
            {
                ButtonText = Resources.XAML_Resource.ttlive_takeMeBack;
                CommandParameter = "kEPRC_Back";
            }
            else
            {
                ButtonText = Resources.XAML_Resource.ttlive_Button_Continue;
                CommandParameter = "kEPRC_Done";
            }
        }

        RelayCommand<string> myActionCommand;
        public System.Windows.Input.ICommand ActionCommand
        {
            get
            {
                // The command is built on first read unless a constructor already assigned it.
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>(delegate(string o)
                    {
                        ExecuteAction(o);
                    });
                }

                return (System.Windows.Input.ICommand)myActionCommand;
            }
        }

        private void ExecuteAction(string param)
        {
            // Every parameter is logged, including those that match no branch below, which then do
            // nothing.
            LoggerUtil.CloudLoggingInfo("TurboTaxLive", "TTLivePostPurchaseViewModel called with parameter - " + param);
            if (param == "kEPRC_Back")
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode(1004);
            }
            else if (param == "kEPRC_Done")
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode(1005);
            }
            else if (param == "GetCallBack")
            {
                ShowSchedulingWindow();
                // Scheduling is started before the metrics are published, so both metrics go out
                // even when scheduling only opens the sign-in overlay.
                SendTTLiveClickEvents("Have us call you");
                LiveTaxAdviceMetrix metrix = new LiveTaxAdviceMetrix
                {
                    screen = TTLiveScreen.PostPurchase.ToString(),
                    topic = TTLiveTopic.review.ToString(),
                    eventName = TTLiveEvent.LaunchContactUsWidgetWindow.ToString(),
                    efstatus = ElectronicFilingStatus.GetEFileStatusText()
                };

                // This sets the topic again from the back-only flag, which overrides the review
                // value from the initializer when the flow is back-only.
                if (backOnlyFlow)
                {
                    metrix.topic = TTLiveTopic.panel.ToString();
                }
                else
                {
                    metrix.topic = TTLiveTopic.review.ToString();
                }

                // send to old analytics
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(metrix) { SendToSplunk = true });
            }
        }

        /// <summary>
        /// Static because it reads no view-model state, and the timestamp is local time in the
        /// current culture's format.
        /// </summary>
        private static void SendTTLiveClickEvents(string itemName)
        {
            var metrixEntry = new TTLiveItemClick
            {
                ItemCategory = ItemCategory.EasyStep.ToString(),
                ItemType = ItemType.TTLiveEasyStepButton.ToString(),
                ItemName = itemName,
                TimeStamp = DateTime.Now.ToString()
            };
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(metrixEntry) { SendToSplunk = true });
        }

        private void launchOIIandSchedule()
        {
            // A new overlay control is made on each call, so each call attaches its handler to a
            // fresh instance.
            OII.OIIUC oiiUC = new OII.OIIUC();
            oiiUC.WorkflowText = Resources.XAML_Resource.oiiLoginText;
            oiiUC.OIITopicType = OII.TopicType.FileMenu;
            oiiUC.Workflow = workFlow;
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.ShowOIIWindow", null, new Overlay.ShowAppOverlayEventArgs { OverlayContent = oiiUC });

            // whenever the overlay is unloaded, show scheduling window
            oiiUC.Unloaded += OverlayContent_Unloaded;
        }

        /// <summary>
        /// The user may close the overlay without signing in, so the sign-in state is checked again
        /// and scheduling opens only for a signed-in user.
        /// </summary>
        private void OverlayContent_Unloaded(object sender, RoutedEventArgs e)
        {
            if (OII.OIIHandler.IsUserSignedIn)
            {
                // A new window is created here rather than reusing the one from
                // ShowSchedulingWindow, which was never shown on the overlay path.
                ttLive = new TTLiveScheduling();
                ttLive.Show();
            }
        }

        private void ShowSchedulingWindow()
        {
            // Created before any branch, but it is shown only on the feature-flag path and the Yes
            // answer.
            ttLive = new TTLiveScheduling();
            // When this feature state is on, the window opens at once and the sign-in checks and
            // prompt below are skipped.
            if(Pmcs.Pmcs.FeatureState("enableURLHydration", true))
            {
                ttLive.Show();
                return;
            }
            // A signed-out user goes through the OII overlay first, and scheduling opens later
            // from OverlayContent_Unloaded.
            if (!OII.OIIHandler.IsUserSignedIn)
            {
                launchOIIandSchedule();
            }
            else
            {
                // This metric has no eventName until the user's answer sets one, and it is
                // published only if the prompt returns a response.
                LiveTaxAdviceMetrix metrix = new LiveTaxAdviceMetrix
                {
                    screen = TTLiveScreen.PrePurchase.ToString(),
                    efstatus = ElectronicFilingStatus.GetEFileStatusText()
                };

                if (backOnlyFlow)
                {
                    metrix.topic = TTLiveTopic.panel.ToString();
                }
                else
                {
                    metrix.topic = TTLiveTopic.review.ToString();
                }

                Authentication.IAuthentication _authentication;
                _authentication = Ioc.TryResolve<Intuit.Dalvevik.Wte.Service.Authentication.IAuthentication>();
                // The message is filled with the current user id, and Yes, No or Cancel decides
                // whether to keep this account, switch accounts or do nothing.
                var args = new Intuit.Dalvevik.Map.UI.AlertEventArgs(string.Format(Intuit.Dalvevik.Map.Resources.CS_Resource.AlreadySignedInMessageText, _authentication.GetCurrentUserId(Authentication.ScopeType.Context)), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Information);
                var response = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, args) as Intuit.Dalvevik.Map.UI.AlertEventArgs;
                if (response != null)
                {
                    if (response.Result == System.Windows.Forms.DialogResult.Yes)
                    {
                        ttLive.Show();
                        LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User clicked Yes on an already signed-in message.");
                        metrix.eventName = TTLiveEvent.AlreadyLoggedinMessageYesClick.ToString();
                    }
                    else if (response.Result == System.Windows.Forms.DialogResult.No)
                    {
                        // show login screen;
                        ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceEvents.Progress", null, new Intuit.Dalvevik.Map.UI.ProgressEventArgs("OIISignOut", "Signing Out"));
                        ImportTTOToTTD matrix = new ImportTTOToTTD
                        {
                            Flow = workFlow,
                            Step = "SwitchYes"
                        };
                        ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(matrix) { SendToSplunk = true });
                        // Signs out and clears browser cookies before showing the sign-in overlay
                        // again, so the next sign-in starts without the old session's cookies.
                        _authentication.SignOut(Authentication.ScopeType.Context, null);
                        CefSharp.Cef.GetGlobalCookieManager(null).DeleteCookies(string.Empty, string.Empty);

                        // Launching is sent to the application dispatcher so that the overlay
                        // control is created on the UI thread.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            launchOIIandSchedule();
                        });
                        LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User clicked NO on an already signed-in message.");
                        metrix.eventName = TTLiveEvent.AlreadyLoggedinMessageNoClick.ToString();
                    }
                    else
                    {
                        LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User clicked close on an already signed-in message.");
                        metrix.eventName = TTLiveEvent.AlreadyLoggedinMessageCancelClick.ToString();
                    }
                    // send to old analytics
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(metrix) { SendToSplunk = true });
                }
            }
        }
    }
}
