/*
 * Hosts a feedback window whose view model, built from the start and help contexts, signals
 * completion through CloseFeedback, which sets a true dialog result.
 */
using System.Windows;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Dalvevik.Wte.Service.Reporter.Reporter.WPF
{
    /// <summary>
    /// Interaction logic for FeedbackView.xaml
    /// </summary>
    public partial class FeedbackView : Window
    {
        private FeedbackViewModel myViewModel;
        
        public FeedbackView(FeedbackStartContext startContext, HelpContext helpContext)
        {
            InitializeComponent();
            myViewModel = new FeedbackViewModel(startContext, helpContext);
            myViewModel.CloseFeedback += OnCloseFeedback;
            this.DataContext = myViewModel;
        }

        private void OnFeedbackViewUnloaded(object sender, RoutedEventArgs e)
        {
            if (myViewModel != null)
            {
                // Detaching on unload stops the view model from holding a reference to this window
                // or calling into it after it is gone.
                myViewModel.CloseFeedback -= OnCloseFeedback;
            }
        }

        void OnCloseFeedback()
        {
            this.DialogResult = true;
        }
    }
}
