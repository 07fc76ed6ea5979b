/*
 * Per-request settings for EasyStepWeb calls: a trace title, whether a null response may be
 * retried, the retry prompt text and an optional response file; retries start disabled.
 */
namespace Intuit.Dalvevik.Wte.Service.EasyStep
{
    public class EFWebRequestContext
    {
        public EFWebRequestContext()
        {
            Title = "";
            AllowRetries = Retry.None;
            FailedRetryMessage = "";
            ResponseFileName = "";
        }

        public string Title { get; set; }
        public Retry AllowRetries { get; set; }
        public string FailedRetryMessage { get; set; }
        public string ResponseFileName { get; set; }

        public enum Retry
        {
            Allow,
            None
        };
    }
}
