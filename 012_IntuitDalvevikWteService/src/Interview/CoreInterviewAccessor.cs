/*
 * Exposes the process-wide interview object from the tax interop layer through the
 * IInterviewAccessor interface, so callers can be handed a different accessor instead.
 */
using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    public class CoreInterviewAccessor : IInterviewAccessor
    {
        #region IInterviewAccessor Members

        public IInterview Interview
        {
            get
            {
                // Nothing is cached, so each read calls Interview.Instance() again.
                return IntuitTaxInterop.Interview.Instance();
            }
        }

        #endregion
    }
}
