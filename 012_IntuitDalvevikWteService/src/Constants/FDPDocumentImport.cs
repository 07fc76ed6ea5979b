/*
 * Holds configuration key names, a generic import failure message, and a table that maps import
 * error codes to specific messages.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Constants
{
    public static class FDPDocumentImport
    {
        internal const string accessTicketAppId = "Intuit.Dalvevik.Wte.Service.TaxReturnSync.CFP.OfferingId";
        internal const string urlKey = "Endpoint.FDPGetDocuments";
        internal const string accessTicketAuthKey = "AccessTicket.AuthKey";
        internal const string genericError = "This import was unsuccessful. We recommend you check your internet connection and try again. If we still can't get your info, don't worry. We'll help you enter it manually so you can keep working on your taxes.";
        /// <summary>
        /// Keyed by error code; a value can wrap link text in URLKey tags and its target in
        /// URLValue tags. The field is public static and not readonly, so any caller can change it
        /// for the whole process.
        /// </summary>
        public static Dictionary<string, string> errorMessageMappings = new Dictionary<string, string>()
        {
            { "TAXIMPORT-1009", "This 1099-B import was unsuccessful. Follow the steps in<URLKey>this</URLKey><URLValue>https://support.vendor.example/redirect/import-stock-transactions</URLValue>article to fix this." },
        };
    }
}
