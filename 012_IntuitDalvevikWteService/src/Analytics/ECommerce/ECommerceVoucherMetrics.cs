/*
 * Records a voucher event by name and status with a guid and voucher type; property names are
 * lowercase, unlike sibling metrics.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.ECommerce
{
    public class ECommerceVoucherMetrics : ApplicationMetrics
    {
        public string eventName { get; set; }
        public string eventStatus { get; set; }
        public string guid { get; set; }
        public string voucherType { get; set;}
    }
}
