/*
 * Turns three document-type enums into display names and back again. Each forward method is a
 * switch that returns a fixed label. Each reverse method scans the cached enum values, skips
 * Unknown, and sends every other value through the matching forward method. It then compares the
 * label with the input, ignoring case. When no label matches, the reverse method logs the name and
 * returns Unknown instead of throwing.
 */
using System;
using LiveLabs.Logging;

namespace Intuit.LORVIVIO.Common
{
    public class DocTypeHelper
    {
        private static readonly Logger _logger = new Logger(typeof(ExtendedDocType));
        /// <summary>
        /// The enum values are read once, when the class is first used, and reused by every reverse
        /// lookup, which visits them in declaration order.
        /// </summary>
        private static readonly Array DocValues = Enum.GetValues(typeof(ExtendedDocType));
        private static readonly Array SaleDocValues = Enum.GetValues(typeof(SaleDocType));
        private static readonly Array ReceivingDocValues = Enum.GetValues(typeof(ReceivingDocType));

        public static string GetDocTypeName(ExtendedDocType docType)
        {
            var type = docType;
            switch (type)
            {
                case ExtendedDocType.Receipt:
                    return "Sale";
                case ExtendedDocType.ReturnReceipt:
                    return "Return";
                case ExtendedDocType.Voucher:
                    return "Receive Items";
                case ExtendedDocType.ReturnVoucher:
                    return "Return to Vendor";
                case ExtendedDocType.QtyMemo:
                    return "Adjustment";
                case ExtendedDocType.CostMemo:
                    return "Cost Adjustment";
                case ExtendedDocType.SlipIn:
                    return "Transfer In";
                case ExtendedDocType.SlipOut:
                    return "Transfer Out";
                case ExtendedDocType.Creation:
                    return "Item Added";
                case ExtendedDocType.HeldReceipt:
                    return "Held Receipt";
                case ExtendedDocType.HeldVoucher:
                    return "Held Voucher";
                case ExtendedDocType.HeldSlip:
                    return "Held Slip";
                case ExtendedDocType.HeldQtyMemo:    
                    return "Held Qty Memo";
                case ExtendedDocType.HeldCostMemo:
                    return "Held Cost Memo";
                case ExtendedDocType.SO:
                    return "Sales Order";
                case ExtendedDocType.Layaway:
                    return "Layaway";
                case ExtendedDocType.WO:
                    return "Work Order";
                case ExtendedDocType.WebO:
                    return "Web Order";
                case ExtendedDocType.PO:
                    return "Purchase Order";
                default:
                    // Unknown, and any other value without a case, throws here. The reverse lookup
                    // skips only Unknown, so every other ExtendedDocType value needs a case above,
                    // or GetExtendedDocType throws when its scan reaches that value.
                    throw new ArgumentOutOfRangeException("docType");
            }
        }

        public static ExtendedDocType GetExtendedDocType(string docName)
        {
            foreach (ExtendedDocType docValue in DocValues)
            {
                // Skipped because the forward mapping has no label for Unknown and would throw.
                if (docValue == ExtendedDocType.Unknown) continue;

                // The comparison ignores case, so "sale" and "SALE" both return Receipt. A null
                // docName never compares equal, so it falls through to Unknown.
                if (string.Compare(GetDocTypeName(docValue), docName, true) == 0)
                {
                    return docValue;
                }
            }
            // Reached only after every labelled value has failed to match. Callers must check for
            // Unknown.
            _logger.Inform(string.Format("Unknown extended doc name: {0}", docName));
            return ExtendedDocType.Unknown;
        }

        public static string GetSaleDocTypeName(SaleDocType docType)
        {
            var type = docType;
            switch (type)
            {
                case SaleDocType.SalesReceipt:
                    return "Sales Receipt";
                case SaleDocType.ReturnReceipt:
                    return "Return Receipt";
                case SaleDocType.Deposit:
                    return "Deposit";
                case SaleDocType.Refund:
                    return "Refund";
                case SaleDocType.SalesOrder:
                    return "Sales Order";
                case SaleDocType.Layaway:
                    return "Layaway";
                case SaleDocType.WorkOrder:
                    return "Work Order";
                case SaleDocType.WebOrder:
                    return "Web Order";
                case SaleDocType.WebReceipt:
                    return "Web Receipt";
                case SaleDocType.WebReturn:
                    return "Web Return";
                default:
                    // As in GetDocTypeName, Unknown and any value without a case throw.
                    // GetSaleDocType relies on every non-Unknown value having a label.
                    throw new ArgumentOutOfRangeException("docType");
            }
        }

        public static SaleDocType GetSaleDocType(string docName)
        {
            foreach (SaleDocType docValue in SaleDocValues)
            {
                if (docValue == SaleDocType.Unknown) continue;

                // The comparison ignores case. For example, "web order" returns
                // SaleDocType.WebOrder.
                if (string.Compare(GetSaleDocTypeName(docValue), docName, true) == 0)
                {
                    return docValue;
                }
            }
            _logger.Inform(string.Format("Unknown extended doc name: {0}", docName));
            return SaleDocType.Unknown;
        }

        public static string GetReceivingDocTypeName(ReceivingDocType docType)
        {
            var type = docType;
            switch (type)
            {
                case ReceivingDocType.ReceivingVoucher:
                    return "Receiving Voucher";
                case ReceivingDocType.ReturnVoucher:
                    return "Return Voucher";
                case ReceivingDocType.PurchaseOrder:
                    return "Purchase Order";
                default:
                    // The reverse lookup skips only Unknown, so every other ReceivingDocType value
                    // must keep a case above.
                    throw new ArgumentOutOfRangeException("docType");
            }
        }

        public static ReceivingDocType GetReceivingDocType(string docName)
        {
            foreach (ReceivingDocType docValue in ReceivingDocValues)
            {
                if (docValue == ReceivingDocType.Unknown) continue;

                // The comparison ignores case. For example, "purchase order" returns
                // ReceivingDocType.PurchaseOrder.
                if (string.Compare(GetReceivingDocTypeName(docValue), docName, true) == 0)
                {
                    return docValue;
                }
            }
            _logger.Inform(string.Format("Unknown receiving doc name: {0}", docName));
            return ReceivingDocType.Unknown;
        }
    }
}
