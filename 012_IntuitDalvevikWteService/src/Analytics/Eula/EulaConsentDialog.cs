/*
 * Records whether the EULA re-consent dialog was displayed, as a string value.
 */
using System.Xml.Xsl;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Eula
{
    public class EulaConsentDialog : ApplicationMetrics
    {
        public string EulaReconsentDialogDisplayed
        {
            get;
            set;
        }
    }
}
