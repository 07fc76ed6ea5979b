/*
 * Reacts to an interview service response that is unparsable or whose status is not success. It
 * records the failure against the topic through LockheedContingencyController, shows a modal snag
 * alert on the UI dispatcher, then publishes a rendering-failure metric and finally a TopicEnd
 * command. Metrics leave through SendMetrics, which wraps any metric object in event args and
 * publishes it on the event mediator, logging rather than throwing on failure. CheckForErrors is
 * reached through the lazily built SharedInstance, while the static helpers keep no state between
 * calls.
 */
using Intuit.Dalvevik.Wte.Service.Analytics.Replatforming;
using System;
using System.Windows;
using Newtonsoft.Json;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Fuego.Services;

namespace Intuit.Dalvevik.Wte.Service.Replatforming
{
    #region ContingencyController

    /// <summary>
    /// ContingencyController
    /// </summary>
    public sealed class ContingencyController
    {
        //Start Of Topic indicator
        public const string kValueStartOfTopic = "Start";

        //Mid Topic indicator
        public const string kValueMidTopic = "Mid";

        //We got HTTP status !=200
        public const string kValueStatusNotSuccess = "StatusNotSuccess";

        //Blank or could not parse JSON
        private const string kValueBlankOrParseError = "BlankOrParseError";

        private ContingencyController()
        {
        }

        /// <summary>
        /// Every read takes the lock, so only one instance is created and Initialize runs on it
        /// before any caller sees it.
        /// </summary>
        public static ContingencyController SharedInstance
        {
            get
            {
                lock (_padlock)
                {
                    if (_instance == null)
                    {
                        _instance = new ContingencyController();
                        _instance.Initialize();
                    }
                    return _instance;
                }
            }
        }


        private void Initialize()
        {
        }


        /// <summary>
        /// Exceptions from building the args or publishing are logged with the metric's runtime
        /// type name, or unknownEventType for null, so a metrics failure never reaches the caller.
        /// </summary>
        public static void SendMetrics(object metricClass, bool sendToSplunk)
        {
            try
            {
                var args = new ImprovedMetricsAggregatorEventArgs(metricClass)
                {
                    SendToSplunk = sendToSplunk
                };
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, args);
            }
            catch (Exception e)
            {
                string eventType = (metricClass != null) ? metricClass.GetType().ToString() : "unknownEventType";
                WindowsLogger.WindowsLoggerInstance.Error("ContingencyController::SendMetrics - Error in sending metrics for " + eventType + ". Exception Message :" + e.Message);
            }
        }

        public void CheckForErrors(string response, string topicName, string pageName, bool isStartOfTopic, string playerVersion)
        {
            InterviewServiceResponseSchema isResponse = new InterviewServiceResponseSchema();
            bool hasError = false;

            string errorMessage = "";
            string isErrorType = "";
            try
            {
                // Any exception in this block, from malformed JSON or from reading status on a
                // null result, is labelled BlankOrParseError below instead of StatusNotSuccess.
                var responseRoot = JsonConvert.DeserializeObject<InterviewServiceResponseSchema>(response);
                string status = responseRoot.status;
                errorMessage = responseRoot.message;
                // Set before the status check but only read when hasError is true, so it labels
                // the non-success case.
                isErrorType = kValueStatusNotSuccess;

                // Lowercase is not guaranteed in status, so take care of it.
                if (String.IsNullOrWhiteSpace(status) == true || String.Equals(status, "success", StringComparison.OrdinalIgnoreCase) == false)
                {
                    // A missing or blank status also counts as failure, as does any other value
                    // such as "error".
                    hasError = true;
                }
            }
            catch (Exception ex)
            {
                hasError = true;
                errorMessage = "JSON serialization failed";
                isErrorType = kValueBlankOrParseError;
                WindowsLogger.WindowsLoggerInstance.Error("ContingencyController::CheckForErrors - JSON serialization failed: " + ex.Message);
            }
           
            if (hasError == true)
            {
                // Yields "Lockheed" or "Blaze" depending only on whether the topic is
                // Lockheed-supported.
                string currentExperience = LockheedContingencyController.Instance.getCurrentExperience(topicName);
                if (FuegoServiceConfig.IsLockheedSupported(topicName))
                {
                    // Only Lockheed-supported topics count toward the per-topic error tally that
                    // turns on fallback after three failures.
                    LockheedContingencyController.Instance.RefreshAndSaveUserState(topicName);
                }

                WindowsLogger.WindowsLoggerInstance.Error("ContingencyController::CheckForErrors - Error response from IS. Topic: " + topicName);

                string topicScreen = (isStartOfTopic == true) ? kValueStartOfTopic : kValueMidTopic;
                WindowsLogger.WindowsLoggerInstance.Error("ContingencyController::CheckForErrors - Error response from IS in the middle of the interview flow for " + topicName);
                // Dispatcher.Invoke is synchronous and the message box is modal, so the metric and
                // TopicEnd below wait until the user dismisses the alert.
                ContingencyController.ShowSnagMessage();

                if(String.IsNullOrWhiteSpace(errorMessage) == true)
                {
                    errorMessage = "No error message sent";
                }
                
                // SnagShown is always Yes and FallbackSupported always No on this path, because it
                // is reached only after the alert.
                ContingencyController.SendMetrics(new DesktopReplatformingRenderingFailure()
                                {
                                    TopicName = topicName,
                                    PageName = pageName,
                                    ISErrorType = isErrorType,
                                    ErrorMessage = errorMessage,
                                    TopicScreen = topicScreen,
                                    SnagShown = "Yes",
                                    CurrentExperience = currentExperience,
                                    FallbackSupported = "No",
                                    PlayerVersion = playerVersion
                                }, true);
                // Published last, after the failure has been recorded and reported, with this
                // controller as sender.
                Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Publish("TopicEnd", this, null);
                
            }
        }

        private static void ShowSnagMessage()
        {
            // Catch a possible exception in production so an error in this function does not stop the user from continuing with her work in TurboTax.
            try
            {
                // Runs the alert on the application's dispatcher thread whatever thread calls
                // this; a null Application.Current surfaces as an exception caught below.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBox.Show(
                        System.Windows.Application.Current.MainWindow,
                        "We recommend you revisit the last topic you were working on to make sure all your info's correct.",
                        "Hmm, looks like we've hit a snag",
                        MessageBoxButton.OK);
                });
            }
            catch (Exception ex)
            {
                WindowsLogger.WindowsLoggerInstance.Error("ContingencyController::CheckForErrors - Could not show alert: " + ex.Message);
            }
        }

        #region Private Members

        private static ContingencyController _instance = null;

        /// <summary>
        /// Guards the null check and creation so concurrent first accesses cannot build two
        /// instances.
        /// </summary>
        private static readonly object _padlock = new object();

        #endregion

        #endregion
    }

    /// <summary>
    /// Property names match the lowercase JSON keys; Required.Default lets any key be absent,
    /// leaving null or 0 rather than failing deserialization. CheckForErrors reads only status and
    /// message.
    /// </summary>
    [JsonObject]
    class InterviewServiceResponseSchema
    {
        [JsonProperty(Required = Required.Default)]
        public string status { get; set; }

        [JsonProperty(Required = Required.Default)]
        public int code { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string message { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string errorCode { get; set; }

    }
}
