/*
 * Shows a window telling the user that Windows 7 SP1 is not supported, bound to a view model that
 * supplies the message text. The window closes when the view model raises its close action.
 */
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Startup.WPF
{
    /// <summary>
    ///  Interaction logic for Windows7Sp1NotSupportedView.xaml
    /// </summary>
    public partial class Windows7Sp1NotSupportedView : Window
    {
        private ViewModel.Windows7SP1NotSupportedViewModel unSupportedOSWin7;

        public Windows7Sp1NotSupportedView()
        {
            InitializeComponent();
            unSupportedOSWin7 = new ViewModel.Windows7SP1NotSupportedViewModel();
            unSupportedOSWin7.SetMessageContent();
            this.DataContext = unSupportedOSWin7;
            unSupportedOSWin7.CloseAction += () => {
                // The view model may raise CloseAction from any thread, so Close is marshalled
                // onto the window's UI thread.
                this.Dispatcher.Invoke(() =>
                {
                    this.Close();
                });
            };
        }

        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Makes ShowDialog return false whichever way the window is closed.
            this.DialogResult = false;
            base.OnClosing(e);
        }
    }
}
