/*
 * Code-behind that binds the multiple-copy reconciliation view to
 * QBReconcileMultipleRentalAccountsViewModel. The parameterless constructor gets a view model that
 * reads configuration and builds its rows. The constructor taking a ViewExecutionContext gets one
 * with no-op commands and no rows built.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    /// <summary>
    /// Interaction logic for QBReconcileMultipleRentalAccountsUC.xaml
    /// </summary>
    public partial class QBReconcileMultipleRentalAccountsUC : UserControl
    {
        public QBReconcileMultipleRentalAccountsUC()
        {
            InitializeComponent();
            QBReconcileMultipleRentalAccountsViewModel viewModel = new QBReconcileMultipleRentalAccountsViewModel();
            DataContext = viewModel;
        }

        public QBReconcileMultipleRentalAccountsUC(ViewExecutionContext viewExecutionContext)
        {
            InitializeComponent();
            QBReconcileMultipleRentalAccountsViewModel viewModel = new QBReconcileMultipleRentalAccountsViewModel(viewExecutionContext);
            DataContext = viewModel;
        }
    }
}
