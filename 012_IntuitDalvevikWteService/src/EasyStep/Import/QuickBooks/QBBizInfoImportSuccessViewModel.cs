using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    /// <summary>
    /// The view model of the screen that ends a QuickBooks business info import; it carries the interview's execution context.
    /// </summary>
    public class QBBizInfoImportSuccessViewModel : ViewModelBase
    {
        public QBBizInfoImportSuccessViewModel()
        {
        }

        public QBBizInfoImportSuccessViewModel(ViewExecutionContext env) : base(env)
        {
        }
    }
}
