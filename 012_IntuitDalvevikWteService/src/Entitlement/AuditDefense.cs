using System;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Events of the audit-defense purchase.
    /// </summary>
    public static class AuditDefense
    {
        /// <summary>
        /// Published when an audit-defense purchase ends, with the pages it went through.
        /// </summary>
        public const string PurchaseFlowEvent = "Intuit.Dalvevik.Wte.Service.Entitlement.AuditDefense.PurchaseFlowEvent";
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
