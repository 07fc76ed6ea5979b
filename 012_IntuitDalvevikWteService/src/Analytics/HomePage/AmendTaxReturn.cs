/*
 * Records an amend-tax-return action on the home page with item name and formset id.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Analytics.HomePage
{
    public class AmendTaxReturn : ApplicationMetrics
    {
        public string Action { get; set; }
        public string ItemName { get; set; }
        public string FormSetID { get; set; }
    }
}
