/*
 * Holds the comment text and the feedback action reported by an activation feedback event.
 */
using System.Xml.Xsl;

using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Activation
{
    public class ActivationFeedbackData : ApplicationMetrics
    {
        public string Comments { get; set; }
        public string FeedBackAction { get; set; }
    }
}
