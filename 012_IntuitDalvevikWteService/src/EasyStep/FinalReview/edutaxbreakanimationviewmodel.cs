/*
 * Adds nothing to its base and uses only the parameterless constructor, so its DoneCommand reports
 * Done to the interview manager.
 */
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FinalReview
{
    public class EduTaxBreakAnimationViewModel : AnimationViewModel
    {      
        #region Constructors

        public EduTaxBreakAnimationViewModel() : base()
        {
        }
  
        #endregion // Constructors

    }
}
