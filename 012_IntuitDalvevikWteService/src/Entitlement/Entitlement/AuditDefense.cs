using System;
using System.Linq;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement
{
    /// <summary>
    /// The audit-defense subscription: its purchase-flow event and where and how it was bought.
    /// </summary>
    public static class AuditDefense
    {
        /// <summary>
        /// Published when an audit-defense purchase ends, with the pages it went through.
        /// </summary>
        public const string PurchaseFlowEvent = "Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.AuditDefense.PurchaseFlowEvent";

        /// <summary>
        /// Where and how the subscription was bought, or null when the store granted none.
        /// </summary>
        public static AuditDefensePurchaseInfo GetPurchaseInfo()
        {
            EntitlementItem item = EntitlementService.Instance.Entitlements.FirstOrDefault(e => e.Name == ProductType.AuditDefense.ToString());
            return item == null ? null : new AuditDefensePurchaseInfo { PurchasedFrom = item.GetAttribute("purchasedFrom"), PaymentMethod = item.PaymentMethod.ToString() };
        }
    }

    public class AuditDefensePurchaseInfo
    {
        public string PurchasedFrom { get; set; }
        public string PaymentMethod { get; set; }
    }

    public class AuditDefensePurchaseFlowEventArgs : EventArgs
    {
        /// <summary>
        /// The purchase pages visited, one address (without its query) a line.
        /// </summary>
        public string PurchasePagesVisited { get; set; }
        public string PaymentMethod { get; set; }
    }
}
