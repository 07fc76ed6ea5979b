/*
 * Calls each endpoint of the e-signature web service through two helpers: Call sends JSON and
 * parses the JSON reply into the requested type, and Download fetches raw bytes. Both build the
 * address from the configured base URL plus a provider query parameter, so SetProviderInfo must
 * run before any call; ESigServiceFactory does this on the instance it resolves. Every request
 * carries the JSON content type and the offering and product headers, plus the host's ticket when
 * one is registered. The provider fields are instance state, so a later SetProviderInfo changes
 * the provider of every later call on the same instance.
 */
using Intuit.DORLEDEX.Accelerators.Configuration;
using Intuit.DORLEDEX.Accelerators.Logging;
using Intuit.DORLEDEX.Accelerators.ServiceContainer;
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Newtonsoft.Json;
using ProFileTL.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Intuit.DORLEDEX.ProFile.Esignature.Service
{
    /// <summary>
    /// Client of the e-signature web service (address from the configuration key Esig\ServiceURL):
    /// JSON over HTTP, each call for the provider chosen by SetProviderInfo and signed with the
    /// host's ticket. A call that fails is logged and answers null, false or an empty result.
    /// </summary>
    public class ESignatureService : IESignatureService
    {
        private readonly ILog<ESignatureService> log;
        private readonly IConfigurationReader configurationReader;
        /// <summary>
        /// Sent as the provider query parameter of each address and put at the front of each logged
        /// error. It must be set before the first call.
        /// </summary>
        private string providerString;
        private EsigProvider provider;

        /// <summary>
        /// The wire form of one document: the file name without its directory, and the whole file
        /// as Base64 text.
        /// </summary>
        private class DocumentUpload
        {
            public string Name { get; set; }
            public string Content { get; set; }
        }

        /// <summary>
        /// The body of the one-call envelope creation, holding the request and its documents
        /// together.
        /// </summary>
        private class FullEnvelope
        {
            public EnvelopRequest Envelop { get; set; }
            public List<DocumentUpload> Documents { get; set; }
        }

        public ESignatureService(ILog<ESignatureService> log, IConfigurationReader configurationReader)
        {
            this.log = log;
            this.configurationReader = configurationReader;
        }

        public void SetProviderInfo(string providerString, EsigProvider provider)
        {
            this.providerString = providerString;
            this.provider = provider;
        }

        public BYOAStatus GetBYOAStatus() => Call<BYOAStatus>("GET", ESigServiceHelper.BYOAStatusURL, null);

        /// <summary>
        /// A null redirect URI is sent as an empty value, and the reply is parsed as a JSON string.
        /// </summary>
        public string GetAuthorizationURI(string redirectURI) =>
            Call<string>("GET", ESigServiceHelper.AuthorizationURL + "?redirectURI=" + Uri.EscapeDataString(redirectURI ?? ""), null);

        public EsigProviderUser GetAuthorizationUserProfile(string accessToken) =>
            Call<EsigProviderUser>("GET", ESigServiceHelper.AuthorizationUserProfileURL + "?" + ESigServiceHelper.ResponseTokenString + "=" + Uri.EscapeDataString(accessToken), null);

        /// <summary>
        /// The escaped token replaces the placeholder named by ResponseTokenString in the connect
        /// address, and the account details go in the JSON body.
        /// </summary>
        public bool ConnectAccount(string accessToken, EsigProviderUser accountDetails) =>
            Call<bool>("POST", ESigServiceHelper.ConnectAccountURL.Replace("{" + ESigServiceHelper.ResponseTokenString + "}", Uri.EscapeDataString(accessToken)), accountDetails);

        /// <summary>
        /// The providerId fills placeholder {0} of the draft address; the Adobe provider passes the
        /// linked account id here.
        /// </summary>
        public EnvelopCreationResponse CreateDraftEnvelope(string providerId, EnvelopRequest envelop) =>
            Call<EnvelopCreationResponse>("POST", string.Format(ESigServiceHelper.DraftEnvelopURL, providerId), envelop);

        /// <summary>
        /// The files are read before Call runs, so an unreadable file throws out of this method
        /// instead of answering null.
        /// </summary>
        public EsigResponse UploadDocuments(string envelopId, List<string> filepaths) =>
            Call<EsigResponse>("POST", string.Format(ESigServiceHelper.UpLoadDocumentsURL, envelopId), ReadDocuments(filepaths));

        public EsigResponse UploadRecipients(string envelopId, EnvelopRequest envelop) =>
            Call<EsigResponse>("POST", string.Format(ESigServiceHelper.UploadRecipientsURL, envelopId), envelop.Recipients);

        public string GetSenderView(string envelopId) => Call<string>("GET", string.Format(ESigServiceHelper.SenderViewURL, envelopId), null);

        /// <summary>
        /// The empty-string body is serialized as JSON, so two quote characters are sent, whereas a
        /// null body sends nothing.
        /// </summary>
        public bool SendEnvelope(string envelopId) => Call<bool>("POST", string.Format(ESigServiceHelper.SendEnvelopeURL, envelopId), "");

        /// <summary>
        /// A failed call gives an empty list rather than null, so GetCreatedEnvelopCount counts 0
        /// when the service cannot be reached.
        /// </summary>
        public List<EnvelopDetails> GetDashboard() => Call<List<EnvelopDetails>>("GET", ESigServiceHelper.DashboardURL, null) ?? new List<EnvelopDetails>();

        /// <summary>
        /// The envelopes this office has made with the provider, drafts included.
        /// </summary>
        public int GetCreatedEnvelopCount() => GetDashboard().Count;

        /// <summary>
        /// The documentId fills placeholder {1}; the provider's "combined" id asks for all of an
        /// envelope's documents as one file.
        /// </summary>
        public bool DownloadDocument(string envelopId, string documentId, out byte[] fileBytes) =>
            Download(string.Format(ESigServiceHelper.DownloadDocumentURL, envelopId, documentId), out fileBytes);

        public bool DownloadSignedDocument(string envelopId, out byte[] fileBytes) =>
            Download(string.Format(ESigServiceHelper.DownloadSignedDocumentURL, envelopId), out fileBytes);

        public bool DownloadCertificationDocument(string envelopId, out byte[] fileBytes) =>
            Download(string.Format(ESigServiceHelper.DownloadCertificationDocumentURL, envelopId), out fileBytes);

        public bool VoidEnvelope(string envelopId) => Call<bool>("DELETE", string.Format(ESigServiceHelper.VoidEnvelopURL, envelopId), null);

        public bool DisconnectAccount() => Call<bool>("POST", ESigServiceHelper.DisconnectAccountURL, "");

        public bool SendReminder(string envelopId) => Call<bool>("POST", string.Format(ESigServiceHelper.SendReminderURL, envelopId), "");

        public string ConnectDocuSignHomePage() => Call<string>("GET", ESigServiceHelper.ConnectDocusignHomePageURL, null);

        public EsigResponse DeleteDraftEnvelop(string envelopId) => Call<EsigResponse>("DELETE", string.Format(ESigServiceHelper.DeleteDraftEnvelopURL, envelopId), null);

        public EnvelopCreationResponse CreateFullEnvelope(EnvelopRequest envelop, List<string> filepaths) =>
            Call<EnvelopCreationResponse>("POST", ESigServiceHelper.FullEnvelopCreationURL, new FullEnvelope { Envelop = envelop, Documents = ReadDocuments(filepaths) });

        public string GetActiveProviders() => Call<string>("GET", ESigServiceHelper.GetActiveProviderURL, null);

        /// <summary>
        /// The host's signed-in ticket; null when the host registered none.
        /// </summary>
        public IADCTicketInfoWrapper GetLoggedInPersona()
        {
            return ServiceContainer.IsRegistered<IADCTicketInfoWrapper>() ? ServiceContainer.Resolve<IADCTicketInfoWrapper>() : null;
        }

        private static List<DocumentUpload> ReadDocuments(List<string> filepaths)
        {
            // Each path becomes its file name plus its bytes in Base64; for example, a 3-byte file
            // a.pdf in any folder gives Name a.pdf and 4 Base64 characters.
            return filepaths.Select(f => new DocumentUpload { Name = Path.GetFileName(f), Content = Convert.ToBase64String(File.ReadAllBytes(f)) }).ToList();
        }

        private WebClient CreateClient()
        {
            // Each call gets a new client, so the headers, including the ticket, are built again
            // from the current registration every time.
            var client = new WebClient { Encoding = Encoding.UTF8 };
            client.Headers.Add("Content-Type", "application/json");
            client.Headers.Add("intuit_offeringid", ESigServiceHelper.OfferingId);
            client.Headers.Add("intuit_productids", ESigServiceHelper.ProductIds);
            var persona = GetLoggedInPersona();
            if (persona != null)
                client.Headers.Add("intuit_ticket", persona.Ticket);
            return client;
        }

        private string Address(string relativeUrl)
        {
            // Trailing slashes are trimmed and exactly one is added back, so a base URL configured
            // with or without a final slash gives the same address.
            string baseUrl = configurationReader.GetConfiguration(@"Esig\ServiceURL").TrimEnd('/') + "/";
            // The provider parameter joins an existing query with & or starts one with ?; for
            // example, env/5 becomes env/5?provider=DocuSign, and auth?redirectURI=x becomes
            // auth?redirectURI=x&provider=DocuSign.
            return baseUrl + relativeUrl + (relativeUrl.Contains("?") ? "&" : "?") + "provider=" + Uri.EscapeDataString(providerString);
        }

        private T Call<T>(string method, string relativeUrl, object body)
        {
            try
            {
                using (var client = CreateClient())
                {
                    string address = Address(relativeUrl);
                    // Only GET downloads. Any other verb goes through UploadString with that verb,
                    // sending an empty string for a null body and JSON for any other body.
                    string response = method == "GET"
                        ? client.DownloadString(address)
                        : client.UploadString(address, method, body == null ? "" : JsonConvert.SerializeObject(body));
                    // The reply must be JSON of type T, so a string result arrives as a quoted
                    // JSON string.
                    return JsonConvert.DeserializeObject<T>(response);
                }
            }
            catch (Exception ex) when (ex is WebException || ex is JsonException || ex is IOException)
            {
                // Only web, JSON and I/O errors are logged and turned into default(T), which is
                // null for objects and strings and false for bool. Any other exception reaches the
                // caller.
                log.Error(providerString + " " + relativeUrl + ": " + ex.Message, ex);
                return default(T);
            }
        }

        private bool Download(string relativeUrl, out byte[] fileBytes)
        {
            // Set to null first, so a failed download leaves fileBytes null rather than
            // unassigned.
            fileBytes = null;
            try
            {
                using (var client = CreateClient())
                    fileBytes = client.DownloadData(Address(relativeUrl));
                return true;
            }
            catch (WebException ex)
            {
                // Unlike Call, only WebException is caught here; the method answers false and
                // fileBytes stays null.
                log.Error(providerString + " " + relativeUrl + ": " + ex.Message, ex);
                return false;
            }
        }
    }
}
