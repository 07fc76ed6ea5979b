using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    /// <summary>
    /// The view model of the accounting method screen of the QuickBooks import; it carries the interview's execution context.
    /// </summary>
    public class QBSelectAccountingMethodViewModel : ViewModelBase
    {
        public QBSelectAccountingMethodViewModel()
        {
        }

        public QBSelectAccountingMethodViewModel(ViewExecutionContext env) : base(env)
        {
        }
    }
}
