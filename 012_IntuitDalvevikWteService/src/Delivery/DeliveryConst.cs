/*
 * Defines delivery string keys, each spelled as a namespaced path so it cannot collide with keys
 * defined elsewhere.
 */
namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    public class DeliveryConst
    {
        public const string EmulateRequestForRestartEntry = "Intuit.Dalvevik.Wte.Service.Delivery.EmulateRequestForRestartEntry";
        /// <summary>
        /// Unlike the other keys, this value has a lowercase "delivery.eDelivery" segment, so code
        /// matching it must use the text exactly as written.
        /// </summary>
        public const string ComponentListChanged = "Intuit.Dalvevik.Wte.Service.delivery.eDelivery.ComponentListChanged";
        public const string DirectUpdateEnforcementBeginDate = "Intuit.Dalvevik.Wte.Service.Delivery.DirectUpdateEnforcementBeginDate";
        public const string DirectUpdateEnforcementEndDate = "Intuit.Dalvevik.Wte.Service.Delivery.DirectUpdateEnforcementEndDate";
    }
}
