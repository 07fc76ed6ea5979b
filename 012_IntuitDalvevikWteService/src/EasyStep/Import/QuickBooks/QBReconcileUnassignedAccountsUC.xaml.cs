/*
 * Code-behind that binds the unassigned-accounts view to QBReconcileUnassignedAccountsViewModel.
 * The parameterless constructor passes AccountsToReconcile.MatchingTaxLinesAvailable to the view
 * model. The context constructor passes only the ViewExecutionContext.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    /// <summary>
    /// Interaction logic for QBReconcileUnassignedAccountsUC.xaml
    /// </summary>
    public partial class QBReconcileUnassignedAccountsUC : UserControl
    {
        public QBReconcileUnassignedAccountsUC()
        {
            InitializeComponent();
            // QBUnassignedAccountsForUserInputUC builds the same view model type, but with
            // UnableToAutomaticallyAssign.
            QBReconcileUnassignedAccountsViewModel viewModel = new QBReconcileUnassignedAccountsViewModel(AccountsToReconcile.MatchingTaxLinesAvailable);
            DataContext = viewModel;
        }

        public QBReconcileUnassignedAccountsUC(ViewExecutionContext viewExecutionContext)
        {
            InitializeComponent();
            QBReconcileUnassignedAccountsViewModel viewModel = new QBReconcileUnassignedAccountsViewModel(viewExecutionContext);
            DataContext = viewModel;
        }
    }
}
