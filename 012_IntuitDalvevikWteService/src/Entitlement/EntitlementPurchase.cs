/*
 * Implements IEntitlementPurchase by handing each call, with its arguments unchanged, to a static
 * method on EntitlementPresenter, so this class holds no state and adds no logic of its own.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class EntitlementPurchase : IEntitlementPurchase
    {
        public EntitlementResponse InvokePurchaseDialog(ICommerceItem item)
        {
            return EntitlementPresenter.InvokePurchaseDialog(item);
        }

        public EntitlementResponse InvokePurchaseDialog(IList<ICommerceItem> items)
        {
            return EntitlementPresenter.InvokePurchaseDialog(items);
        }

        /// <summary>
        /// Forwards to PurchaseStatesHandler, a differently named presenter method;
        /// forceStateSelection passes through untouched.
        /// </summary>
        public IList<EntitlementItem> PurchaseStates(IList<StateItem> items, bool forceStateSelection)
        {
            return EntitlementPresenter.PurchaseStatesHandler(items, forceStateSelection);
        }
    }
}
