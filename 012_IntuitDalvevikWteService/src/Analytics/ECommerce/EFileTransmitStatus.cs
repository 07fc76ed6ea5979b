/*
 * Records an e-file transmission's result, payment option and e-file type, with the time stamp
 * kept as a string rather than a date type.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.ECommerce
{
    public class EFileTransmitStatus : ApplicationMetrics
    {
        public string PaymentOption { get; set; }
        public string EfileType { get; set; }
        public string Result { get; set; }
        public string TimeStamp { get; set; }
    }
}
