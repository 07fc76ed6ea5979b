/*
 * Records a Fuego performance sample for a topic page, with the elapsed milliseconds held as a
 * string.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class FuegoPerformance : ApplicationMetrics
    {
        public string TopicName { get; set; }
        public string PageName { get; set; }
        public string CurrentExperience { get; set; }
        public string TimeInMilliseconds { get; set; }
        public string PlayerVersion { get; set; }
    }
}
