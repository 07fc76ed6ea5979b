/*
 * Keeps a process-wide, in-memory view of A/B experiment assignments and reports experiment
 * events. Initialize loads settings from ConfigurationManager into the shared static
 * LocalExpSettings, adds each experiment name to ActiveExperiments, and records the calling
 * assembly's version for event payloads. Queries for activity, bucket and payload all require
 * settings to be loaded and the name to be in ActiveExperiments, so they give false or null until
 * a load has succeeded. Events are serialized to JSON and handed to the AB test portal through an
 * asynchronous delegate call, so the caller does not wait for delivery.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.Experimentation
{
    public class ExperimentService : IExperimentService
    {
        /// <summary>
        /// Static, so it is shared by all callers. It is null until UpdateLocalExperimentSettings
        /// runs, or when the configuration returns no settings, and every query checks it first.
        /// </summary>
        internal static ExperimentSettings LocalExpSettings;
        /// <summary>
        /// Created on first access to Instance and reused afterwards.
        /// </summary>
        private static ExperimentService instance = null;
        private HashSet<string> ActiveExperiments = new HashSet<string>();
        /// <summary>
        /// Reported as the "release" value in every event payload, and stays "0.0" if Initialize
        /// fails before the version is read.
        /// </summary>
        private string ReleaseNum = "0.0";

        private ExperimentService()
        {
        }

        public static ExperimentService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ExperimentService();
                }

                return instance;
            }
        }

        /// <summary>
        /// Must run before any experiment reports as active. Exceptions are logged and swallowed,
        /// so a failure can leave settings null or partly loaded and ReleaseNum still "0.0".
        /// </summary>
        public void Initialize()
        {
            try
            {
                Map.Factory.Ioc.TryResolve<Map.Interface.IApplicationSessionAttribute>();

                UpdateLocalExperimentSettings();

                var wav = System.Reflection.Assembly.GetCallingAssembly().GetName().Version;
                this.ReleaseNum = wav.ToString();
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("error initializing framework from LocalExpSettings: " + ex.Message);
            }
        }

        public ExperimentSettings GetExperimentSettings()
        {
            return LocalExpSettings;
        }

        /// <summary>
        /// An empty name, unloaded settings or a name missing from ActiveExperiments each give
        /// false.
        /// </summary>
        public bool IsExperimentActive(string experimentName)
        {
            return !string.IsNullOrEmpty(experimentName) && LocalExpSettings != null && ActiveExperiments.Contains(experimentName);
        }

        public void SendExperimentEvent(string experimentName, string eventName)
        {
            SendExperimentEvent(experimentName, eventName, null);
        }

        /// <summary>
        /// Events for inactive experiments, or with an empty event name, are dropped without
        /// notice. Errors while building or dispatching the event are logged, not thrown.
        /// </summary>
        public void SendExperimentEvent(string experimentName, string eventName, Dictionary<string, string> eventPayload)
        {
            if (string.IsNullOrEmpty(eventName) || !this.IsExperimentActive(experimentName))
            {
                return;
            }

            try
            {
                string strEventPayload;
                ExperimentEvents expEvents = new ExperimentEvents();
                // Wraps a single event, and its Payload is the flat key=value string from
                // BuildEventPayload, not nested JSON.
                expEvents.events = new ExperimentEvent[] { new ExperimentEvent() { Name = eventName, Payload = BuildEventPayload(eventPayload) } };
                strEventPayload = Newtonsoft.Json.JsonConvert.SerializeObject(expEvents); //Json string

                Action<string, string> action = ConfigurationManager.Instance.ABTestPortal.SendExperimentEvents;
                // BeginInvoke runs the portal call asynchronously with no completion callback, so
                // failures inside SendExperimentEvents do not reach the catch below.
                action.BeginInvoke(experimentName, strEventPayload, null, null);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Could not send experiment event: " + ex.Message);
            }
        }

        private string BuildEventPayload(Dictionary<string, string> eventPayload)
        {
            string retVal = "{}";

            try
            {
                Dictionary<string, string> commonPayload = new Dictionary<string, string>();
                string sku = ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes, "Edition", "unknown");
                commonPayload.Add("sku", sku);
                commonPayload.Add("release", this.ReleaseNum);

                if (eventPayload != null)
                {
                    // ToDictionary throws if the caller reuses "sku" or "release" as a key, and
                    // the catch then returns the error marker string.
                    commonPayload = commonPayload.Concat(eventPayload).ToDictionary(x => x.Key, x => x.Value);
                }

                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> pair in commonPayload)
                {
                    sb.Append(pair.Key).Append("=").Append(pair.Value).Append(",");
                }
                retVal = sb.ToString();
            }
            catch (Exception exp)
            {
                retVal = "error=Exception in BuildEventPayload()";
                Logger.Instance().Error("ExperimentService.BuildEventPayload() : Exception " + exp);
            }

            return retVal;
        }

        /// <summary>
        /// Names are added to ActiveExperiments and none are removed here, so names from an earlier
        /// load stay active. Null settings leave the set unchanged.
        /// </summary>
        internal void UpdateLocalExperimentSettings()
        {
            LocalExpSettings = ConfigurationManager.Instance.UpdateExperimentSettings();

            if (LocalExpSettings != null)
            {
                foreach (ExperimentParams expParam in LocalExpSettings.ExperimentList)
                {
                    ActiveExperiments.Add(expParam.Name);
                }
            }
        }

        /// <summary>
        /// Returns the Bucket of the first experiment with this name, or null when settings are
        /// missing, the name is not active, or any step throws.
        /// </summary>
        public string GetBucket(string experimentName)
        {
            string bucket = null;

            try
            {
                if (LocalExpSettings != null
                && ActiveExperiments != null
                && ActiveExperiments.Contains(experimentName))
                {
                    var expList = LocalExpSettings.ExperimentList.Where(experiment =>
                    {
                        return experiment.Name == experimentName;
                    });

                    if (expList != null)
                    {
                        // If ActiveExperiments lists the name but the current list has no match,
                        // indexing the empty array throws and the catch returns null.
                        bucket = expList.ToArray()[0].Bucket;
                    }
                }
            }
            catch (Exception exp)
            {
                bucket = null;
                Logger.Instance().Error("Exception in ExperimentService.GetBucket() : " + exp);
            }

            return bucket;
        }

        /// <summary>
        /// Uses the same lookup as GetBucket but returns the experiment's Payload field, with the
        /// same null cases.
        /// </summary>
        public string GetPayload(string experimentName)
        {
            string payload = null;

            try
            {
                if (LocalExpSettings != null
                && ActiveExperiments != null
                && ActiveExperiments.Contains(experimentName))
                {
                    var expList = LocalExpSettings.ExperimentList.Where(experiment =>
                    {
                        return experiment.Name == experimentName;
                    });

                    if (expList != null)
                    {
                        payload = expList.ToArray()[0].Payload;
                    }
                }
            }
            catch (Exception exp)
            {
                payload = null;
                Logger.Instance().Error("Exception in ExperimentService.GetPayload() : " + exp);
            }

            return payload;
        }
    }
}
