/*
 * Request body identifying an account and machine for an order details lookup.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class OrderDetailsRequest
    {
        public string accountID { get; set; }
        public string machineID { get; set; }
    }
}
