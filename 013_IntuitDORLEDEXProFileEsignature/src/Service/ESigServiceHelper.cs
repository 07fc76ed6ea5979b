/*
 * Holds relative route templates for e-signature service endpoints, plus a check that accepts only
 * absolute HTTP or HTTPS URLs; most routes have placeholders to be filled before use.
 */
using System;


namespace Intuit.DORLEDEX.ProFile.Esignature.Service
{
    public static class ESigServiceHelper
    {
        public const string BYOAStatusURL = "BYOAStatus";
        public const string AuthorizationURL = "authorizationURI";
        public const string AuthorizationUserProfileURL = "authorizationUserProfile";
        /// <summary>
        /// Unlike the others, this template has a named {responseToken} slot rather than a
        /// positional index; ResponseTokenString holds the same name.
        /// </summary>
        public const string ConnectAccountURL = "connectProviderAccount?responseToken={responseToken}";
        /// <summary>
        /// Templates with {0} and {1} are positional string.Format slots, so
        /// string.Format(VoidEnvelopURL, "42") yields "envelopes/42".
        /// </summary>
        public const string DraftEnvelopURL = "accounts/{0}/envelopes";
        public const string UpLoadDocumentsURL = "envelopes/{0}/documents";
        public const string UploadRecipientsURL = "envelopes/{0}/recipients";
        public const string SenderViewURL = "envelopes/{0}/view";
        public const string SendEnvelopeURL = "envelopes/{0}/send";
        public const string DashboardURL = "modified-envelopes";
        public const string DownloadDocumentURL = "envelopes/{0}/documents/{1}";  //This is to get single document
        public const string DownloadCertificationDocumentURL = "envelopes/{0}/completionCertificate";
        public const string DownloadSignedDocumentURL = "envelopes/{0}/documents";
        public const string DisconnectAccountURL = "disconnectProviderAccount";
        public const string VoidEnvelopURL = "envelopes/{0}";
        public const string SendReminderURL = "envelopes/{0}/reminder";
        public const string ConnectDocusignHomePageURL = "BYOAProviderConsole";
        public const string DeleteDraftEnvelopURL = "envelopes/draft/{0}";
        public const string FullEnvelopCreationURL = "envelopes";
        public const string GetActiveProviderURL = "providers/BYOAActiveProviders";
        public const string OfferingId = "<OFFERING_ID>";
        public const string ProductIds = "<PRODUCT_ID_1>,<PRODUCT_ID_2>";
        public const string ResponseTokenString = "responseToken";

        public static bool IsValidUrl(string url)
        {
            Uri result;
            // Relative routes such as the constants above return false, as do absolute URLs with
            // other schemes like ftp; TryCreate fails on null, so null also returns false.
            return Uri.TryCreate(url, UriKind.Absolute, out result) && (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps);
        }

       
    }
}
