/*
 * Carries the identifying values of an entitlement price request as publicly settable properties,
 * with no logic or validation of its own.
 */
using System.Management;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class EntitlementPriceRequest
    {
        public int taxYear { get; set; }
        public string platform { get; set; }
        public string machineID { get; set; }
        public string sku { get; set; }
        public string product { get; set; }
        public string fedFormsetId { get; set; }
    }
}
