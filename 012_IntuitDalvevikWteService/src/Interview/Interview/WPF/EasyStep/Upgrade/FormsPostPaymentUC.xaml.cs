/*
 * User control whose constructor gives each instance its own new UpgradeViewModel as data context,
 * then builds its XAML content.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade {
    
    
    /// <summary>
    /// FormsPostPaymentUC
    /// </summary>
    public partial class FormsPostPaymentUC : System.Windows.Controls.UserControl {
        
        public FormsPostPaymentUC() {
            UpgradeViewModel viewModel = new UpgradeViewModel();
            // Set before InitializeComponent, so elements built from the XAML already inherit this
            // view model for their bindings.
            this.DataContext = viewModel;
            InitializeComponent();
        }
    }
}
