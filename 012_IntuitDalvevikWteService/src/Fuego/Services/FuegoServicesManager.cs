/*
 * Starts and stops the two local back-end services the interview flow depends on, persistence and
 * return logic, and tracks their state in static fields that the health queries read. Start brings
 * up persistence first and return logic second. It stops at the first service that does not reach
 * Started and reports that service in a startup-failure metric. The calculation-engine properties
 * are registered only after both services start. Each step runs through an internal delegate
 * field, so code in the assembly can substitute it. Stop runs in reverse order and always
 * unregisters the properties.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.ServiceManagerInterop;
using Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer;
using Intuit.Dalvevik.Wte.Service.Replatforming;

#endregion

namespace Intuit.Dalvevik.Wte.Service.Fuego.Services
{
    public class FuegoServicesManager
    {
        /// <summary>
        /// Created when the type initializes, and the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static FuegoServicesManager _instance = new FuegoServicesManager();

        /// <summary>
        /// These default to the static methods below. A replacement start delegate must update the
        /// matching state field, because Start checks that field and not the returned bool.
        /// </summary>
        internal Func<bool> StartPersistenceServiceDelegate = StartPersistence;
        internal Func<bool> StartTKEServiceDelegate = StartEmbeddedTKE;
        internal Action RegisterTkePropertiesDelegate = RegisterTkeProperties;
        internal Action StopPersistenceServiceDelegate = StopPersistence;
        internal Action StopTKEServiceDelegate = StopEmbeddedTKE;
        internal Action UnregisterTkePropertiesDelegate = UnregisterTkeProperties;

        /// <summary>
        /// JSON passed to RegisterTkePropertyMap, turning on the engine's
        /// DefaultExplanationPerformanceOn option.
        /// </summary>
        private const string CalcEnginePropertiesValues = "{\"CalcEngineProperties\": {\"DefaultExplanationPerformanceOn\": true}}";
        private static readonly string returnLogicEndpointUri = ServiceManager.GetReturnLogicEndpoint();

        /// <summary>
        /// Shared by every caller. It is Stopped at first, LoadFailed after a failed start attempt,
        /// and Started after a response with code "200".
        /// </summary>
        internal static ServiceState returnLogicServiceState = ServiceState.Stopped;

        private static readonly string persistenceServiceEndpointUri = ServiceManager.GetPersistenceEndpoint();

        internal static ServiceState persistenceServiceState = ServiceState.Stopped;

        private FuegoServicesManager() { }

        public static FuegoServicesManager Instance { get => _instance; }

        public bool Start()
        {
            // The returned bool is ignored, and persistenceServiceState decides whether to
            // continue.
            StartPersistenceServiceDelegate();

            if (persistenceServiceState != ServiceState.Started)
            {   
                SendServiceStartupFailureMetrics("Persistence");
                return false;
            }

            // Return logic is attempted only after persistence has started, so a persistence
            // failure leaves returnLogicServiceState unchanged.
            StartTKEServiceDelegate();

            if (returnLogicServiceState != ServiceState.Started)
            {
                SendServiceStartupFailureMetrics("ReturnLogic");
                return false;
            }

            // With the default delegate, registration errors are logged inside
            // RegisterTkeProperties, so Start still returns true if only this step fails.
            RegisterTkePropertiesDelegate();
            return true;
        }

        /// <summary>
        /// Metric failures are logged and never reach Start.
        /// </summary>
        private void SendServiceStartupFailureMetrics(string serviceName)
        {
            try
            {
                Dictionary<string, string> eventPayload = new Dictionary<string, string>();
                eventPayload.Add("Service", serviceName);
                FuegoMetricsEvents.LogMetrics("Fuego.Services.Startup.Failure", eventPayload);
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("SendServiceStartupFailureMetrics() - Exception while sending metrics : " + exception);
            }
        }

        /// <summary>
        /// Each state is set to Stopped before its stop call, so it reads Stopped even if that call
        /// throws. Services not in Started, including LoadFailed ones, are not stopped, while
        /// unregistration runs whenever no stop call throws.
        /// </summary>
        public void Stop()
        {
            if (returnLogicServiceState == ServiceState.Started)
            {
                returnLogicServiceState = ServiceState.Stopped;
                StopTKEServiceDelegate();
            }

            if (persistenceServiceState == ServiceState.Started)
            {
                persistenceServiceState = ServiceState.Stopped;
                StopPersistenceServiceDelegate();
            }
            
            UnregisterTkePropertiesDelegate();
        }

        private static void StopPersistence()
        {
            ServiceManager.StopPersistenceService();
        }

        private static void StopEmbeddedTKE()
        {
            ServiceManager.StopReturnLogicService();
        }

        /// <summary>
        /// Errors are logged and swallowed so that Stop can complete.
        /// </summary>
        private static void UnregisterTkeProperties()
        {
            try
            {
                ServiceManager.UnregisterTkePropertyMap();
                Logger.Instance().Info("Unregistered Tke Properties");
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Unregister Tke Properties Error:" + ex);
            }
        }

        /// <summary>
        /// True only when both services are Started.
        /// </summary>
        public bool IsServiceHealthGood()
        {
            return returnLogicServiceState == ServiceState.Started &&
                    persistenceServiceState == ServiceState.Started; 
        }

        public string GetServiceHealthStatusMessage()
        {
            // Example output: "PersistenceService=Started,ReturnLogicService=LoadFailed".
            string status = "PersistenceService={0},ReturnLogicService={1}";
            return String.Format(status,
                                    persistenceServiceState.ToString(),
                                    returnLogicServiceState.ToString());
        }

        /// <summary>
        /// True only when neither service is Started. With one up and one down, both this and
        /// IsServiceHealthGood return false.
        /// </summary>
        public bool IsAllServicesDown()
        {
            return returnLogicServiceState != ServiceState.Started &&
                    persistenceServiceState != ServiceState.Started;
        }

        //Starts Persistence Service
        private static bool StartPersistence()
        {
            Logger.Instance().Info("FuegoServicesManager.StartPersistence");
            bool success = false;
            // State is set to LoadFailed first, so an empty response, a null deserialization, a
            // non-200 code or an exception all leave it LoadFailed. Only a code string equal to
            // "200" moves it to Started.
            persistenceServiceState = ServiceState.LoadFailed;
            try
            {
                string response = ServiceManager.StartPersistenceService();

                if (!string.IsNullOrEmpty(response))
                {
                    // The response is JSON shaped like HttpResponse, for example
                    // {"code":"200",...}, and the code is compared as a string.
                    HttpResponse httpResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<HttpResponse>(response);
                    if (httpResponse != null && httpResponse.Code == "200")
                    {
                        persistenceServiceState = ServiceState.Started;
                        success = true;
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                persistenceServiceState = ServiceState.LoadFailed;
                Logger.Instance().Error(e);
            }

            Logger.Instance().Info("FuegoServicesManager.StartPersistence success="+ success);
            return success;
        }

        private static bool StartEmbeddedTKE()
        {
            Logger.Instance().Info("FuegoServicesManager.StartEmbeddedTKE");
            bool success = false;
            // Follows the same pattern as StartPersistence for the return logic service: the state
            // stays LoadFailed unless the response code is "200".
            returnLogicServiceState = ServiceState.LoadFailed;
            try
            {
                string response = ServiceManager.StartReturnLogicService();
                if (!string.IsNullOrEmpty(response)) {
                     HttpResponse httpResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<HttpResponse> (response);
                     if (httpResponse != null && httpResponse.Code == "200") {
                        returnLogicServiceState = ServiceState.Started; 
                        success = true;
                     }
                    }
            }
            catch (Exception e)
            {
                success = false;
                returnLogicServiceState = ServiceState.LoadFailed;
                Logger.Instance().Error(e);
            }
            Logger.Instance().Info("FuegoServicesManager.StartEmbeddedTKE success="+success);
            return success;
        }

        private static void RegisterTkeProperties()
        {
            try
            {
                // Registration errors are logged and swallowed.
                ServiceManager.RegisterTkePropertyMap(CalcEnginePropertiesValues);
                Logger.Instance().Info("Registered Tke Properties");
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Register Tke Properties Error:" + ex);
            }
        }
    }
}
