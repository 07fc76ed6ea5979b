using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
    /// <summary>
    /// The view model of the e-file welcome-back screen; it carries the interview's execution context.
    /// </summary>
    public class ElectronicFilingWelcomeBackViewModel : ViewModelBase
    {
        public ElectronicFilingWelcomeBackViewModel()
        {
        }

        public ElectronicFilingWelcomeBackViewModel(ViewExecutionContext env) : base(env)
        {
        }
    }
}
