/*
 * Hosts a TurboTax Cloud sign-in widget inside a WPF window. A feature flag picks either the
 * WinForms-based host or the WPF host. The window closes when sign-in completes, recording
 * IsAuthenticated, or when the widget fails to load, in which case an alert command is published.
 * The host is built in the Loaded handler from the scope and username stored by the constructor,
 * and it is disposed when the window closes.
 */
using System;
using System.Windows;
using Intuit.Dalvevik.LoggerWindows;

namespace Intuit.Dalvevik.Wte.Service.Authentication.Authentication.WPF
{
    /// <summary>
    /// Interaction logic for IntuitAccountSignInWindow.xaml
    /// </summary>
    public partial class IntuitAccountSignInWindow
    {
        private IntuitAccountWidgetHostUC SignInAccountWidget;
        private IntuitAccountWidgetHostWFUC SignInAccountWidgetWF;
        /// <summary>
        /// Static, so the flag is read once, when the class is first used. Windows opened later
        /// keep the same hosting path even if the feature state changes.
        /// </summary>
        private static bool EnableIDOWinForm = Pmcs.Pmcs.FeatureState("enableIDOWinForm", false);
        private ScopeType _scopeType;
        private string _username;
        /// <summary>
        /// The base call is inside the try, so an exception from it or from the render-mode switch
        /// is logged rather than thrown. The window then opens with its default rendering.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            try
            {
                base.OnSourceInitialized(e);
                if (Pmcs.Pmcs.FeatureState("disablehardwareacceleration", false))
                {
                    Map.UI.Wpf.DisableHardwareAcceleration.disableHardwareAcceleration(this);
                    LoggerUtil.CloudLoggingInfo("IntuitAccountSignInWindow", "Set the renderMode to Software only");
                }

            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("IntuitAccountSignInWindow", "Exception in Setting renderMode as Software only: " + ex);
            }
        }

        /// <summary>
        /// The username defaults to empty. Both values are only stored here because the widget is
        /// created later, in the Loaded handler.
        /// </summary>
        public IntuitAccountSignInWindow(ScopeType scopeType, string username = "")
        {
            InitializeComponent();
            Loaded += IntuitAccountSignInWindow_Loaded;
            _scopeType = scopeType;
            _username = username;
        }

        /// <summary>
        /// Both branches differ only in the host type. Each one wires the same three handlers, ties
        /// disposal to Closing and adds the host to WidgetStackPanel.
        /// </summary>
        internal void IntuitAccountSignInWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (EnableIDOWinForm)
            {
                LoggerUtil.CloudLoggingInfo("IDO", "IDOWinForm Flow::IntuitAccountWidgetHostWFUC SingIn");
                SignInAccountWidgetWF = new IntuitAccountWidgetHostWFUC
                {
                    Name = "SignInAccountWidget",
                    WidgetType = ViewModel.WidgetType.SignIn,
                    Username = _username
                };
                SignInAccountWidgetWF.WebWidgetLoaded += OnWebWidgetLoaded;
                SignInAccountWidgetWF.WebWidgetLoadFailed += OnWebWidgetLoadFailed;
                SignInAccountWidgetWF.SignInCompleted += OnIntuitAccountSignInCompleted;
                // Both close paths, after sign-in completes and after a load failure, raise
                // Closing, so the host is disposed in either case.
                Closing += (senderObj, args) => SignInAccountWidgetWF.Dispose();
                SignInAccountWidgetWF.ScopeType = _scopeType;
                // Only the ItsDeductible scope overrides the title; every other scope keeps the
                // title set in XAML.
                if (_scopeType == ScopeType.ItsDeductible)
                {
                   
                    this.Title = "TurboTax - ItsDeductible";
                }
                WidgetStackPanel.Children.Add(SignInAccountWidgetWF);
            }
            else
            {
                LoggerUtil.CloudLoggingInfo("IDO", "IDOWPF Flow::IntuitAccountWidgetHostUC SingIn");
                SignInAccountWidget = new IntuitAccountWidgetHostUC
                {
                    Name = "SignInAccountWidget",
                    WidgetType = ViewModel.WidgetType.SignIn,
                    Username = _username
                };
                SignInAccountWidget.WebWidgetLoaded += OnWebWidgetLoaded;
                SignInAccountWidget.WebWidgetLoadFailed += OnWebWidgetLoadFailed;
                SignInAccountWidget.SignInCompleted += OnIntuitAccountSignInCompleted;
                Closing += (senderObj, args) => SignInAccountWidget.Dispose();
                SignInAccountWidget.ScopeType = _scopeType;
                if (_scopeType == ScopeType.ItsDeductible)
                {
                    this.Title = "TurboTax - ItsDeductible";
                }
                WidgetStackPanel.Children.Add(SignInAccountWidget);
            }
        }
        /// <summary>
        /// Stays false unless a completed sign-in reports success. The caller reads it after the
        /// window has closed.
        /// </summary>
        public bool IsAuthenticated { get; set; }

        internal void OnIntuitAccountSignInCompleted(object sender, RoutedEventArgs eventArgs)
        {
            var args = eventArgs as IntuitSignInCompletedEventArgs;
            // Each check guards the next one. Event args of another type make args null, so the
            // result is false; a null SignInResult also gives false.
            IsAuthenticated = args != null && args.SignInResult != null && args.SignInResult.Success;
            Close();
        }

        internal void OnWebWidgetLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The window closes before the alert is published, so the message does not appear over the
        /// sign-in window. IsAuthenticated is left unchanged.
        /// </summary>
        internal void OnWebWidgetLoadFailed(object sender, RoutedEventArgs e)
        {
            Close();
            Wte.Kernel.ServiceMediator.CommandMediator.Publish(
                "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this,
                new Map.UI.AlertEventArgs(
                    "Unable to connect to TurboTax Cloud for sign-in. Please check your internet connection and try again.", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error));
        }

        /// <summary>
        /// Recenters the window in the work area after every size change. For example, a work area
        /// 1920 wide starting at Left 0 and a window 800 wide give Left = (1920 - 800) / 2 + 0 =
        /// 560.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var window = (Window)sender;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Left = (SystemParameters.WorkArea.Width - window.ActualWidth) / 2 + SystemParameters.WorkArea.Left;
            window.Top = (SystemParameters.WorkArea.Height - window.ActualHeight) / 2 + SystemParameters.WorkArea.Top;
        }

    }
}
