/*
 * Each time the control loads, this creates a new ProReviewTestStatusViewModel, makes it the
 * DataContext, fills StatusComboBox from its StatusCollection and selects the first status.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.ProReview
{
    using System.Windows.Controls;

    public partial class ProReviewTestStatusUC : UserControl
    {
        public ProReviewTestStatusUC()
        {
            this.InitializeComponent();
            // Setup waits for Loaded, which comes after InitializeComponent has created
            // StatusComboBox.
            this.Loaded += this.ProReviewTestStatusUC_Loaded;
        }

        private void ProReviewTestStatusUC_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ProReviewTestStatusViewModel viewModel = new ProReviewTestStatusViewModel();
            this.DataContext = viewModel;

            this.StatusComboBox.ItemsSource = viewModel.StatusCollection;

            this.StatusComboBox.SelectedIndex = 0;
        }

    }
}
