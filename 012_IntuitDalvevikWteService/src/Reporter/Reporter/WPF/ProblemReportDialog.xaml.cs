/*
 * Collects an optional e-mail address and comments for a problem report. It closes with a true
 * dialog result only when Send is clicked and any entered address passes a regular-expression
 * check, and Cancel closes with false. Privacy opens an owned modal information window.
 */
using System;
using System.Windows;
using System.Text.RegularExpressions;
using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Map.Features.Reporter.Tracing;

namespace Intuit.Dalvevik.Wte.Service.Reporter.Reporter.WPF
{
    /// <summary>
    /// Interaction logic for ProblemReportDialog.xaml
    /// </summary>
    internal partial class ProblemReportDialog : Window
    {
        /// <summary>
        /// Registered as dependency properties so XAML can bind to them; both start as empty
        /// strings.
        /// </summary>
        public static readonly DependencyProperty EmailAddressProperty = DependencyProperty.Register("EmailAddress", typeof(string), typeof(ProblemReportDialog), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty UserCommentsProperty = DependencyProperty.Register("UserComments", typeof(string), typeof(ProblemReportDialog), new PropertyMetadata(string.Empty));

        public string EmailAddress
        {
            get
            {
                return (string)GetValue(EmailAddressProperty);
            }
            set
            {
                SetValue(EmailAddressProperty, value);
            }
        }

        public string UserComments
        {
            get
            {
                return (string)GetValue(UserCommentsProperty);
            }
            set
            {
                SetValue(UserCommentsProperty, value);
            }
        }

        public ProblemReportDialog()
        {
            InitializeComponent();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Once activated, the dialog stops staying above other windows.
            Topmost = false;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ReporterTraceSource.Instance.Info("User declined to send report");
            DialogResult = false;
            // If the user presses "Cancel", don't allow submission
            Close();
        }
        

        private void SendButton_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckEmailIsValid())
            {
                return;
            }
            DialogResult = true;
            Close();
        }

        private bool CheckEmailIsValid()
        {
            // An empty box is accepted, so the address is optional; only non-empty text must
            // match.
            if (EmailTextBox.Text.Length > 0 && !IsEmailValid(EmailTextBox.Text))
            {
                System.Windows.MessageBox.Show(this, "Please enter a valid e-mail address", "Invalid Email Address");
                return false;
            }
            return true;
        }

        private static bool IsEmailValid(string email)
        {
            var emailValidationExpr = new Regex(@"^[\w-]+(\.[\w-]+)*@([a-z0-9-]+(\.[a-z0-9-]+)*?\.[a-z]{2,6}|(\d{1,3}\.){3}\d{1,3})(:\d{4})?$", RegexOptions.IgnoreCase);
            return emailValidationExpr.IsMatch(email);
        }

        private void Privacy_Click(object sender, RoutedEventArgs e)
        {
            PrivacyInfoWindow privacyInfoDialog = new PrivacyInfoWindow();
            // Setting Owner ties the privacy window to this dialog while it is shown modally.
            privacyInfoDialog.Owner = this;

            privacyInfoDialog.ShowDialog();
        }
    }
}
