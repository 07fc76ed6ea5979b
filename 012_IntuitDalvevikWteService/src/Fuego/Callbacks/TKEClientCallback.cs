/*
 * Answers calculation-engine orchestration requests from the interview service by posting the
 * request over the service bus and returning the response content. The post runs synchronously on
 * the WPF dispatcher and is timed with PerformanceTracking. A timing metric is then queued on the
 * dispatcher at background priority without waiting for it. Failures are logged with
 * InterviewServiceManager's tag and rethrown.
 */
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Wte.Service.Fuego.Services;
using Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer;
using com.intuit.sok.client.tke;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Intuit.Dalvevik.Wte.Service.Replatforming;
using Intuit.Dalvevik.ServiceBusWindows;
using Newtonsoft.Json.Linq;
using Intuit.Dalvevik.Wte.Service.Analytics.Replatforming;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Wte.Bridge.Interface;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Callbacks
{
    public class TKEClientCallback : InterviewServiceTKEClient
    {
        public override string doOrchestration(TkeOrchestration tkeOrchestration)
        {
            // the out is .net string. string construction from java string might throw exception depending on the java string.
            // so return string is instantiated with empty string.
            string tkeResponse = String.Empty;
            try
            {
                // The request is converted to a string before any dispatcher work starts.
                String tkeRequest = tkeOrchestration.getRequest().ToString();
                PerformanceTracking.Start("TKE Calc Performance");
                // Invoke blocks this thread until the delegate has run on the dispatcher thread at
                // Send priority, which is why tkeResponse can be read after it returns. When this
                // method is already on the dispatcher thread, the delegate runs inline.
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    // Post the message to the service bus
                    JObject rspObject = JObject.Parse(ServiceBus.SyncPost("return-logic.tax.intuit.com",
                        "{\"Accept\":\"application/xml\",\"Content-Type\":\"application/xml\"}",
                        "{\"path\":\"/return-sets/bbbbbbbb-cccc-dddd-eeee-ffffffffffff/doOrchestration\"}",
                        tkeRequest));
                    // Convert the message to the .NET type
                    tkeResponse = rspObject["content"].ToString();
                }), DispatcherPriority.Send);
                // The measured time covers the wait for the dispatcher as well as the service-bus
                // round trip.
                long tkeCallbackTime = PerformanceTracking.Stop("TKE Calc Performance");
                // Read on the calling thread, so the metric records the experience current at
                // callback time.
                String currentExperience = LockheedContingencyController.Instance.getCurrentExperience(WebPlayerContainerVM.CurrentTopic);
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    (Action)(() =>
                {
                    // Queued with BeginInvoke so that sending metrics does not delay returning the
                    // response.
                    ContingencyController.SendMetrics(new FuegoPerformance
                    {
                        TopicName = WebPlayerContainerVM.CurrentTopic,
                        PageName = "TKECallBack",
                        CurrentExperience = currentExperience,
                        TimeInMilliseconds = tkeCallbackTime.ToString()
                    }, true);
                }));
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(InterviewServiceManager.LOGGER_TAG, "TKEClientCallback: doOrchestration failed" + ex);
                // Rethrowing after logging passes the failure back to the interview service
                // instead of returning an empty string.
                throw;
            }
            return tkeResponse;
        }
    }
}
