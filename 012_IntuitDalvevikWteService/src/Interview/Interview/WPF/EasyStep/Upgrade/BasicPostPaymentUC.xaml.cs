/*
 * Gives the basic post-payment view its own new UpgradeViewModel.
 */
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade
{
    /// <summary>
    /// Interaction logic for BasicPostPaymentUC.xaml
    /// </summary>
    public partial class BasicPostPaymentUC : UserControl
    {
        public BasicPostPaymentUC()
        {
            // DataContext is set before InitializeComponent, so the bindings created while the
            // XAML loads already find this view model.
            UpgradeViewModel upgradeViewModel = new UpgradeViewModel();
            this.DataContext = upgradeViewModel;

            InitializeComponent();
        }
    }
}
