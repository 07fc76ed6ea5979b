/*
 * Shows the cloud tax return list as a WPF window whose data context is a CloudTaxReturnsListVM.
 * The view model's RequestClose closes the window, and that subscription is removed when the
 * window starts closing. The parameterless constructor only loads the XAML and attaches no view
 * model.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Authentication.Authentication.WPF;
using Intuit.Dalvevik.Wte.Service.Authentication.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.CloudStore
{
    /// <summary>
    /// Interaction logic for CloudTaxReturnsListUC.xaml
    /// </summary>
    public partial class CloudTaxReturnsListUC : System.Windows.Window
    {
        readonly CloudTaxReturnsListVM myViewModel;

        public CloudTaxReturnsListUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is loaded before the view model is
        /// wired up.
        /// </summary>
        public CloudTaxReturnsListUC(CloudTaxReturnsListVM cloudTaxReturnListVM): this()
        {
            myViewModel = cloudTaxReturnListVM;
            myViewModel.RequestClose += OnRequestClose;
            Closing += (object sender, System.ComponentModel.CancelEventArgs args) => myViewModel.RequestClose -= OnRequestClose;
            DataContext = myViewModel;
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            Close();
        }
    }
}
