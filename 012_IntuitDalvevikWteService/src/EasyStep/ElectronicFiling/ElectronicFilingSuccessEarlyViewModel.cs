using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
    /// <summary>
    /// The view model of the e-file early-success screen; it carries the interview's execution context.
    /// </summary>
    public class ElectronicFilingSuccessEarlyViewModel : ViewModelBase
    {
        public ElectronicFilingSuccessEarlyViewModel()
        {
        }

        public ElectronicFilingSuccessEarlyViewModel(ViewExecutionContext env) : base(env)
        {
        }
    }
}
