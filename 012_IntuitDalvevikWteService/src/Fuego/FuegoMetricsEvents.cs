/*
 * Holds the event-name strings used for Fuego metrics and forwards a metric event to the use-case
 * event mediator. LogMetrics copies the caller's usable parameters into a new dictionary and wraps
 * them, with the event name and send flag, in MetricsAggregatorEventArgs. It publishes that under
 * the map metrics topic, and any exception along the way is logged and swallowed instead of
 * reaching the caller.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.Fuego
{
    public static class FuegoMetricsEvents
    {
        public const string FuegoServicesStart = "Fuego.Services.Start";
        public const string FuegoServicesStartupFailure = "Fuego.Services.Startup.Failure";
        public const string FuegoPlayTopic = "Fuego.PlayTopic";
        public const string TopicCompleted = "Fuego.Usage.TopicCompleted";
        public const string TopicStarted = "Fuego.Usage.TopicStarted";
        public const string TopicAborted = "Fuego.Usage.TopciAborted";
        public const string FuegoServiceOperationException = "Fuego.Service.FuegoServiceOperationException";

        public const string FuegoHelpLinkClicked = "Fuego.Help.HelpLinkClicked";
        public const string FuegoScreenInformation = "Fuego.ScreenInformation";
        public const string FuegoProblemReporterID = "Fuego";

        /// <summary>
        /// Sends without forcing, by calling the three-argument overload with forcedSend false.
        /// </summary>
        public static void LogMetrics(string eventName, Dictionary<string, string> parameters)
        {
            LogMetrics(eventName, parameters, false);
        }

        public static void LogMetrics(string eventName, Dictionary<string, string> parameters, bool forcedSend)
        {
            try
            {
                MetricsAggregatorEventArgs metricsAggregatorEventArgs = null;
                // Pairs whose key or value is null or empty are dropped, so
                // {"StartupTime":"120","Note":""} sends only StartupTime; a null parameters
                // dictionary throws here and ends up in the catch below.
                IDictionary<string, string> sendParams = new Dictionary<string, string>();

                foreach(KeyValuePair<string, string> param in parameters)
                {
                    if(!string.IsNullOrEmpty(param.Key) && !string.IsNullOrEmpty(param.Value))
                    {
                        sendParams.Add(param.Key, param.Value);
                    }
                }

                metricsAggregatorEventArgs = new MetricsAggregatorEventArgs(eventName, sendParams, forcedSend);

                // Published with a null sender; the event args carry everything the metrics
                // aggregator receives.
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null,
                                                      metricsAggregatorEventArgs);
            }
            catch(System.Exception ex)
            {
                Logger.Instance().Error("Exception during LogMetrics for event - " + eventName);
                Logger.Instance().Error(ex.Message);
            }
        }
    }
}
