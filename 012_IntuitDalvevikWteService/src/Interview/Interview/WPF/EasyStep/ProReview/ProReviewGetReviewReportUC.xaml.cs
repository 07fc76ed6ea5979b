/*
 * Once WPF raises Loaded, the view gets a fresh ProReviewGetReviewReportViewModel as its data
 * context and moves keyboard focus to the first password box.
 */
using System.Windows.Controls;
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.ProReview
{
    /// <summary>
    /// Interaction logic for ProReviewGetReviewReportUC.xaml
    /// </summary>
    public partial class ProReviewGetReviewReportUC : UserControl
    {
        public ProReviewGetReviewReportUC()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ProReviewGetReviewReportUC_Loaded);
        }

        private void ProReviewGetReviewReportUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again if the control is re-added to the tree, and each time a new
            // view model replaces the old one.
            ProReviewGetReviewReportViewModel proReviewGetReviewReportViewModel = new ProReviewGetReviewReportViewModel();
            this.DataContext = proReviewGetReviewReportViewModel;
            FirstPasswordBox.Focus();
        }
    }
}
