/*
 * Holds the logger tag, configuration key names for environment, API key and offering id, and
 * fixed product, theme and bank login strings for FDP import.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class FDPImportConstants
    {
        internal const string LOGGER_TAG = "FDPImport";
        internal const string environment = "FDPImport.Environment";
        internal const string apiKey = "FDPImport.ApiKey";
        internal const string offeringId = "FDPImport.OfferingId";
        internal const string oauthProductName = "turbotax";
        internal const string productName = "TTWin";
        internal const string theme = "dalvevik";
        internal const string bankLogin = "Bank Login";
    }
}
