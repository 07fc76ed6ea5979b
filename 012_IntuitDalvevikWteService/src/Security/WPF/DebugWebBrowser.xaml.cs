namespace Intuit.Dalvevik.Wte.Service.Security.WPF
{
    using System.Windows;
    using Intuit.Dalvevik.Wte.Service.Security.ViewModel;

    /// <summary>
    /// Interaction logic for DebugWebBrowser.xaml
    /// </summary>
    public partial class DebugWebBrowser : Window
    {
        private DebugWebBrowserViewModel myViewModel;

        /// <summary>
        /// Initializes a new instance of the DebugWebBrowser class.
        /// </summary>
        public DebugWebBrowser()
        {
            // Must come first: iBrowser only exists once the component is initialized.
            this.InitializeComponent();

            myViewModel = new DebugWebBrowserViewModel(this.iBrowser);
            // Subscribed before the window shows, so filter events from the first navigation are
            // logged.
            myViewModel.Start();
            this.DataContext = myViewModel;

            // The subscription is released when the window closes. Without this, the mediator
            // would keep the view model alive and keep appending to its log.
            Closed += new System.EventHandler(OnClosed);
        }

        private void OnClosed(object sender, System.EventArgs e)
        {
            myViewModel.Release();
        }
    }
}
