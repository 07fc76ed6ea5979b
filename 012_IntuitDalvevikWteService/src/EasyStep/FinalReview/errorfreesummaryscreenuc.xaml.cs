/*
 * Hosts the error-free summary screen and picks its view model by constructor. Without a context,
 * the model builds its list of returns and working commands; with a context, it gets no-op
 * commands and no list.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FinalReview
{
    /// <summary>
    /// Interaction logic for ErrorFreeSummaryScreenUC.xaml
    /// </summary>
    public partial class ErrorFreeSummaryScreenUC : UserControl
    {
        public ErrorFreeSummaryScreenUC()
        {
            InitializeComponent();
            ErrorFreeSummaryScreenViewModel viewModel = new ErrorFreeSummaryScreenViewModel();
            this.DataContext = viewModel;
        }

        public ErrorFreeSummaryScreenUC(ViewExecutionContext env)
        {
            InitializeComponent();
            this.DataContext = new ErrorFreeSummaryScreenViewModel(env);
        }
    }
}
