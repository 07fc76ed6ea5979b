/*
 * Records the Java interview service's initialize time as a string.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class InitializeJavaInterviewService : ApplicationMetrics
    {
        public string InitializeTime { get; set; }
    }
}
