using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.States.Personal
{
    /// <summary>
    /// The view model of the state upsell screens (free state, no internet, upsell); it carries the interview's execution context.
    /// </summary>
    public class UpsellStateViewModel : ViewModelBase
    {
        public UpsellStateViewModel()
        {
        }

        public UpsellStateViewModel(ViewExecutionContext env) : base(env)
        {
        }
    }
}
