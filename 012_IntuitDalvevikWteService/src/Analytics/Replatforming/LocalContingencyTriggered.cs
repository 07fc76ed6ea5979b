/*
 * Records a local contingency trigger by topic name and fallback experience.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class LocalContingencyTriggered : ApplicationMetrics
    {
        public string TopicName { get; set; }
        public string FallbackExperience { get; set; }
    }
}
