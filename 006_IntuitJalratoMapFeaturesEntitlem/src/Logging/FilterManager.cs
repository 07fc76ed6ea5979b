/*
 * Keeps seven process-wide on/off switches for log levels in static fields and exposes them
 * through read-only static properties. Every switch starts true. LoadTypeFilters, reached directly
 * or through Initialize, overwrites all seven at once from child elements of a logging
 * configuration node. No locking guards the fields, so a reader running during a reload can see a
 * mix of old and new values.
 */
using System;
using System.Collections;
using System.Xml;
using System.Globalization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
    internal class FilterManager
    {
         private static ArrayList filters = new ArrayList(2);

        // Filter variables
		private static bool debugIsEnabled = true;
		/// <summary>
		/// Every level defaults to enabled, so logging stays fully on until a configuration node
		/// has been loaded.
		/// </summary>
		private static bool warningIsEnabled = true;
		private static bool errorIsEnabled = true;
        private static bool infoIsEnabled = true;
        private static bool reportIsEnabled = true;
        private static bool methodIsEnabled = true;
		private static bool fatalIsEnabled = true;
        

        
        /// <summary>
        /// Private constructor.
        ///</summary>
		private FilterManager() {}                                                      

        /// <summary>
        /// Must be called with the configuration node before the level properties reflect it;
        /// calling it again re-reads every flag from the new node.
        /// </summary>
        public static void Initialize(XmlNode sdsLoggingNode)
        {
            LoadTypeFilters(sdsLoggingNode);
        }

        /// <summary>
        /// Loads XML node levelfilters into its associated class filters (in log.levels)
        ///</summary>
		public static void LoadTypeFilters(XmlNode sdsLoggingNode) 
		{
			//Load typefilters
			debugIsEnabled = IsEnabled(sdsLoggingNode, "DebugLogging");
			// All seven flags are reassigned on each load. A level whose element is missing from
			// the new node reverts to enabled rather than keeping its earlier value.
			warningIsEnabled = IsEnabled(sdsLoggingNode, "WarningLogging");
			errorIsEnabled = IsEnabled(sdsLoggingNode, "ErrorLogging");
			infoIsEnabled = IsEnabled(sdsLoggingNode, "InfoLogging");
			fatalIsEnabled = IsEnabled(sdsLoggingNode, "FatalLogging");
			methodIsEnabled = IsEnabled(sdsLoggingNode, "MethodLogging");
			reportIsEnabled = IsEnabled(sdsLoggingNode, "ReportLogging");
        }

        public static bool DebugIsEnabled
        {
            get {return debugIsEnabled;}
        }

        public static bool WarningIsEnabled
        {
            get {return warningIsEnabled;}
        }

        public static bool ErrorIsEnabled
        {
            get {return errorIsEnabled;}
        }

        public static bool InfoIsEnabled
        {
            get {return infoIsEnabled;}
        }

        public static bool ReportIsEnabled
        {
            get { return reportIsEnabled; }
        }

        public static bool MethodIsEnabled
        {
            get { return methodIsEnabled; }
        }

        public static bool FatalIsEnabled
        {
            get { return fatalIsEnabled; }
        }

        /// <summary>
        /// Returns false only when the named child exists and its enabled attribute equals false,
        /// ignoring case. A missing element, a missing attribute, or any other text such as 0 or no
        /// yields true. Example: &lt;DebugLogging enabled="FALSE"/&gt; gives false, while
        /// &lt;DebugLogging/&gt; gives true.
        /// </summary>
        public static bool IsEnabled(XmlNode sdsLoggingNode, string nodeName)
        {
            // nodeName is evaluated as an XPath expression relative to sdsLoggingNode, so a plain
            // name matches only a direct child element. A null node throws here.
            XmlNode attributeFilterNode = sdsLoggingNode.SelectSingleNode(nodeName);
            if (attributeFilterNode != null)
            {
                String attributeFilterState = attributeFilterNode.Attributes["enabled"] != null ? attributeFilterNode.Attributes["enabled"].InnerText : null;
                if (attributeFilterState !=null && attributeFilterState.ToLower(CultureInfo.InvariantCulture).Equals("false")){
                    return false;
                }
            }

            return true;
        }
 
    }
}
