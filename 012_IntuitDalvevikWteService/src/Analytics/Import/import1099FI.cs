/*
 * Extends the 1099 import metric with FI sign-in status, documents available, selected and
 * imported, FDP import steps and errors, bank login and credential steps, URL hydration, and
 * writes to or deletes from the tax return, mostly as strings.
 */
using System.Xml.Xsl;

using Intuit.Dalvevik.Wte.Kernel;


using System.Runtime.Serialization.Json;
using Intuit.Dalvevik.Wte.Service.Analytics.Application;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Import
{
    /// <summary>
    /// SessionId is inherited, so it reads the same static value that Import1099.ResetSessionId
    /// replaces.
    /// </summary>
    public class Import1099FI : Import1099
    {
        public string FIName { get; set; }
        public string FISignInStatus { get; set; }
        public string DocsAvailableToImport { get; set; }
        public string DocsSelectedToImport { get; set; }
        public string ImportedDocNames { get; set; }
        public string SkipImport { get; set; }
        public string AddMoreDocs { get; set; }
        public bool IsFDPImport { get; set; }
        public string FetchDocuments { get; set; }
        public string FDPImportError { get; set; }
        public string BankLoginStatus { get; set; }
        public string GetBankCredentials { get; set; }
        public string HydrateURL { get; set; }
        public string WriteToTaxReturn { get; set; }
        public string DeleteFromTaxReturn { get; set; }
    }
}
