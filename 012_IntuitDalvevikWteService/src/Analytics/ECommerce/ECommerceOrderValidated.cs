/*
 * Records an order validation's result and entitled source alongside a tid string.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.ECommerce
{
    public class ECommerceOrderValidated : ApplicationMetrics
    {
        public string intuit_tid { get; set; }
        public string Result { get; set; }
        public string EntitledSource { get; set; }
    }
}
