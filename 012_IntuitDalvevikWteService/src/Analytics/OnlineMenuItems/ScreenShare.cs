/*
 * Records a screen-share menu action with its status and item name.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Analytics.OnlineMenuItems
{
    public class ScreenShare : ApplicationMetrics
    {
        public string Action { get; set; }
        public string Status { get; set; }
        public string ItemName { get; set; }
    }
}
