/*
 * Adds W2 import details to the import metric, plus a session id that every W2 instance reads from
 * one static field.
 */
using System;
using Intuit.Dalvevik.Wte.Service.Analytics.Application;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Import
{
    public class W2: Import
    {
        public string EINFound { get; set; }
        public string W2SignInStatus { get; set; }
        public bool isIntuitHosted { get; set; }
        public bool EINequalsSSN { get; set; }
        public string SkipImport { get; set; }       

        /// <summary>
        /// Empty until ResetSessionId runs; each reset stores a fresh GUID, which all W2 objects
        /// then report, whether built before or after the reset.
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
    }
}
