using Intuit.DORLEDEX.Accelerators.ServiceContainer;
using Intuit.DORLEDEX.ProFile.Esignature.Model;

namespace Intuit.DORLEDEX.ProFile.Esignature.Service
{
    /// <summary>
    /// Hands out the installed e-signature service, set to act on the given provider.
    /// </summary>
    public static class ESigServiceFactory
    {
        public static IESignatureService CreateEsignatureService(EsigProvider provider)
        {
            var service = ServiceContainer.Resolve<IESignatureService>();
            service.SetProviderInfo(provider.ToString(), provider);
            return service;
        }
    }
}
