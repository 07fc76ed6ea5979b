/*
 * Records a refund-transfer order cancellation with account and order ids, e-file type, result,
 * status code and a string time stamp.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.ECommerce
{
    public class RefundTransferOrderCancelled : ApplicationMetrics
    {
        public string AccountID { get; set; }
        public string OrderID { get; set; }
        public string EfileType { get; set; }
        public string Result { get; set; }
        public string StatusCode { get; set; }
        public string TimeStamp { get; set; }
    }
}
