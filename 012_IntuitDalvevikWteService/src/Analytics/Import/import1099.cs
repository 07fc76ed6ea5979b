/*
 * Adds the 1099 type and import source to the import metric, plus a session id shared by all
 * instances.
 */
using System;

using System.Xml.Xsl;

using Intuit.Dalvevik.Wte.Kernel;

using System.Runtime.Serialization.Json;


namespace Intuit.Dalvevik.Wte.Service.Analytics.Import
{
    public class Import1099 : Import
    {
        /// <summary>
        /// One static value for Import1099 and its subclasses, separate from the W2 field; empty
        /// until ResetSessionId is called, then a new GUID on each call.
        /// </summary>
        private static string mySessionId = string.Empty;

        public static void ResetSessionId()
        {
            mySessionId = Guid.NewGuid().ToString();
        }

        public string SessionId
        {
            get
            {
                return mySessionId;
            }
        }

        public string TypeOf1099 { get; set; }
        public string ImportedFrom { get; set; }
    }
}
