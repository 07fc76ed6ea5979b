/*
 * Code-behind that creates a QBBizInfoImportSuccessViewModel, with or without a view execution
 * context. It keeps the view model in a field and makes it the control's DataContext after
 * InitializeComponent has built the XAML tree.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    /// <summary>
    /// Interaction logic for QBBizInfoImportSuccessUC.xaml
    /// </summary>
    public partial class QBBizInfoImportSuccessUC : UserControl
    {
        QBBizInfoImportSuccessViewModel viewModel;

        public QBBizInfoImportSuccessUC()
        {
            InitializeComponent();
            viewModel = new QBBizInfoImportSuccessViewModel();
            this.DataContext = viewModel;
        }

        public QBBizInfoImportSuccessUC(ViewExecutionContext viewExecutionContext)
        {
            InitializeComponent();
            viewModel = new QBBizInfoImportSuccessViewModel(viewExecutionContext);
            this.DataContext = viewModel;
        }
    }
}
