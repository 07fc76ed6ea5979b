/*
 * Inherits everything and calls only the parameterless base constructor, so its DoneCommand
 * reports Done to the interview manager.
 */
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FinalReview
{
    public class DeductionsCreditsProcessingViewModel : AnimationViewModel
    {      
        #region Constructors

        public DeductionsCreditsProcessingViewModel() : base()
        {
        }
  
        #endregion // Constructors

    }
}
