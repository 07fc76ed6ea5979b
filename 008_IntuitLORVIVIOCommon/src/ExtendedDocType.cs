// ReSharper disable InconsistentNaming
namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// Members are numbered from 0 in declaration order, so Unknown is the default value, and
    /// reordering them changes any stored numeric values.
    /// </summary>
    public enum ExtendedDocType
    {
        Unknown,
        Receipt,
        ReturnReceipt,
        Voucher,
        ReturnVoucher,
        QtyMemo,
        CostMemo,
        SlipIn,
        SlipOut,
        Creation,
        HeldReceipt,
        HeldVoucher,
        HeldSlip,
        HeldQtyMemo,
        HeldCostMemo,
        SO,
        Layaway,
        WO,
        WebO,
        PO
    }

    /// <summary>
    /// Unknown again comes first, so it is the default (0).
    /// </summary>
    public enum SaleDocType
    {
        Unknown,
        SalesReceipt,
        ReturnReceipt,
        Deposit,
        Refund,
        SalesOrder,
        Layaway,
        WorkOrder,
        WebOrder,
        WebReceipt,
        WebReturn
    }

    /// <summary>
    /// Same shape: Unknown is 0 and PurchaseOrder is 3.
    /// </summary>
    public enum ReceivingDocType
    {
        Unknown,
        ReceivingVoucher,
        ReturnVoucher,
        PurchaseOrder
    }

}
// ReSharper restore InconsistentNaming
