/*
 * Creates and caches a single bridge interview service instance on first request, and holds the UE
 * data string that UeDataClientCallback reads and writes. Creation installs the bridge logger,
 * builds the service properties from FuegoServiceConfig plus the two callbacks, and asks
 * BridgeProviderFactory for the service.
 */
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Wte.Bridge;
using Intuit.Dalvevik.Wte.Bridge.Interface;
using Intuit.Dalvevik.Wte.Bridge.Service;
using Intuit.Dalvevik.Wte.Service.Fuego.Callbacks;
using Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer;
using Intuit.Dalvevik.Wte.Service.Replatforming;
using System;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Services
{
    public class InterviewServiceManager
    {
        public const string LOGGER_TAG = "Lockheed";
        private static InterviewServiceDesktop _instance;
        /// <summary>
        /// Static and shared. It is null until the interview service saves data through
        /// UeDataClientCallback or other code sets it.
        /// </summary>
        public static String FuegoUeData { get; set; }

        private InterviewServiceManager() { }

        /// <summary>
        /// Returns null when the instance is not initialized or the cast fails. The cached field
        /// then stays null, so the next call tries creation again.
        /// </summary>
        public static InterviewServiceDesktop GetInterviewServiceInstance()
        {
            if (_instance == null)
            {

                // Installed before the factory call, so any bridge logging while the service is
                // built goes through BridgeLoggerCallback.
                BridgeProperties.SetBridgeLogger(new BridgeLoggerCallback());

                // The as-cast yields null if the factory returns some other type.
                _instance = new BridgeProviderFactory().GetServiceInstance(InitInterviewServiceProperties()) as InterviewServiceDesktop;

                if (_instance != null && !_instance.IsInitialized())
                {
                    LoggerUtil.CloudLoggingError(LOGGER_TAG, "InterviewServiceManager: InterviewService is not initialize");
                    _instance = null;
                    return _instance;
                }
                LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "InterviewServiceManager: InterviewService Initialize");
            }
            return _instance;
        }

        private static InterviewServiceProperties InitInterviewServiceProperties()
        {
            var properties = new InterviewServiceProperties();
            properties.SetLocalTopicPath(FuegoServiceConfig.FuegoTopicPath());
            properties.SetLoggingLevel(FuegoServiceConfig.InterviewServiceLoggingLevel());
            properties.SetLoggingPath(FuegoServiceConfig.InterviewServiceLogFilePath());
            // Supporting details and lazy topic loading are always on, while the topic path,
            // logging level and log path come from configuration.
            properties.SetSupportingDetailsFunctionalityEnabled(true);
            properties.SetTopicLazyLoadEnabled(true);
            properties.SetTKEClient(new TKEClientCallback());
            properties.SetUeDataClient(new UeDataClientCallback());

            return properties;
        }
    }
}
