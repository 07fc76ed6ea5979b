/*
 * Code-behind for a WPF user control that gives itself a fresh UpgradeViewModel as its binding
 * source before loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade
{
    /// <summary>
    /// Interaction logic for DeluxePostPaymentUC.xaml
    /// </summary>
    public partial class DeluxePostPaymentUC : UserControl
    {
        public DeluxePostPaymentUC()
        {
            // Setting the view model before InitializeComponent lets XAML bindings find it at
            // load; each control instance gets its own view model.
            this.DataContext = new UpgradeViewModel();
            InitializeComponent();
        }
    }
}
