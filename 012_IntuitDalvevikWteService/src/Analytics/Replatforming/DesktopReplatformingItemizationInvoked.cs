/*
 * Records an itemization invocation with the topic, the itemized binding and the current
 * experience.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class DesktopReplatformingItemizationInvoked : ApplicationMetrics
    {
        public string TopicName { get; set; }
        public string ItemizedBinding { get; set; }
        public string CurrentExperience { get; set; }
    }
}
