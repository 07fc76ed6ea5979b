/*
 * Routes an "animation" generic step to a fixed interview location. The constructor registers
 * AnimationHandler under that step name when an IGenericActions service resolves, and Release
 * removes it again. The handler maps the step's animation_source value to a map file and entry id.
 * The registration lasts until Release is called, so each constructed instance should be paired
 * with a Release.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    
    using Intuit.Dalvevik.Wte.Service.Outline;

    using Intuit.Dalvevik.Wte.Service.TaxDataModel;

    public class AnimationStep
    {
        private const string kAnimation = "animation";
        private const string kAnimationSource = "animation_source";
        private const string kFinalReview = "easystep\\EP_FINALREVIEW.xml";
        private const string kFinalAnimation = "FinalReviewProcessingAnimation";

        private const string kFederalInterview = "easystep\\EP_FEDERALINTERVIEW.xml";
        private const string kDedCredAnimation = "DeductionsCreditsAnimation";
        private const string kEduTaxBreakAnimation = "EduTaxBreakAnimation";
        
        public AnimationStep()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            if (genericActions != null)
                genericActions.AddStepHandler(kAnimation, AnimationHandler);
        }

        public void Release()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            if (genericActions != null)
                genericActions.RemoveStepHandler(kAnimation);
        }

        /// <summary>
        /// Matches animation_source exactly and case-sensitively against three values.
        /// "dncanimation" and "edutaxbreakanimation" both point at the federal interview map, but
        /// at different entries, while "finalscan" points at the final review map.
        /// </summary>
        public GenericStepResult AnimationHandler(System.Collections.Generic.Dictionary<string, string> keyValuePairs)
        {
            var result = new GenericStepResult();
            
            var parser = new KeyValueParser { KeyValuePairs = keyValuePairs };

            string animationSource = parser.Find(kAnimationSource);
            // Any other or absent source falls through every case, so the result comes back
            // without Handled or a location being set here.
            switch (animationSource)
            {
                case "dncanimation":
                    result.GenericLocation.MapId = kFederalInterview;
                    result.GenericLocation.EntryId = kDedCredAnimation;
                    result.Handled = true;
                    break;
                case "finalscan":
                    result.GenericLocation.MapId = kFinalReview;
                    result.GenericLocation.EntryId = kFinalAnimation;
                    result.Handled = true;
                    break;
                case "edutaxbreakanimation":
                    result.GenericLocation.MapId = kFederalInterview;
                    result.GenericLocation.EntryId = kEduTaxBreakAnimation;
                    result.Handled = true;
                    break;
            }
            return result;
        }
    }
}
