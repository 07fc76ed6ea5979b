/*
 * Records a SKU switch or new-SKU activation, with the action taken and the switch item; the class
 * is internal to its assembly.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Activation
{
    class MultiSkuMetric : ApplicationMetrics
    {
        public bool SwitchSKU { get; set; }
        public bool ActivateNewSKU { get; set; }
        public string Action { get; set; }
        public string SwitchItem { get; set; }
    }
}
