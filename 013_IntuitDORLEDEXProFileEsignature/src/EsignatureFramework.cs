/*
 * Registers the eSignature module in the service container. When the controller is not yet
 * registered, it installs the core framework first, then registers the service, both provider
 * implementations and the controller as singletons.
 */
using Intuit.DORLEDEX.Accelerators.Frameworks;
using Intuit.DORLEDEX.Accelerators.Registrations;
using Intuit.DORLEDEX.Accelerators.ServiceContainer;
using Intuit.DORLEDEX.ProFile.Esignature.Providers;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using Intuit.DORLEDEX.ProFile.Esignature.Interfaces;

namespace Intuit.DORLEDEX.ProFile.Esignature
{
    /// <summary>
    /// Represents the framework for the eSignature module.
    /// </summary>
    public class EsignatureFramework : IFramework
    {
        /// <summary>
        /// Installs the framework.
        /// </summary>
        public void Install()
        {
            // The controller registration serves as the installed flag, so repeated Install calls
            // do nothing.
            if (!ServiceContainer.IsRegistered<IEsignatureController>())
            {
                // Core services are installed before this module's registrations so they are
                // present for the module's types.
                new CoreFramework().Install();

                ServiceContainer.RegisterAsSingleton<IESignatureService, ESignatureService>();
                // Both providers are registered under the same interface.
                ServiceContainer.RegisterAsSingleton<IESignatureProvider, AdobeSignProvider>();
                ServiceContainer.RegisterAsSingleton<IESignatureProvider, DocuSignProvider>();

                ServiceContainer.RegisterAsSingleton<IEsignatureController, EsignatureController>();
            }
        }

        /// <summary>
        /// Shuts down this framework.
        /// </summary>
        public void ShutDown()
        {
        }
    }
}
