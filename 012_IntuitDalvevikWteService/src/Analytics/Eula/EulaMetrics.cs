/*
 * Records the time taken to read the license, stored as a string.
 */
using System.Xml.Xsl;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Eula
{
    public class EulaMetrics : ApplicationMetrics
    {
        public string timeToReadLicense { get; set; }
    }
}
