/*
 * Describes one product granted to an account, with its entitlement source and an alternate
 * credential.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class EntitledProduct
    {
        public string entitledProductID { get; set; }
        public string entitlementSource { get; set; }
        public string accountID { get; set; }
        public string alternateEntitlementCredential { get; set; }
    }
}
