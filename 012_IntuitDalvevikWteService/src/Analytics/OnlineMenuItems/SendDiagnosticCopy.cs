/*
 * Records a send-diagnostic-copy action, result and item; IsSaveMyCopy is nullable, so it can stay
 * null when unset.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Analytics.OnlineMenuItems
{
    public class SendDiagnosticCopy : ApplicationMetrics
    {
        public bool? IsSaveMyCopy { get; set; }
        public string Action { get; set; }
        public string Result { get; set; }
        public string ItemName { get; set; }
    }
}
