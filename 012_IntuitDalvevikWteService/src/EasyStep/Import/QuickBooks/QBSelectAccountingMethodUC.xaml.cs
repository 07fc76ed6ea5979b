/*
 * A WPF user control builds its XAML and binds it to a view model for choosing an accounting
 * method. The view model is created with or without a view execution context.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    /// <summary>
    /// Interaction logic for QBSelectAccountingMethodUC.xaml
    /// </summary>
    public partial class QBSelectAccountingMethodUC : UserControl
    {

        public QBSelectAccountingMethodUC()
        {
            InitializeComponent();

            var viewModel = new QBSelectAccountingMethodViewModel();

            DataContext = viewModel;
        }

        public QBSelectAccountingMethodUC(ViewExecutionContext viewExecutionContext)
        {
            InitializeComponent();

            // The context is passed on to the view model and is not kept by the control.
            var viewModel = new QBSelectAccountingMethodViewModel(viewExecutionContext);

            DataContext = viewModel;
           
        }
    }
}
