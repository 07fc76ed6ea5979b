/*
 * Internal metric for an e-file REST status check, carrying result, description, e-file type,
 * status and a string time stamp.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.EFileRest
{
    class EFileRestStatusCheck : ApplicationMetrics
    {
        public string Result { get; set; }
        public string Description { get; set; }
        public string EfileType { get; set; }
        public string Status { get; set; }
        public string TimeStamp { get; set; }
    }
}
