/*
 * Records which topic triggered a performance contingency.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class PerfContingencyTriggered :ApplicationMetrics
    {
        public string TopicName { get; set; }
    }
}
