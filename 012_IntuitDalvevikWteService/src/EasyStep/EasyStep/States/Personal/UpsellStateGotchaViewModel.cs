using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.States.Personal
{
    /// <summary>
    /// The view model of the state upsell reminder screen; it carries the interview's execution context.
    /// </summary>
    public class UpsellStateGotchaViewModel : ViewModelBase
    {
        public UpsellStateGotchaViewModel()
        {
        }

        public UpsellStateGotchaViewModel(ViewExecutionContext env) : base(env)
        {
        }
    }
}
