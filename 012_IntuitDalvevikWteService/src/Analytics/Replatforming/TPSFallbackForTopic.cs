/*
 * Plain holder naming a topic that fell back to TPS; it has no metrics base.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class TPSFallbackForTopic
    {
        public string TopicName { get; set; }
    }
}
