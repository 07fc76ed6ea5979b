/*
 * Records a replatforming rendering failure as strings: topic, page and topic screen, ISErrorType
 * and message, whether a snag was shown, current experience, fallback support and player version.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class DesktopReplatformingRenderingFailure : ApplicationMetrics
    {
        public string TopicName { get; set; }
        public string PageName { get; set; }
        public string ISErrorType { get; set; }
        public string ErrorMessage { get; set; }
        public string TopicScreen { get; set; }
        public string SnagShown { get; set; }
        public string CurrentExperience { get; set; }
        public string FallbackSupported { get; set; }
        public string PlayerVersion { get; set; }
    }
}
