/*
 * Records EULA consent state as strings: the consent status, the existing version and the version
 * displayed, and whether the update-info link was clicked.
 */
using System.Xml.Xsl;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Eula
{
    public class EulaConsentMetrics : ApplicationMetrics
    {
        public string EulaStatus
        {
            get;
            set;
        }

        public string ExistingEulaVersion
        {
            get;
            set;
        }
        
        public string EulaVersionDisplayed
        {
            get;
            set;
        }
       
        public string EULAUpdateInfoLinkClicked
        {
            get;
            set;
        }
    }
}
