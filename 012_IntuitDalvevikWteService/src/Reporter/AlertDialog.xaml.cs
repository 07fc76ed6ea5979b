/*
 * Shows an alert that closes on any of its three buttons. Each click first hands the press to the
 * view model and only then closes the window, so the press is recorded before the window goes
 * away.
 */
using System.Windows;
using Intuit.Dalvevik.Map.UI;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Shows an alert (AlertViewModel over the AlertEventArgs); the button pressed becomes the alert's Result.
    /// </summary>
    public partial class AlertDialog : Window
    {
        private readonly AlertViewModel myViewModel;

        public AlertDialog(AlertEventArgs alertArgs)
        {
            InitializeComponent();
            myViewModel = new AlertViewModel(alertArgs);
            // Setting DataContext lets the window's bindings reach the view model.
            DataContext = myViewModel;
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            myViewModel.HandleButton1Press();
            // Close comes after the handler; in the reverse order the window would close before
            // the press was recorded.
            Close();
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            myViewModel.HandleButton2Press();
            Close();
        }

        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            myViewModel.HandleButton3Press();
            Close();
        }
    }
}
