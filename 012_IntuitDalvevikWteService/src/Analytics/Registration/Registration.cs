/*
 * Records a registration event's status as a string.
 */
using System.Xml.Xsl;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Registration
{
    public class Registration : ApplicationMetrics
    {
        public string Status { get; set; }
    }
}
