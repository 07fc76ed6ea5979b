
/*
 * Holds four true-or-false flags for one activation event: skip clicked, activation URL hydrating,
 * sign-in page loading and sign-out called.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Activation
{
    public class ActivationByOIIMatric : ApplicationMetrics
    {
        public bool SkipNowButtonClicked { get; set; }
        public bool HydratingActivationURL { get; set; }
        public bool LoadingSignInPage { get; set; }
        public bool SignOutCalled { get; set; }

    }
}
