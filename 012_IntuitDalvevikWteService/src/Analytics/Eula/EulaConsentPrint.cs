/*
 * Records whether print was clicked in the EULA re-consent flow, as a string.
 */
using System.Xml.Xsl;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Eula
{
    public class EulaConsentPrint : ApplicationMetrics
    {
        public string EulaReconsentPrintClicked
        {
            get;
            set;
        }
    }
}
