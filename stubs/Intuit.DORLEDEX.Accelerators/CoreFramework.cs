// Stand-in for the host's core framework: installs logging, telemetry, language, configuration and settings, keeping any the host registered first.
using Intuit.DORLEDEX.Accelerators.Configuration;
using Intuit.DORLEDEX.Accelerators.Frameworks;
using Intuit.DORLEDEX.Accelerators.Logging;
using Intuit.DORLEDEX.Accelerators.Services;
using Intuit.DORLEDEX.Accelerators.Settings;
using Intuit.DORLEDEX.Accelerators.Telemetry;

namespace Intuit.DORLEDEX.Accelerators.Registrations
{
    public class CoreFramework : IFramework
    {
        public void Install()
        {
            ServiceContainer.ServiceContainer.RegisterAsSingleton(typeof(ILog<>), typeof(Log<>));
            if (!ServiceContainer.ServiceContainer.IsRegistered<ITelemetry>())
                ServiceContainer.ServiceContainer.RegisterAsSingleton<ITelemetry, LogTelemetry>();
            if (!ServiceContainer.ServiceContainer.IsRegistered<ILanguageService>())
                ServiceContainer.ServiceContainer.RegisterAsSingleton<ILanguageService, LanguageService>();
            if (!ServiceContainer.ServiceContainer.IsRegistered<IConfigurationReader>())
                ServiceContainer.ServiceContainer.RegisterAsSingleton<IConfigurationReader, AppSettingsConfigurationReader>();
            if (!ServiceContainer.ServiceContainer.IsRegistered<ISettingsProvider>())
                ServiceContainer.ServiceContainer.RegisterAsSingleton<ISettingsProvider, MemorySettingsProvider>();
        }

        public void ShutDown()
        {
        }
    }
}
