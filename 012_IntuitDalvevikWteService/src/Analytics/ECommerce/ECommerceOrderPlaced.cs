/*
 * Records the result text of an e-commerce order placement.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.ECommerce
{
    public class ECommerceOrderPlaced : ApplicationMetrics
    {
        public string Result { get; set; }
    }
}
