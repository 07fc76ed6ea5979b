/*
 * Hosts a WPF user control for the sign-in flow. It has a login-options home screen, sign-in and
 * sign-up panels with account widgets, an offline overlay and a timed success screen. OIIViewModel
 * holds the header, close-button, learn-more and guest-option flags that the XAML binds to.
 * Setting OIITopicType starts the flow: each listed topic selects the LoginOptions screen, which
 * builds the home screen at once. Button handlers store the wanted panel in displayScreen and call
 * RefreshOIIScreen, which checks DNS connectivity before showing it. Panel visibility lives in
 * dependency properties whose callbacks reload widgets or collapse other panels, and results leave
 * through mediator commands and metrics events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Analytics.Import;
using Intuit.Dalvevik.Wte.Service.Authentication;
using System.Windows.Threading;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Wte.Service.Authentication.Authentication.WPF;
using Intuit.Dalvevik.Wte.Service.Pmcs;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace Intuit.Dalvevik.Wte.Service.OII
{
    /// <summary>
    /// Interaction logic for OIIUC.xaml
    /// </summary>
    public partial class OIIUC : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Feature flag. Defines which window hosting OII should be used - WPF or WinForm
        /// </summary>
        static bool EnableOIIWinForm = Pmcs.Pmcs.FeatureState("enableOIIWinForm", false);

        /// <summary>
        /// Shared by every instance rather than per control; it starts as the SignIn step name and
        /// is reported as the step of the sign-in success metric.
        /// </summary>
        public static string OIIType = OIIStep.SignIn.ToString();
        /// <summary>
        /// Visibility of the success panel; only SetupSignInUpSuccessScreen turns it on, and the
        /// TTOImport sign-in path sets it to Collapsed before closing.
        /// </summary>
        public static readonly System.Windows.DependencyProperty OIISucessSignInProperty =
            System.Windows.DependencyProperty.Register("OIISucessSignIn", typeof(Visibility), typeof(OIIUC),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Greeting text of the success panel; the default is replaced with "Hi, " plus the current
        /// user id when the success screen is set up.
        /// </summary>
        public static readonly System.Windows.DependencyProperty OIISuccessMessageProperty =
            System.Windows.DependencyProperty.Register("OIISuccessMessage", typeof(string), typeof(OIIUC),
                new PropertyMetadata("User Signed in Successfully"));

        /// <summary>
        /// Visibility of the offline overlay; its change callback collapses the other panels
        /// whenever it becomes visible.
        /// </summary>
        public static readonly System.Windows.DependencyProperty NoInternetConnectionProperty =
            System.Windows.DependencyProperty.Register("NoInternetConnection", typeof(Visibility), typeof(OIIUC),
                new PropertyMetadata(Visibility.Collapsed, OnNoInternetConnectionChanged));
        /// <summary>
        /// Visibility of the login-options home panel, toggled only from code: SetupOIIHomeScreen
        /// shows it, and the sign-in, sign-up, success and offline setups hide it.
        /// </summary>
        private static readonly System.Windows.DependencyProperty DisplayOIIHomeProperty =
        System.Windows.DependencyProperty.Register("DisplayOIIHome", typeof(Visibility), typeof(OIIUC),
            new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Setting this stores the topic and copies it into the view model. For TTOImport,
        /// Import1099, FileMenu and Ecommerce it then selects the LoginOptions screen, which builds
        /// the home screen immediately; TopicTypeLast and other values change nothing more.
        /// Workflow and WorkflowText are read during that setup, so assign them before this
        /// property for them to take effect.
        /// </summary>
        public TopicType OIITopicType
        {
            get
            {
                return myOIITopicType;
            }
            set
            {
                myOIITopicType = value;

                // VM is null only when DataContext holds something other than an OIIViewModel; the
                // topic is then kept only in the local field, but the switch below still runs.
                if (VM != null)
                {
                    VM.OIITopic = myOIITopicType;
                }

                // Both case groups lead to the same screen; for example, TopicType.Ecommerce sets
                // OIIScreenType to LoginOptions, and that setter calls SetupOIIHomeScreen.
                switch (myOIITopicType)
                {
                    case TopicType.TTOImport:
                        OIIScreenType = ScreenType.LoginOptions;
                        break;
                    case TopicType.Import1099:
                    case TopicType.FileMenu:
                    case TopicType.Ecommerce:
                        OIIScreenType = ScreenType.LoginOptions;
                        break;
                    case TopicType.TopicTypeLast:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// For LoginOptions, setting this builds the home screen at once; SignIn only records
        /// "SignIn" in displayScreen and waits for RefreshOIIScreen to show it. The sign-in and
        /// sign-up setups read the stored value to decide whether the home panel must be replaced.
        /// </summary>
        ScreenType OIIScreenType
        {
            get
            {
                return myOIIScreenType;
            }
            set
            {
                myOIIScreenType = value;

                switch (myOIIScreenType)
                {
                    case ScreenType.LoginOptions:
                        SetupOIIHomeScreen();
                        break;
                    case ScreenType.SignIn:
                        displayScreen = "SignIn";
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Compared against "Purchase" when the home screen decides whether to offer guest
        /// checkout, and sent in the OIISignIn command after a sign-in closes the dialog.
        /// </summary>
        public string Workflow
        {
            get { return workflow; }
            set { workflow = value; }
        }

        /// <summary>
        /// Copied into the view model's WorkflowText during home screen setup; defaults to
        /// "proceeding".
        /// </summary>
        public string WorkflowText
        {
            get { return workflowText; }
            set { workflowText = value; }
        }

        /// <summary>
        /// Exposes the process-wide feature flag that decides whether the WinForm-hosted or
        /// WPF-hosted widgets are reloaded.
        /// </summary>
        public bool IsOIIWinFormEnabled { get => EnableOIIWinForm; }

        /// <summary>
        /// Names the panel RefreshOIIScreen should show, "SignIn" or "SignUp". It starts null, and
        /// any other value makes a refresh only clear the offline overlay.
        /// </summary>
        private string displayScreen;
        private string workflow = string.Empty;
        private string workflowText = "proceeding";
        private TopicType myOIITopicType;
        public IList<ICommerceItem> commerceItemsList;

        private ScreenType myOIIScreenType;

        /// <summary>
        /// Builds the login-options screen. Keyboard focus is cleared so no field of an earlier
        /// panel keeps it, and the home panel is shown. Through the view model, learn more is
        /// hidden (which shows the sign-in/sign-up options), the close button is shown and the
        /// workflow text is passed on.
        /// </summary>
        private void SetupOIIHomeScreen()
        {
            Keyboard.ClearFocus();

            RestoreScrollViewMargingToDefault(false);
            DisplayOIIHome = Visibility.Visible;
            if (VM != null)
            {
                VM.SetShouldDisplayLearnMore(false);
                VM.SetCloseButtonVisible(true);
                VM.WorkflowText = WorkflowText;
                // Guest checkout is offered only for the "Purchase" workflow when the
                // "guestCheckoutDisabled" feature reads false. The default passed is true, so a
                // feature state that falls back to the default keeps the option hidden. The option
                // is only ever switched on here; the view model starts it false.
                if (Workflow.Equals("Purchase") && !Pmcs.Pmcs.FeatureState("guestCheckoutDisabled", true))
                {
                    VM.SetGuestCheckoutVisible(true);
                    LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Showing Guest login option in OII window");
                }
                // Each visit to the home screen resets the import session id and marks the flow as
                // physical before the Home step metric is published.
                Import1099.ResetSessionId();
                OIIHandler.SetPhysicalOIIFlow(true);
                Analytics.Import.OII imprMetrics = new Analytics.Import.OII()
                {
                    Step = OIIStep.Home.ToString()
                };

                // Metrics go out as events on the shared event mediator with no sender and
                // SendToSplunk set; the other metric points in this control follow the same
                // pattern.
                Kernel.ServiceMediator.EventMediator.Publish(
                    "Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                    null,
                    new ImprovedMetricsAggregatorEventArgs(imprMetrics) { SendToSplunk = true });

            }
        }

        /// <summary>
        /// Shows the sign-up panel at 720 high; setting OIISignUp to Visible fires
        /// OnOIISignUpChanged, which reloads the sign-up widget. VM is used without a null check
        /// here, so DataContext must still be the OIIViewModel set in the constructor.
        /// </summary>
        private void SetupOIISignUpScreen()
        {
            Keyboard.ClearFocus();
            spMain.Height = 720;

            RestoreScrollViewMargingToDefault(false);
            VM.SetHeaderImageVisible(true);
            VM.SetCloseButtonVisible(true);

            OIISignUp = Visibility.Visible;
            // Coming from the login-options screen narrows the panel to 430 and hides the home
            // panel. OIIScreenType itself stays LoginOptions, so later calls take this branch
            // again.
            if (OIIScreenType.Equals(ScreenType.LoginOptions))
            {
                spMain.Width = 430;
                DisplayOIIHome = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same as the sign-up setup, but for the sign-in panel; the change to Visible fires
        /// OnOIISignInChanged, which reloads the sign-in widget.
        /// </summary>
        private void SetupOIISignInScreen()
        {
            Keyboard.ClearFocus();
            spMain.Height = 720;

            RestoreScrollViewMargingToDefault(false);
            VM.SetHeaderImageVisible(true);
            VM.SetCloseButtonVisible(true);

            OIISignIn = Visibility.Visible;
            if (OIIScreenType.Equals(ScreenType.LoginOptions))
            {
                spMain.Width = 430;
                DisplayOIIHome = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Replaces every other panel with the success panel in a 430 by 550 frame, with no header
        /// or close button. It greets the user with the id the authentication service returns for
        /// the logged-in scope. After 5000 ms, DelayAction closes the dialog and refreshes user
        /// info.
        /// </summary>
        private void SetupSignInUpSuccessScreen()
        {
            spMain.Width = 430;
            spMain.Height = 550;
            RestoreScrollViewMargingToDefault(true);
            VM.SetHeaderImageVisible(false);
            VM.SetCloseButtonVisible(false);

            OIISignUp = Visibility.Collapsed;
            OIISignIn = Visibility.Collapsed;
            DisplayOIIHome = Visibility.Collapsed;
            OIISucessSignIn = Visibility.Visible;

            // The authentication service is looked up from the container at this point rather than
            // kept by the control.
            var auth = Ioc.TryResolve<IAuthentication>();
            OIISuccessMessage = "Hi, " + auth.GetCurrentUserId(ScopeType.LoggedInUser);

            // The delay runs on the dispatcher, so the greeting stays on screen while the UI
            // thread remains free.
            DelayAction(5000, new Action(this.closeDialogueAndRefreshUserInfo));
        }

        /// <summary>
        /// Shows the panel named by displayScreen, but only after a connectivity check. When
        /// offline, it sizes a 430 by 500 frame, shows the offline overlay (whose callback
        /// collapses all other panels), keeps the close button and hides the header. It then
        /// returns without changing displayScreen, so a Try Again click retries the same panel.
        /// </summary>
        private void RefreshOIIScreen()
        {
            //Verify if we have internet connectivity
            if (!this.IsConnected())
            {
                Keyboard.ClearFocus();

                spMain.Width = 430;
                spMain.Height = 500;
                RestoreScrollViewMargingToDefault(true);

                NoInternetConnection = Visibility.Visible;
                VM.SetCloseButtonVisible(true);
                VM.SetHeaderImageVisible(false);

                return;
            }

            // When online, the overlay is hidden first and then displayScreen is dispatched; for
            // example, after OnSignUpButtonClick it holds "SignUp", so SetupOIISignUpScreen runs.
            RestoreScrollViewMargingToDefault(false);
            NoInternetConnection = Visibility.Collapsed;

            switch (this.displayScreen)
            {
                case "SignIn":
                    SetupOIISignInScreen();
                    break;
                case "SignUp":
                    SetupOIISignUpScreen();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the scroll viewer margin to zero on all sides for whichever layout is being shown.
        /// </summary>
        private void RestoreScrollViewMargingToDefault(bool restoreToDefault)
        {
            svOII.Margin = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Acquires OII View Model from OIIUC control
        /// </summary>
        /// <value>
        /// OII View Model
        /// </value>
        private OIIViewModel VM
        {
            // The type check returns null when DataContext was replaced with another type, which
            // is why most callers test VM before use.
            get
            {
                if (DataContext != null && DataContext is OIIViewModel)
                {
                    return DataContext as OIIViewModel;
                }

                return null;
            }
        }

        /// <summary>
        /// Creates a new OII User Control and injects a ViewModel as Data Context
        /// </summary>
        public OIIUC()
        {
            // InitializeComponent builds the XAML tree first, and the view model assigned
            // afterwards becomes its binding source. The view model's constructor clears the
            // global guest checkout flag, so each new control starts without guest mode.
            InitializeComponent();
            DataContext = new OIIViewModel();
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Forces software rendering for the hosting window only when the control is already
            // connected to an HwndSource at initialization; otherwise rendering is left unchanged.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.CompositionTarget.RenderMode =
                    System.Windows.Interop.RenderMode.SoftwareOnly;
            }

            base.OnInitialized(e);
        }

        public Visibility OIISucessSignIn
        {
            get
            {
                return (Visibility)GetValue(OIISucessSignInProperty);
            }

            set
            {
                SetValue(OIISucessSignInProperty, value);
            }
        }

        public string OIISuccessMessage
        {
            get
            {
                return (string)GetValue(OIISuccessMessageProperty);
            }

            set
            {
                SetValue(OIISuccessMessageProperty, value);
            }
        }

        public Visibility NoInternetConnection
        {
            get
            {
                return (Visibility)GetValue(NoInternetConnectionProperty);
            }

            set
            {
                SetValue(NoInternetConnectionProperty, value);
            }
        }

        /// <summary>
        /// WPF calls this only when the value actually changes. Becoming Visible collapses the
        /// home, sign-in, sign-up and success panels so the overlay is the only content. Going back
        /// to Collapsed restores nothing, which leaves RefreshOIIScreen to pick the next panel.
        /// </summary>
        private static void OnNoInternetConnectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((Visibility)e.NewValue == Visibility.Visible)
            {
                if (d is OIIUC)
                {
                    ((OIIUC)d).RestoreScrollViewMargingToDefault(true);
                    ((OIIUC)d).DisplayOIIHome = Visibility.Collapsed;
                    ((OIIUC)d).OIISignIn = Visibility.Collapsed;
                    ((OIIUC)d).OIISignUp = Visibility.Collapsed;
                    ((OIIUC)d).OIISucessSignIn = Visibility.Collapsed;
                }
            }
        }

        private Visibility DisplayOIIHome
        {
            get
            {
                return (Visibility)GetValue(DisplayOIIHomeProperty);
            }

            set
            {
                SetValue(DisplayOIIHomeProperty, value);
            }
        }

        /// <summary>
        /// Sign-in panel visibility; the change callback reloads the sign-in widget each time it
        /// turns Visible.
        /// </summary>
        private static readonly System.Windows.DependencyProperty OIISignInProperty =
                    System.Windows.DependencyProperty.Register("OIISignIn", typeof(Visibility), typeof(OIIUC),
                            new PropertyMetadata(Visibility.Collapsed, OnOIISignInChanged));

        private Visibility OIISignIn
        {
            get
            {
                return (Visibility)GetValue(OIISignInProperty);
            }

            set
            {
                SetValue(OIISignInProperty, value);
            }
        }

        /// <summary>
        /// Runs only when the new value differs from the old, so setting Visible on a panel that is
        /// already visible does not reload the widget. The static flag chooses between the
        /// WinForm-hosted and WPF-hosted widget, and the choice is logged.
        /// </summary>
        private static void OnOIISignInChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((Visibility)e.NewValue == Visibility.Visible)
            {
                if (d is OIIUC)
                {
                    if (EnableOIIWinForm)
                    {
                        ((OIIUC)d).SignInAccountWidgetWF.Reload();
                        LoggerUtil.CloudLoggingInfo("OII", "OIIWinForm Flow::IntuitAccountWidgetHostWFUC signin");

                    }
                    else
                    {
                        ((OIIUC)d).SignInAccountWidget.Reload();
                        LoggerUtil.CloudLoggingInfo("OII", "OIIWPF Flow::IntuitAccountWidgetHostUC singin");
                    }
                }
            }
        }

        /// <summary>
        /// Retries the last requested panel, running the connectivity check again.
        /// </summary>
        private void OnTryAgainButtonClick(object sender, EventArgs e)
        {
            RefreshOIIScreen();
        }

        /// <summary>
        /// Publishes a user-information refresh tagged with the current topic. When the view model
        /// is present, it also publishes a Skipped action metric and logs the guest option state.
        /// </summary>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            OIISignInSignOutEventArgs e1 = new OIISignInSignOutEventArgs();
            e1.SignInSignOutResponseArgs = OIITopicType;
            Kernel.ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.RefreshUserInformation", this, e1);
            
            if (VM != null)
            {
                Analytics.Import.OII portalMetrics = new Analytics.Import.OII()
                {
                    Action = OIIAction.Skipped.ToString()
                };

                Kernel.ServiceMediator.EventMediator.Publish(
                    "Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                    null,
                    new ImprovedMetricsAggregatorEventArgs(portalMetrics) { SendToSplunk = true });
                LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User clicked on close button. IsGuestOptionVisible = " + VM.ShowGuestCheckout.ToString());

            }
        }

        /// <summary>
        /// Sign-up panel visibility, handled the same way as the sign-in panel.
        /// </summary>
        private static readonly System.Windows.DependencyProperty OIISignUpProperty =
                    System.Windows.DependencyProperty.Register("OIISignUp", typeof(Visibility), typeof(OIIUC),
                            new PropertyMetadata(Visibility.Collapsed, OnOIISignUpChanged));

        private Visibility OIISignUp
        {
            get
            {
                return (Visibility)GetValue(OIISignUpProperty);
            }

            set
            {
                SetValue(OIISignUpProperty, value);
            }
        }

        /// <summary>
        /// Same rule as OnOIISignInChanged: only a change to Visible reloads the sign-up widget,
        /// from the WinForm or WPF host depending on the flag.
        /// </summary>
        private static void OnOIISignUpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((Visibility)e.NewValue == Visibility.Visible)
            {
                if (d is OIIUC)
                {
                    if (EnableOIIWinForm)
                    {
                        ((OIIUC)d).SignUpAccountWidgetWF.Reload();
                        LoggerUtil.CloudLoggingInfo("OII", "OIIWinForm Flow::IntuitAccountWidgetHostWFUC SingUp");
                    }
                    else
                    {
                        ((OIIUC)d).SignUpAccountWidget.Reload();
                        LoggerUtil.CloudLoggingInfo("OII", "OIIWPF Flow::IntuitAccountWidgetHostUC SingUp");
                    }
                }
            }
        }

        #region OII Events

        /// <summary>
        /// The wanted panel is recorded before the refresh, so if the machine is offline the choice
        /// survives until Try Again.
        /// </summary>
        private void OnSignUpButtonClick(object sender, RoutedEventArgs e)
        {
            displayScreen = "SignUp";
            RefreshOIIScreen();

            LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User clicked on SignUp button. IsGuestOptionVisible = " + VM.ShowGuestCheckout.ToString());
        }

        /// <summary>
        /// Sets the process-wide guest checkout flag before asking the host to hide the window, so
        /// the flag is already set when the close request is published.
        /// </summary>
        private void OnContinueAsGuest(object sender, RoutedEventArgs e)
        {
            OIIHandler.SetGuestCheckoutFlag(true);
            VM.RequestClose();

            LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User selected Guest login ");
        }

        private void OnSignInButtonClick(object sender, RoutedEventArgs e)
        {
            displayScreen = "SignIn";
            RefreshOIIScreen();

            LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User clicked on SignIn button. IsGuestOptionVisible = "+ VM.ShowGuestCheckout.ToString());
        }

        /// <summary>
        /// Leaving learn more: SetShouldDisplayLearnMore(false) hides that section and shows the
        /// sign-in/sign-up options again.
        /// </summary>
        private void OnBackToOIIHome(object sender, RoutedEventArgs e)
        {
            VM.SetShouldDisplayLearnMore(false);
        }

        private void OnWebWidgetLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Only a result whose SignInResult reports Success acts on the topic. TTOImport closes at
        /// once with the success panel collapsed, while Import1099, FileMenu and Ecommerce show the
        /// success screen and close after five seconds. A success also marks the view model as
        /// signed in. A metric with the static OIIType step and a Success action is then published
        /// whenever the view model exists.
        /// </summary>
        private void OnIntuitAccountSignInCompleted(object sender, RoutedEventArgs eventArgs)
        {
            // The as-cast gives null for any other event args type, and the checks below then
            // treat it like a failed sign-in.
            IntuitSignInCompletedEventArgs e = eventArgs as IntuitSignInCompletedEventArgs;
            if (e != null && e.SignInResult != null && e.SignInResult.Success)
            {
                switch (OIITopicType)
                {
                    case TopicType.TTOImport:
                        OIISucessSignIn = Visibility.Collapsed;
                        closeDialogueAndRefreshUserInfo();
                        break;
                    case TopicType.Import1099:
                    case TopicType.FileMenu:
                    case TopicType.Ecommerce:
                        SetupSignInUpSuccessScreen();
                        break;
                    default:
                        break;
                }
            }

            if (VM != null && e != null && e.SignInResult != null && e.SignInResult.Success)
            {
                VM.isUserSingedIn = true;
            }

            if (VM != null)
            {
                Analytics.Import.OII imprMetrics = new Analytics.Import.OII()
                {
                    Step = OIIType,
                    Action = OIIAction.Success.ToString()
                };

                Kernel.ServiceMediator.EventMediator.Publish(
                    "Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                    null,
                    new ImprovedMetricsAggregatorEventArgs(imprMetrics) { SendToSplunk = true });
            }
        }

        /// <summary>
        /// Runs the action once after the given delay on the UI dispatcher. The tick handler
        /// invokes the action and then stops the timer, so no second tick follows a normal return;
        /// for example, 5000 gives a five-second interval.
        /// </summary>
        private void DelayAction(int MilliSec, Action action)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Tick += (a, b) =>
            {
                action.Invoke();
                timer.Stop();
            };
            timer.Interval = TimeSpan.FromMilliseconds(MilliSec);
            timer.Start();
        }

        /// <summary>
        /// Order of publication: the window hide request first, then a user-information refresh
        /// carrying the topic, then the OIISignIn command carrying the stored workflow.
        /// </summary>
        private void closeDialogueAndRefreshUserInfo()
        {
            VM.RequestClose();
            OIISignInSignOutEventArgs e = new OIISignInSignOutEventArgs();
            e.SignInSignOutResponseArgs = OIITopicType;
            Kernel.ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.RefreshUserInformation", this, e);

            Kernel.ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.OIISignIn", this, new OIIEventArgs() { Workflow = workflow });
        }

        /// <summary>
        /// Any widget load failure is turned into an alert command with an OK button and an error
        /// icon; the current panel is left as it is.
        /// </summary>
        private void OnWebWidgetLoadFailed(object sender, RoutedEventArgs e)
        {
            Kernel.ServiceMediator.CommandMediator.Publish(
                        "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt",
                        this,
                        new AlertEventArgs(
                            "Unable to connect. Please check your internet connection and try again.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error));
        }

        /// <summary>
        /// A successful sign-up refreshes user information with the current topic and, if the view
        /// model exists, publishes a SignUp success metric. Unlike sign-in, it neither shows the
        /// success panel nor closes the dialog.
        /// </summary>
        private void OnIntuitAccountSignUpCompleted(object sender, RoutedEventArgs eventArgs)
        {
            IntuitSignUpCompletedEventArgs e = eventArgs as IntuitSignUpCompletedEventArgs;
            if (e != null && e.Success)
            {
                OIISignInSignOutEventArgs e1 = new OIISignInSignOutEventArgs();
                e1.SignInSignOutResponseArgs = OIITopicType;
                Kernel.ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.RefreshUserInformation", this, e1);

                if (VM != null)
                {
                    Analytics.Import.OII imprMetrics = new Analytics.Import.OII()
                    {
                        Step = OIIStep.SignUp.ToString(),
                        Action = OIIAction.Success.ToString()
                    };

                    Kernel.ServiceMediator.EventMediator.Publish(
                        "Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                        null,
                        new ImprovedMetricsAggregatorEventArgs(imprMetrics) { SendToSplunk = true });
                }
            }
        }

        /// <summary>
        /// Connectivity is judged only by whether a fixed host name resolves through the DNS
        /// resolver service. A return code of 0 means resolvable; any other code counts as offline.
        /// </summary>
        private bool IsConnected()
        {
            return VerifyInternetConnectivityInterfaces();
        }

        private static bool VerifyInternetConnectivityInterfaces()
        {
            return CommonUtils.CommonUtils.DNSResolverCheckService.IsDomainDNSResolvable("www.vendor.example") == 0;
        }

        private void OfflineOverlayUC_TryAgainButtonClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Publishes a Help step metric, then switches the view model so learn more shows and the
        /// sign-in/sign-up options hide. The log line is written even when the view model is
        /// missing.
        /// </summary>
        private void DisplayLearnMore(object sender, MouseButtonEventArgs e)
        {
            Keyboard.ClearFocus();

            RestoreScrollViewMargingToDefault(false);
        
            if (VM != null)
            {
                Analytics.Import.OII imprMetrics = new Analytics.Import.OII()
                {
                    Step = OIIStep.Help.ToString()
                };

                Kernel.ServiceMediator.EventMediator.Publish(
                    "Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                    null,
                    new ImprovedMetricsAggregatorEventArgs(imprMetrics) { SendToSplunk = true });

                VM.SetShouldDisplayLearnMore(true);
            }
            LoggerUtil.CloudLoggingInfo("OII", "OII Flow::User clicked on Learn more link");
        }


        #endregion
    }


    /// <summary>
    /// View Model of OII User Control
    /// </summary>
    public class OIIViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the topic copied in by OIIUC.OIITopicType; it is plain storage with no change
        /// notification.
        /// </summary>
        private TopicType oiiTopic;

        public TopicType OIITopic
        {
            get
            {
                return oiiTopic;
            }
            set
            {
                oiiTopic = value;
            }
        }

        /// <summary>
        /// Set to true only by a successful sign-in in OIIUC; the constructor starts it false.
        /// </summary>
        public bool isUserSingedIn { get; set; }

        /// <summary>
        /// Allows the View to report metrics
        /// </summary>
        public System.Action<string, System.Collections.Generic.Dictionary<string, string>> SendMetrics;


        /// <summary>
        /// Constructs a new OII View Model and sets up metrics handler
        /// </summary>
        public OIIViewModel()
        {
            // Each new view model resets the process-wide guest checkout flag and points
            // SendMetrics at the mediator-based handler.
            isUserSingedIn = false;
            OIIHandler.SetGuestCheckoutFlag(false);
            this.SendMetrics = this.SendMetricsHandler;
        }

        
        /// <summary>
        /// Requests OII User Control to close
        /// </summary>
        public void RequestClose()
        {
            // Closing is delegated by publishing the HideOIIWindow command with this view model as
            // sender and no arguments. The close command, guest checkout and the sign-in
            // completion path all use it.
            Kernel.ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.HideOIIWindow", this, null);
        }

        #region Commands

        /// <summary>
        /// Created on the first read of CloseCommand and reused afterwards.
        /// </summary>
        private System.Windows.Input.ICommand closeCommand;

        /// <summary>
        /// Command that request application hosting the control to close OII window
        /// </summary>
        /// <value>
        /// Close command
        /// </value>
        public System.Windows.Input.ICommand CloseCommand
        {
            // Built lazily on first access, so every binding gets the same RelayCommand instance;
            // executing it requests the window close.
            get
            {
                if (this.closeCommand == null)
                {
                    this.closeCommand = new RelayCommand<string>(
                        parameter =>
                        {
                            this.CloseCommandExecute(parameter);
                        });
                }

                return this.closeCommand;
            }
        }

        private void CloseCommandExecute(string param)
        {
            this.RequestClose();
        }
        #endregion
        /// <summary>
        /// Raises appropriate event to Metrics Tracker for metrics purposes
        /// </summary>
        /// <param name="eventName">Event name passed</param>
        /// <param name="properties">Properties passed in event</param>
        private void SendMetricsHandler(string eventName, System.Collections.Generic.Dictionary<string, string> properties)
        {
            // Publishes a generic metrics event with the event name and property dictionary,
            // unlike the improved-metrics events OIIUC sends.
            Kernel.ServiceMediator.EventMediator.Publish(
                    "Intuit.Dalvevik.Map.MetricsEvent",
                    null,
                   new MetricsAggregatorEventArgs(eventName, properties));
        }
        /// <summary>
        /// Workflow text shown by the view, set from OIIUC during home screen setup; it raises no
        /// change notification.
        /// </summary>
        private string _workflowText = string.Empty;
        public string WorkflowText
        {
            get
            {
                return _workflowText;
            }
            set
            {
                _workflowText = value;
            }
        }
        private bool _isHeaderImageVisible;

        /// <summary>
        /// Determines whether the header image should be visible or not.
        /// It simply signals to View Model changes that it comes from View for data binding
        /// </summary>
        public bool IsHeaderImageVisible
        {
            get
            {
                return this._isHeaderImageVisible;
            }
            set
            {
                this._isHeaderImageVisible = value;
                this.OnPropertyChanged("IsHeaderImageVisible");
            }
        }

        /// <summary>
        /// These internal setters let OIIUC change the flags through the notifying properties, so
        /// bound elements update.
        /// </summary>
        internal void SetHeaderImageVisible(bool value)
        {
            this.IsHeaderImageVisible = value;
        }

        private bool _shouldCloseButtonVisible;

        /// <summary>
        /// Determines whether close button should be visible or not
        /// It simply signals to View Model changes that it comes from View for data binding
        /// </summary>
        public bool ShouldCloseButtonVisible
        {
            get
            {
                return this._shouldCloseButtonVisible;
            }
            set
            {
                this._shouldCloseButtonVisible = value;
                this.OnPropertyChanged("ShouldCloseButtonVisible");
            }
        }

        internal void SetCloseButtonVisible(bool value)
        {
            this.ShouldCloseButtonVisible = value;
        }

        private bool _shouldSignInSignUpBeVisible;

        /// <summary>
        /// Determines whether the sign in and sign up options should be visible or not.
        /// It simply signals to View Model changes that it comes from View for data binding
        /// </summary>
        public bool ShouldSignInSignUpBeVisible
        {
            get
            {
                return this._shouldSignInSignUpBeVisible;
            }
            set
            {
                this._shouldSignInSignUpBeVisible = value;
                this.OnPropertyChanged("ShouldSignInSignUpBeVisible");
            }
        }

        private bool _shouldLearnMoreBeVisible;

        /// <summary>
        /// Determines whether the learn more section should be visible or not.
        /// It simply signals to View Model changes that it comes from View for data binding
        /// </summary>
        public bool ShouldLearnMoreBeVisible
        {
            get
            {
                return this._shouldLearnMoreBeVisible;
            }
            set
            {
                this._shouldLearnMoreBeVisible = value;
                this.OnPropertyChanged("ShouldLearnMoreBeVisible");
            }
        }
        /// <summary>
        /// Backing field of the guest checkout option; false until SetupOIIHomeScreen turns it on.
        /// </summary>
        private bool _showGuestCheckout;

        internal void SetGuestCheckoutVisible(bool value)
        {
            this.ShowGuestCheckout = value;
        }
        public bool ShowGuestCheckout
        {
            get
            {
                return this._showGuestCheckout;
            }
            set
            {
                this._showGuestCheckout = value;
                this.OnPropertyChanged("ShowGuestCheckout");
            }
        }

        /// <summary>
        /// Keeps learn more and the sign-in/sign-up options mutually exclusive: true shows learn
        /// more and hides the options, and false does the reverse.
        /// </summary>
        internal void SetShouldDisplayLearnMore(bool value)
        {
            this.ShouldLearnMoreBeVisible = value;
            this.ShouldSignInSignUpBeVisible = !value;
        }
    }
}
