/*
 * Describes one application launch: launch time and status as text, plus channel, partner and
 * media type values.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Application
{
    public class ApplicationLaunch : ApplicationMetrics
    {
        public string LaunchTime { get; set; }
        public string LaunchStatus { get; set; }
        public string Channel { get; set; }
        public string Partner { get; set; }
        public string MediaType { get; set; }
    }
}
