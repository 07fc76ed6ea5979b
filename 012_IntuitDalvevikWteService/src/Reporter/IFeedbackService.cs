/*
 * Submits feedback and reports the result to a bool callback; the other two members expose the
 * support URL and whether feedback is available.
 */
using System.Web;

using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Differs from the Registration namespace's two-argument delegate of the same name.
    /// </summary>
    public delegate void SubmitResultHandler(bool bSuccess);

    public interface IFeedbackService
    {
        void Submit(
            SubmitResultHandler callback,
            FeedbackUserData UserData,
            FeedbackEngineData EngineData);

        string SupportFeedbackURL();

        bool FeedbackSupported();
    }
}
