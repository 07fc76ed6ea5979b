/*
 * Records an OII step and action along with comment and error text.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Import
{
    public class OII : ApplicationMetrics
    {
        public string Step { get; set; }
        public string Action { get; set; }
        public string Comments { get; set; }
        public string Error { get; set; }
    }
}
