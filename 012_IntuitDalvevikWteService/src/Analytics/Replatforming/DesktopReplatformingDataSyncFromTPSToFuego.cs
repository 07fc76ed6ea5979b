/*
 * Records a data sync from TPS to Fuego by topic and page name.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class DesktopReplatformingDataSyncFromTPSToFuego : ApplicationMetrics
    {
        public string TopicName{ get; set; }
        public string PageName { get; set; }
    }
}
