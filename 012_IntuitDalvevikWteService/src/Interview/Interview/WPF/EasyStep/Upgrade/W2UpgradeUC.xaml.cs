/*
 * Gives the W-2 upgrade view its own new UpgradeViewModel.
 */
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade
{
    /// <summary>
    /// Interaction logic for W2UpgradeUC.xaml
    /// </summary>
    public partial class W2UpgradeUC : UserControl
    {
        public W2UpgradeUC()
        {
            // Each instance of this control gets a separate view model, set before
            // InitializeComponent builds the bound XAML.
            UpgradeViewModel upgradeViewModel = new UpgradeViewModel();
            this.DataContext = upgradeViewModel;

            InitializeComponent();
        }
    }
}
