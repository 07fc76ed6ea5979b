/*
 * Code-behind for a WPF user control that gives itself a fresh UpgradeViewModel as its binding
 * source before loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade
{
    /// <summary>
    /// Interaction logic for PremierPostPaymentUC.xaml
    /// </summary>
    public partial class PremierPostPaymentUC : UserControl
    {
        public PremierPostPaymentUC()
        {
            // Set before InitializeComponent so bindings resolve against this view model at load;
            // instances never share one.
            this.DataContext = new UpgradeViewModel();
            InitializeComponent();
        }
    }
}
