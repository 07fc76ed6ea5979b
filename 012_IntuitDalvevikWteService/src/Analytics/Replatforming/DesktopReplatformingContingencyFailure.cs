/*
 * Records the fallback status after a replatforming contingency failure.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class DesktopReplatformingContingencyFailure : ApplicationMetrics
    {
        public string FallbackStatus { get; set; }
    }
}
