using Intuit.DORLEDEX.ProFile.Esignature.Model;
using ProFileTL.Services;
using System.Collections.Generic;

namespace Intuit.DORLEDEX.ProFile.Esignature.Service;

/// <summary>
/// Account, envelope and dashboard operations against the connected e-signature provider.
/// </summary>
public interface IESignatureService
{
    /// <summary>
    /// Get BYOA Status
    /// </summary>
    BYOAStatus GetBYOAStatus();

    /// <summary>
    /// Generate the URL for authenticating the user
    /// </summary>
    string GetAuthorizationURI(string redirectURI);

    /// <summary>
    /// Get the authenticated user information
    /// </summary>
    EsigProviderUser GetAuthorizationUserProfile(string accessToken);
    /// <summary>
    /// Connect the provider account
    /// </summary>
    bool ConnectAccount(string accessToken, EsigProviderUser accountDetails);

    /// <summary>
    /// Create Draft Envelope
    /// </summary>
    EnvelopCreationResponse CreateDraftEnvelope(string providerId, EnvelopRequest envelop);

    /// <summary>
    /// Upload Documents to Envelop
    /// </summary>
    EsigResponse UploadDocuments(string envelopId, List<string> filepaths);

    /// <summary>
    /// Upload document Signers and Tabs Details
    /// </summary>
    EsigResponse UploadRecipients(string envelopId, EnvelopRequest envelop);

    /// <summary>
    /// Get Sender View
    /// </summary>
    string GetSenderView(string envelopId);

    /// <summary>
    /// Send Envelope for eSignature
    /// </summary>
    bool SendEnvelope(string envelopId);

    /// <summary>
    /// Get Draft and Out For Signature list
    /// </summary>
    List<EnvelopDetails> GetDashboard();

    /// <summary>
    /// Get active envelop count for this case
    /// </summary>
    int GetCreatedEnvelopCount();

    /// <summary>
    ///  Download PDF document
    /// </summary>
    bool DownloadDocument(string envelopId, string documentId, out byte[] fileBytes);

    /// <summary>
    /// Download Signed Documents
    /// </summary>
    bool DownloadSignedDocument(string envelopId, out byte[] fileBytes);

    /// <summary>
    /// Void an Out for sigature Envelop
    /// </summary>
    bool VoidEnvelope(string envelopId);

    /// <summary>
    /// Disconnect the provider account
    /// </summary>
    bool DisconnectAccount();

    /// <summary>
    /// Remind Recipients to Sign the document
    /// </summary>
    bool SendReminder(string envelopId);

    string ConnectDocuSignHomePage();

    /// <summary>
    /// Returns an EsigResponse rather than a bool, unlike VoidEnvelope, so callers read the outcome
    /// from the response.
    /// </summary>
    Model.EsigResponse DeleteDraftEnvelop(string envelopId);

    /// <summary>
    /// Takes the documents with the request in one call, as an alternative to CreateDraftEnvelope
    /// followed by UploadDocuments and UploadRecipients.
    /// </summary>
    EnvelopCreationResponse CreateFullEnvelope(EnvelopRequest envelop, List<string> filepaths);

    string GetActiveProviders();

    IADCTicketInfoWrapper GetLoggedInPersona();

    /// <summary>
    /// Like DownloadSignedDocument, the bool reports success and the bytes come back through the
    /// out parameter.
    /// </summary>
    bool DownloadCertificationDocument(string envelopId, out byte[] fileBytes);

    /// <summary>
    /// Selects which provider later calls act on.
    /// </summary>
    void SetProviderInfo(string providerString, EsigProvider provider);
}
