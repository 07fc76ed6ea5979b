/*
 * Internal metric for an e-file REST contingency, noting the flow that triggered it, the e-file
 * type, the reason and a time stamp.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.EFileRest
{
    class EFileRestContingency : ApplicationMetrics
    {
        public string TriggeredInFlow { get; set; }
        public string EfileType { get; set; }
        public string Reason { get; set; }
        public string TimeStamp { get; set; }
    }
}
