
/*
 * Base import metric holding mode, type, event name and step as strings; the W2 and 1099 import
 * metrics derive from it.
 */
using System.Xml.Xsl;

using Intuit.Dalvevik.Wte.Kernel;



namespace Intuit.Dalvevik.Wte.Service.Analytics.Import
{
    public class Import : ApplicationMetrics
    {
        public string ImportMode { get; set; }
        public string ImportType { get; set; }
        public string EventName { get; set; }
        public string Step { get; set; }
    }
}
