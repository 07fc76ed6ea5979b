/*
 * Records the outcome of an activation reset as a true-or-false status plus the name of the
 * switched SKU.
 */
using System.Xml.Xsl;

using Intuit.Dalvevik.Wte.Kernel;
using System.Security.Cryptography.X509Certificates;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Activation
{
    public class ResetActivation : ApplicationMetrics
    {
        public bool Status { get; set; }
        public string SwitchedSKU { get; set; }
    }
}
