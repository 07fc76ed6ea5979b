/*
 * Base help metric adding a mode string; the extra, menu, other and in-product help metrics derive
 * from it.
 */
using System.Xml.Xsl;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Help
{
    public class Help : ApplicationMetrics
    {
        public string Mode { get; set; }
    }
}
