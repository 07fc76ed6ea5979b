/*
 * Picks the provider implementation. AdobeSign gets a new AdobeSignProvider, and every other value
 * gets a new DocuSignProvider.
 */
using Intuit.DORLEDEX.ProFile.Esignature.Model;

namespace Intuit.DORLEDEX.ProFile.Esignature.Providers
{
    public static class ESignatureProviderFactory
    {
        public static IESignatureProvider CreateEsignatureProvider(EsigProvider provider)
        {
            if (provider == EsigProvider.AdobeSign)
                return new AdobeSignProvider();
            return new DocuSignProvider();
        }
    }
}
