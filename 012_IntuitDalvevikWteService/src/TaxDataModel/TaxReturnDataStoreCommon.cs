/*
 * Holds the fixed values shared by the cloud tax-return store code: configuration key names for
 * the CFP endpoints and request identifiers, default request values, user-facing error texts, the
 * HTTP verb strings, and the argument types carried by document open and close events.
 */
using System;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.CloudStore;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public static class DataStoreConstants
    {
        // TaxReturn Service CFP Endpoint
        public static String CFPTaxReturnServiceEndpoint = "Endpoint.TaxReturnDataStore.CFP.TaxReturnService";
        public static String CFPTaxReturnServiceEndpointForUserExperienceDocument = "Endpoint.TaxReturnDataStore.CFP.TaxReturnService.UserExperience";

        // Default request values for the Tax Data Store API.
        public static CFPTaxReturnService.AppId DefaultAppID = CFPTaxReturnService.AppId.Intuitcgttnwin;

        // REST API PARAMETERS
        public static String ApplicationIDKey = "Intuit.Dalvevik.Wte.Service.TaxReturnSync.CFP.ApplicationId";
        public static String OfferingIDKey = "Intuit.Dalvevik.Wte.Service.TaxReturnSync.CFP.OfferingId";
        public static String CountryID = "US";
        public static String Locale = "en_US";
        public static String InterfaceVersion = "2.0.0";

        // Error messages
        public static String AuthorizationError = "Unable to access tax return from this account.\nYou don’t have access to this return in the Cloud from the account you’re now signed into.";
        public static String GenericNetworkErrorMessage = "Unable to connect to TurboTax Cloud.\nIt's probably a temporary connection issue. Please try again later.";

        /// <summary>
        /// The two entitlement texts differ only in "save" versus "access"; CreateException picks
        /// this one for TAXRETURN code 1040046 and the next one for 1040047.
        /// </summary>
        public static String SaveNewReturnEntitlementExpired = "Access to back up to the cloud has expired. \nYou will not be able to save until you purchase Intuit products";
        public static String TaxReturnEntitlementExpired = "Access to back up to the cloud has expired. \nYou will not be able to access until you purchase Intuit products";
        // Set SaveType to userEdit. This is to implement overwrite (by the client) in the
        // absence of use clobber logic.
        public static CFPTaxReturnService.DocumentSaveType DefaultSaveType = CFPTaxReturnService.DocumentSaveType.userEdit;

        public static String CloudProblemReporterID = "Cloud";
    }


    internal class HTTPMethods
    {
        internal const String GET = "GET";
        internal const String PUT = "PUT";
        internal const String DELETE = "DELETE";
    }

    /// <summary>
    /// Carries the document to be opened to handlers of an open event.
    /// </summary>
    public class OpenTaxReturnDocumentEventArgs : EventArgs
    {
        public TaxReturnDocument TaxReturnDocument { get; set; }
    }

    /// <summary>
    /// Carries two flags to handlers of a close event: whether to skip the save prompt and whether
    /// the return is a TaxML return.
    /// </summary>
    public class CloseTaxReturnDocumentEventArgs : EventArgs
    {
        public bool CloseWithoutPromptingForSave { get; set; }

        public bool IsTaxMLReturn { get; set; }
    }
}
