using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Opens the purchase flow for one or more items, or for states, and answers what the store entitled.
    /// </summary>
    public interface IEntitlementPurchase
    {
        EntitlementResponse InvokePurchaseDialog(ICommerceItem item);
        EntitlementResponse InvokePurchaseDialog(IList<ICommerceItem> items);
        IList<EntitlementItem> PurchaseStates(IList<StateItem> items, bool forceStateSelection);
    }
}
