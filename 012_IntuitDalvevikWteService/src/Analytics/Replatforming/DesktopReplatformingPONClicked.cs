/*
 * Records a PON click with its source, its id and the topic name.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class DesktopReplatformingPONClicked : ApplicationMetrics
    {
        public string PONSource { get; set; }
        public string PONId { get; set; }
        public string TopicName { get; set; }
    }
}
