/*
 * Runs the backup-to-cloud dialog as a WPF window, with a BackupToCloudViewModel as its data
 * context. The view model's close and widget-reload events are passed on to Close and to the
 * sign-in or sign-up account widgets, and those subscriptions are removed when the window closes.
 * Account widget callbacks do one of three things: report the loaded widget back to the view
 * model, raise an error alert through the command mediator, or start a backup after a successful
 * sign-in.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Authentication.Authentication.WPF;
using Intuit.Dalvevik.Wte.Service.Authentication.ViewModel;
using Intuit.Dalvevik.Wte.UseCase;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.CloudStore
{
    /// <summary>
    /// Interaction logic for BackupToCloudView.xaml
    /// </summary>
    public partial class BackupToCloudView: System.Windows.Window
    {
        private readonly BackupToCloudViewModel myVm;

        public BackupToCloudView(BackupToCloudViewModel vm)
        {
            InitializeComponent();
            myVm = vm;
            DataContext = myVm;

            // These handlers are removed again in OnClosing, so the view model keeps no reference
            // to a closed window.
            myVm.RequestClose += OnRequestClose;
            myVm.ReloadSignInAccountWidget += OnReloadSignInAccountWidget;
            myVm.ReloadSignUpAccountWidget += OnReloadSignUpAccountWidget;

            Closing += OnClosing;
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            Close();
        }

        private void OnReloadSignInAccountWidget(object sender, EventArgs eventArgs)
        {
            SignInAccountWidget.Reload();
        }

        private void OnReloadSignUpAccountWidget(object sender, EventArgs eventArgs)
        {
            SignUpAccountWidget.Reload();
        }

        /// <summary>
        /// Disposes both account widgets before detaching from the view model; this runs whether
        /// the close was requested by the view model, by sign-in completion or by the user.
        /// </summary>
        private void OnClosing(object sender, EventArgs e)
        {
            SignInAccountWidget.Dispose();
            SignUpAccountWidget.Dispose();

            myVm.RequestClose -= OnRequestClose;
            myVm.ReloadSignInAccountWidget -= OnReloadSignInAccountWidget;
            myVm.ReloadSignUpAccountWidget -= OnReloadSignUpAccountWidget;
        }

        /// <summary>
        /// The window is closed before the backup starts, so OnClosing has already disposed the
        /// widgets; the backup runs only when the routed args are IntuitSignInCompletedEventArgs
        /// with a non-null, successful SignInResult.
        /// </summary>
        private async void OnIntuitAccountSignInCompleted(object sender, RoutedEventArgs eventArgs)
        {
            Close();
            var e = eventArgs as IntuitSignInCompletedEventArgs;
            if (e != null)
            {
                if (e.SignInResult != null && e.SignInResult.Success)
                {
                    await myVm.BackupCurrentTaxReturnToCloud();
                }
            }
        }

        /// <summary>
        /// Only an IntuitAccountWidgetHostUC sender is reported; the view model then switches from
        /// the intro panel to the panel matching its WidgetType.
        /// </summary>
        private void OnWebWidgetLoaded(object sender, RoutedEventArgs e)
        {
            var accountWidget = sender as IntuitAccountWidgetHostUC;
            if (accountWidget != null)
            {
                myVm.ShowWidget(accountWidget.WidgetType);
            }
        }

        private void OnWebWidgetLoadFailed(object sender, RoutedEventArgs e)
        {
            ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs("Unable to connect to TurboTax Cloud. Please check your internet connection and try again.", MessageBoxButtons.OK, MessageBoxIcon.Error));
        }
    }
}
