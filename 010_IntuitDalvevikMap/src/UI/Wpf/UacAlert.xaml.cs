/*
 * A window whose button launches the Windows User Account Control settings program. The path is
 * built from the system folder, using the 32-bit system folder on 64-bit Windows. Any failure to
 * start the process is logged rather than shown to the user.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System;
using System.ComponentModel;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Interaction logic for UacAlert.xaml
    /// </summary>
    public partial class UacAlert : Window
    {
        public UacAlert()
        {
            InitializeComponent();
        }

        private string GetUacPath()
        {
            if (!System.Environment.Is64BitOperatingSystem)
            {
                return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System), "UserAccountControlSettings.exe");
            }
            else
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), "UserAccountControlSettings.exe");
            }
        }

        private void OpenUacSettings()
        {
            string uacPath = GetUacPath();
            // Every exception from Process.Start is caught and logged, so a missing file or a
            // cancelled elevation prompt only leaves a log entry.
            try
            {
                System.Diagnostics.Process.Start(uacPath);
            }
            catch (Win32Exception ex)
            {
                Logger.Instance().Error("UacAlert::OpenUacSettings:" + ex);
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Instance().Error("UacAlert::OpenUacSettings - The process object has already been disposed." + ex);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Instance().Error("UacAlert::OpenUacSettings:" + ex);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("UacAlert::OpenUacSettings:" + ex);
            }
        }

        private void updateSettings_Click(object sender, RoutedEventArgs e)
        {
            OpenUacSettings();
        }
    }
}
