/*
 * Defines the request body for adding a voucher: a voucher code and a reason, both plain settable
 * strings.
 */
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Newtonsoft.Json;
using Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.DigitalAssistant;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class AddVoucherRequest
    {
        public string voucherCode { get; set; }
        public string voucherReason { get; set; }
        
    }
    
}
