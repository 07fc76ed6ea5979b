/*
 * Order confirmation event payload pairing e-commerce order details with the list of products the
 * order entitled.
 */
using Intuit.AppShell.Native.ResponseModel;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class OrderConfirmation : BaseEventPayload
    {
        public ECommerceOrderDetails orderDetails { get; set; }
        public List<EntitledProduct> entitledProducts { get; set; }
    }
}
