/*
 * Shows the privacy information window opened from the crash-report dialog, styled from the same
 * ViewConfiguration, with a link that opens the privacy policy through the shell. The caller must
 * set ViewConfiguration before the window loads.
 */
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Map.Features.Reporter;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities.WPF
{
    /// <summary>
    /// Interaction logic for PrivacyInfoWindow.xaml
    /// </summary>
    public partial class PrivacyInfoWindow : Window
    {
        public ViewConfiguration ViewConfiguration { get; set; }
        public static string privacyPolicyUrl = string.Empty;

        public PrivacyInfoWindow()
        {
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = new CultureInfo(Core.Util.LocalisationUtilities.ProductLocale);
            // As in CrashReporterDialog, this makes InitializeComponent skip its own load, so only
            // the versioned XAML URI below is used.
            this._contentLoaded = true;

            var assemblyName = this.GetType().Assembly.GetName();
            System.Windows.Application.LoadComponent(this, new Uri(string.Format("/{0};v{1};component/utilities/wpf/privacyinfowindow.xaml",
              assemblyName.Name, assemblyName.Version), UriKind.Relative));

            InitializeComponent();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowCustomStyler.Configure(this, BannerGrid, ViewConfiguration);
            ProductIconImage.Source = WindowCustomStyler.GetProductIconImage(ViewConfiguration);
        }

        private void PrivacyStatementHyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null PrivacyPolicyUri or a failed launch ends up in the catch and is only
                // logged.
                Process.Start(ViewConfiguration.PrivacyPolicyUri.ToString());
            }
            catch (System.Exception ex)
            {
                ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType).Error("Error while showing privacy policy url in browser", ex);
            }
        }
    }
}
