/*
 * Two plain enums. In the item kinds, Unknown comes last, so the default value is Inventory.
 */
namespace Intuit.LORVIVIO.Common
{
    public enum InvnItemType
    {
        Inventory,
        NonInventory,
        Service,
        Assembly,
        Group,
        SpecialOrder,
        Unknown
    }

    public enum QtyType
    {
        Available,
        OnHand,
        OnOrder,
        Pending
    }
}
