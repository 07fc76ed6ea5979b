/*
 * Records a placed refund-transfer order; same shape as the cancellation metric but without an
 * order id.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.ECommerce
{
    public class RefundTransferOrderPlaced : ApplicationMetrics
    {
        public string Result { get; set; }
        public string AccountID { get; set; }
        public string EfileType { get; set; }
        public string StatusCode { get; set; }
        public string TimeStamp { get; set; }
    }
}
