/*
 * Four filters for viewing pending documents; AllOrders is the default value.
 */
namespace Intuit.LORVIVIO.Common
{
    public enum ViewPendingDocType
    {
        AllOrders,
        CustomerOrders,
        PurchaseOrders,
        PendingOrders
    }
}
