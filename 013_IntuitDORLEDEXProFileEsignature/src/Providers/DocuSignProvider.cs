/*
 * Supplies DocuSign's name and window title to the shared envelope flow. It creates the envelope,
 * its documents and its signers in one service call.
 */
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using System.Collections.Generic;

namespace Intuit.DORLEDEX.ProFile.Esignature.Providers
{
    /// <summary>
    /// DocuSign takes the envelope, its documents and signers in one call.
    /// </summary>
    public class DocuSignProvider : ESignatureProvider
    {
        protected override EsigProvider Provider => EsigProvider.DocuSign;

        protected override string WindowTitle => "DocuSign";

        protected override EnvelopCreationResponse CreateEnvelopWithDocuments(IESignatureService service, EnvelopRequest request, List<string> files, BYOAStatus status)
        {
            // The linked-account status is not used here, and the service's answer goes back to
            // the base unchanged, null included.
            return service.CreateFullEnvelope(request, files);
        }
    }
}
