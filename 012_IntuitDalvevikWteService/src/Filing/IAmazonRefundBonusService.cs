/*
 * Contract for the refund-bonus service: read-only field values, a writable allocation, and
 * setters that point each value at a form and field before it can be read.
 */
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Filing
{
    public interface IAmazonRefundBonusService
    {
        double MaxBonusAllocation { get; }
        double BonusAllocationIncrement { get; }
        double BonusAllocation { get; set; }
        double BonusPercentage { get; }
        string HyperHelpId { get; }
        double FederalRefund { get; }

        /// <summary>
        /// Until these are called, AmazonRefundBonusService returns 0 or an empty string for the
        /// matching values.
        /// </summary>
        void SetMaxBonusFieldAddress(string formId, string fieldId);
        void SetBonusIncrementFieldAddress(string formId, string fieldId);
        void SetRefundBonusFieldAddress(string formId, string fieldId);
        void SetBonusPercentFieldAddress(string formId, string fieldId);
        void SetHyperHelpIdFieldAddress(string formId, string fieldId);
    }
}
