/*
 * Builds an Adobe Sign envelope with three service calls that stop at the first failure. The first
 * call creates a draft, and the next two use that draft's envelope id. The shared base then opens
 * the sender view for the draft it returns.
 */
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using System.Collections.Generic;

namespace Intuit.DORLEDEX.ProFile.Esignature.Providers
{
    /// <summary>
    /// Adobe Sign builds the envelope in steps: a draft in the linked account, then its documents,
    /// then its signers.
    /// </summary>
    public class AdobeSignProvider : ESignatureProvider
    {
        protected override EsigProvider Provider => EsigProvider.AdobeSign;

        protected override string WindowTitle => "Adobe";

        protected override EnvelopCreationResponse CreateEnvelopWithDocuments(IESignatureService service, EnvelopRequest request, List<string> files, BYOAStatus status)
        {
            var draft = service.CreateDraftEnvelope(status.ProviderAccountId, request);
            // A refused or missing draft is passed back unchanged, so the base reports that
            // envelope creation failed.
            if (draft == null || !draft.IsSuccess)
                return draft;
            var documents = service.UploadDocuments(draft.EnvelopId, files);
            // A failed document upload returns null, which the base also shows as envelope
            // creation failed.
            if (documents == null || !documents.IsSuccess)
                return null;
            var recipients = service.UploadRecipients(draft.EnvelopId, request);
            if (recipients == null || !recipients.IsSuccess)
                return null;
            // On success the draft response is returned, and the base uses its EnvelopId to ask
            // for the sender view.
            return draft;
        }
    }
}
