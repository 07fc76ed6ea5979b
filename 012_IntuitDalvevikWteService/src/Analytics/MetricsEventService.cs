using System;
using System.Collections.Generic;
using System.Reflection;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Jalrato.Map.Features.Metrix;

namespace Intuit.Dalvevik.Wte.Service
{
    /// <summary>
    /// Takes the metric events the product publishes ("Intuit.Dalvevik.Map.ImprovedMetricsEvent" with a
    /// payload object, "Intuit.Dalvevik.Map.MetricsEvent" with a name and details) and queues each as a
    /// Metrix event of the product's application configuration. The user can switch sending off
    /// (EnableService, kept in the preferences); events marked ForceSend are queued all the same.
    /// </summary>
    public class MetricsEventService
    {
        private const string ImprovedMetricsEvent = "Intuit.Dalvevik.Map.ImprovedMetricsEvent";
        private const string MetricsEvent = "Intuit.Dalvevik.Map.MetricsEvent";
        private const string EnabledKey = "Intuit.Dalvevik.Wte.Service.MetricsEventService.Enabled";
        private const string ApplicationConfigurationIdKey = "Intuit.Dalvevik.Wte.Service.MetricsEventService.ApplicationConfigurationId";
        private static readonly MetricsEventService myInstance = new MetricsEventService();
        private bool myStarted;

        public static MetricsEventService Instance
        {
            get { return myInstance; }
        }

        /// <summary>
        /// Hands a built event on to be sent: the Metrix send queue of its application, which the Metrix worker
        /// sends from.
        /// </summary>
        internal Action<MetrixEvent> SendEvent = metrixEvent => metrixEvent.AddToSendQueueAsync();

        public bool EnableService
        {
            get { return ConfigManager.GetBoolean(ConfigConst.WntaPreferences, EnabledKey, true); }
            set { ConfigManager.SetBoolean(ConfigConst.WntaPreferences, EnabledKey, value); }
        }

        /// <summary>
        /// Subscribes to the metric events of the service and use-case mediators; once.
        /// </summary>
        public void Start()
        {
            if (myStarted)
            {
                return;
            }

            myStarted = true;
            foreach (var mediator in new[] { ServiceMediator.EventMediator, UseCaseMeditor.EventMediator })
            {
                mediator.Subscribe(ImprovedMetricsEvent, new EventHandler(OnImprovedMetricsEvent));
                mediator.Subscribe(MetricsEvent, new EventHandler(OnMetricsEvent));
            }
        }

        private void OnImprovedMetricsEvent(object sender, EventArgs args)
        {
            ImprovedMetricsAggregatorEventArgs metric = args as ImprovedMetricsAggregatorEventArgs;
            if (metric == null || metric.EventType == null)
            {
                return;
            }

            var details = new Dictionary<string, string>();
            foreach (PropertyInfo property in metric.EventType.GetType().GetProperties())
            {
                object value = property.GetValue(metric.EventType, null);
                if (value != null)
                {
                    details[property.Name] = value.ToString();
                }
            }

            Queue(metric.EventType.GetType().Name, details, metric.ForceSend);
        }

        private void OnMetricsEvent(object sender, EventArgs args)
        {
            MetricsAggregatorEventArgs metric = args as MetricsAggregatorEventArgs;
            if (metric != null)
            {
                Queue(metric.EventName, metric.EventDetails, metric.ForceSend);
            }
        }

        private void Queue(string eventName, IDictionary<string, string> details, bool forceSend)
        {
            try
            {
                if (!forceSend && !EnableService)
                {
                    return;
                }

                int applicationConfigurationId = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetInteger(ApplicationConfigurationIdKey, 0);
                MetrixEvent metrixEvent = new MetrixEvent(applicationConfigurationId) { EventName = eventName };
                if (details != null)
                {
                    foreach (KeyValuePair<string, string> detail in details)
                    {
                        metrixEvent.AdditionalProperties.Add(detail.Key, detail.Value);
                    }
                }

                SendEvent(metrixEvent);
            }
            catch (Exception e)
            {
                Logger.Instance().Error("MetricsEventService: the event " + eventName + " could not be queued: " + e.Message);
            }
        }
    }
}
