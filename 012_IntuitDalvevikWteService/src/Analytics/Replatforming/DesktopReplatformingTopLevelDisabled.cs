/*
 * Records that the replatforming top level was disabled, with kill-switch status and reason.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    public class DesktopReplatformingTopLevelDisabled : ApplicationMetrics
    {
        public string KillSwitchStatus { get; set; }
        public string Reason { get; set; }
    }
}
