/*
 * Holds an e-commerce order's account, billing address and order identifiers as plain settable
 * properties.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class ECommerceOrderDetails
    {
        public string accountID { get; set; }
        public CommerceContext.Address billingAddress { get; set; }
        public string orderID { get; set; }
        public string orderNumber { get; set; }

    }
}
