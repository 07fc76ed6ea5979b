/*
 * Records a topic screen visit with timing as a string, player version and experience; for
 * multi-copy forms, IsMultiCopy, FormName and the two integer copy counters, which default to 0,
 * identify the working copy.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class DesktopReplatformingTopicScreenVisited : ApplicationMetrics
    {
        public string TopicName{ get; set; }
        public string PageName { get; set; }
        public string CurrentExperience { get; set; }
        public string TimeInMilliseconds { get; set; }
        public bool IsMultiCopy { get; set; }
        public string FormName { get; set; }
        public int TotalCopies { get; set; }
        public int CurrentWorkingCopyNum { get; set; }
        public string PlayerVersion { get; set; }
    }
}
