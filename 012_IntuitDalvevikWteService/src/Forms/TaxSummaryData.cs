/*
 * Holds the amounts of one prepared return for display. It has a name and sixteen amounts, each a
 * plain settable property with no checks or links between them, so totals such as TotalTax are
 * stored as given and never worked out here.
 */
namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// The amounts of a prepared return that the tax summary dialog lists and charts.
    /// </summary>
    public class TaxSummaryData
    {
        public string Name { get; set; }
        /// <summary>
        /// Each amount is 0 until set, so an unset amount and a true zero look the same.
        /// </summary>
        public double TotalIncome { get; set; }
        public double AdjustmentsToIncome { get; set; }
        public double AdjustedGrossIncome { get; set; }
        public double Deductions { get; set; }
        public double Exemptions { get; set; }
        public double TaxableIncome { get; set; }
        public double TentativeTax { get; set; }
        public double AdditionalTax { get; set; }
        public double AlternativeMinimumTax { get; set; }
        public double TotalCredits { get; set; }
        public double OtherTaxes { get; set; }
        public double TotalTax { get; set; }
        public double TotalPayments { get; set; }
        public double EstimatedTaxPenalty { get; set; }
        public double BalanceDue { get; set; }
        public double Refund { get; set; }
    }
}
