/*
 * Forms-available control that passes true to its base, so the view model's hard-stop value is
 * kept rather than forced off.
 */
using Intuit.Dalvevik.Map.ViewModel;


namespace Intuit.Dalvevik.Wte.Service.EasyStep.FormsAvailable
{
    public class FormsAvailableStepFileUC : FormsAvailableUC
    {
        public FormsAvailableStepFileUC() : base(true)
        {
        }

        public FormsAvailableStepFileUC(ViewExecutionContext env) : base(env, true)
        {
        }
    }
}
