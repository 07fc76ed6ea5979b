/*
 * Shows a modal crash-report window that collects an optional e-mail address, comments and upload
 * consent, and writes them to the shared CrashReporterService instance. The caller sets
 * ViewConfiguration before showing the window. On load, the window is styled through
 * WindowCustomStyler and its texts come from the configuration or from localized resources. Send
 * validates the e-mail, stores the inputs and sets DialogResult to true, while the links open the
 * support page or a PrivacyInfoWindow.
 */
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Resources;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Map.Features.Reporter;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities.WPF
{
    /// <summary>
    /// Interaction logic for CrashReporterDialog.xaml
    /// </summary>
    public partial class CrashReporterDialog : Window
    {
        /// <summary>
        /// Must be set before the window loads, since Window_Loaded and the click handlers
        /// dereference it without a null check.
        /// </summary>
        public ViewConfiguration ViewConfiguration { internal get; set; }

        private static ClientLogger sLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
        public CrashReporterDialog()
        {
            // Marking the content as loaded makes the generated InitializeComponent skip its own
            // load, so the versioned URI below is the only one used.
            this._contentLoaded = true;
            // Set before the XAML loads so that localized text resolves in the product locale.
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = new CultureInfo(LocalisationUtilities.ProductLocale);

            var assemblyName = this.GetType().Assembly.GetName();
            System.Windows.Application.LoadComponent(this, new Uri(string.Format("/{0};v{1};component/utilities/wpf/crashreporterdialog.xaml",
              assemblyName.Name, assemblyName.Version), UriKind.Relative));

            InitializeComponent();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Drops always-on-top once the window is active, so it no longer stays above other
            // windows.
            Topmost = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            sLog.Info("Loading CrashReporterDialog UI with locale: " + LocalisationUtilities.ProductLocale);
            WindowCustomStyler.Configure(this, BannerGrid, ViewConfiguration);
            ProductIconImage.Source = WindowCustomStyler.GetProductIconImage(this.ViewConfiguration);
            if (!string.IsNullOrWhiteSpace(ViewConfiguration.CancelButtonTitleOverride))
            {
                this.CancelButton.Content = ViewConfiguration.CancelButtonTitleOverride;
            }

            // Any non-null override wins, even an empty one; otherwise the header is built from
            // resource text and the short application name, joined by spaces.
            if (ViewConfiguration.HeaderWhenSolutionNotFound != null)
            {
                MainHeaderTextBlock.Text = ViewConfiguration.HeaderWhenSolutionNotFound;
            }
            else
            {
                MainHeaderTextBlock.Text = XAML_Resource.help_Text + " " + this.ViewConfiguration.AppShortName +
                    " " +
                    XAML_Resource.error_Text + " " + XAML_Resource.errorOccured_Text;
            }

            this.DetailTextBlock.Text = ViewConfiguration.DetailWhenSolutionNotFound;

            EmailTextBox.Focus();

            // Any value other than false checks the box.
            if (CrashReporterService.Instance.PermitCrashDataUpload != false)
            {
                this.UserConsentCheckBox.IsChecked = true;
            }
            else
            {
                this.UserConsentCheckBox.IsChecked = false;
            }
            // A title that still contains the generic application phrase is replaced by the
            // product name plus the updater text.
            if (Title.Contains("Intuit Application"))
            {
                Title = XAML_Resource.applicationName + XAML_Resource.updater_Text;
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType).Error("User declined to send report");
        }

        private void SendButton_Click(object sender, RoutedEventArgs e)
        {
            // An invalid non-empty address keeps the dialog open after the message box closes.
            if (!CheckEmailIsValid()) return;

            if (EmailTextBox.Text.Length > 0)
            {
                CrashReporterService.Instance.EmailAddress = EmailTextBox.Text.Trim();
            }

            if (CommentsTextBox.Text.Length > 0)
            {
                CrashReporterService.Instance.UserComments = CommentsTextBox.Text.Trim();
            }

            DialogResult = true;

            // Only an explicitly unchecked box withdraws consent; a checked or indeterminate
            // (null) box grants upload.
            if (UserConsentCheckBox.IsChecked != null
                && (bool)UserConsentCheckBox.IsChecked == false)
            {
                CrashReporterService.Instance.PermitCrashDataUpload = false;
            }
            else
            {
                CrashReporterService.Instance.PermitCrashDataUpload = true;
            }


            Close();
        }

        private bool CheckEmailIsValid()
        {
            // An empty address is accepted, since giving one is optional.
            if (this.EmailTextBox.Text.Length > 0 && !IsEmailValid(this.EmailTextBox.Text))
            {
                System.Windows.MessageBox.Show(this, XAML_Resource.validEmail_Text,
                    XAML_Resource.inValid_emailText);
                return false;
            }

            return true;
        }

        static bool IsEmailValid(string email)
        {
            Regex expression = new Regex(@"^[\w-]+(\.[\w-]+)*@([a-z0-9-]+(\.[a-z0-9-]+)*?\.[a-z]{2,6}|(\d{1,3}\.){3}\d{1,3})(:\d{4})?$");

            return expression.IsMatch(email);
        }

        private void ContactUsHyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a support URI the link does nothing; a failed launch is logged, not
                // shown.
                if (ViewConfiguration.CustomerSupportUri != null)
                {
                    Process.Start(ViewConfiguration.CustomerSupportUri.ToString());
                }
            }
            catch (Exception ex)
            {
                ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType).Error(ex);
            }
        }
        private void Privacy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PrivacyInfoWindow privacyInfoWindow = new PrivacyInfoWindow();
                // Owned by this dialog and given the same configuration, so it is styled alike and
                // stays in front of the dialog.
                privacyInfoWindow.Owner = this;
                privacyInfoWindow.ViewConfiguration = ViewConfiguration;
                privacyInfoWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType).Error(ex);
            }
        }
    }
}
