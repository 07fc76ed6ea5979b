/*
 * Code-behind that shares QBReconcileUnassignedAccountsViewModel with
 * QBReconcileUnassignedAccountsUC. Its parameterless constructor passes
 * AccountsToReconcile.UnableToAutomaticallyAssign rather than MatchingTaxLinesAvailable. The
 * context constructor passes only the ViewExecutionContext, so no enum value is supplied on that
 * path.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    /// <summary>
    /// Interaction logic for QBUnassignedAccountsForUserInputUC.xaml
    /// </summary>
    public partial class QBUnassignedAccountsForUserInputUC : UserControl
    {
        public QBUnassignedAccountsForUserInputUC()
        {
            InitializeComponent();
            QBReconcileUnassignedAccountsViewModel viewModel = new QBReconcileUnassignedAccountsViewModel(AccountsToReconcile.UnableToAutomaticallyAssign);
            DataContext = viewModel;
        }

        public QBUnassignedAccountsForUserInputUC(ViewExecutionContext viewExecutionContext)
        {
            InitializeComponent();
            QBReconcileUnassignedAccountsViewModel viewModel = new QBReconcileUnassignedAccountsViewModel(viewExecutionContext);
            DataContext = viewModel;
        }
    }
}
