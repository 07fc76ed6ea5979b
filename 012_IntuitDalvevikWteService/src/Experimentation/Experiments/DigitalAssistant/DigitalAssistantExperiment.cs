/*
 * Decides whether the digital assistant is turned on from an experiment payload. The singleton
 * runs Initialize and deserializes a non-empty payload into DigitalAssistantPayload on creation
 * and again on each later Instance read, keeping the result in a static field.
 * IsDigitalAssistantEnabled returns true only when IsUserAssignedForExperiment passes and the
 * payload's enabled flag is true. Any exception along that path is logged and yields false.
 */
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.DigitalAssistant
{
    /// <summary>
    /// This class will control the DigitalAssistant experiment behavior 
    /// </summary>
    public class DigitalAssistantExperiment : Experiment
    {
        private const string DIGITAL_ASSISTANT_EXPERIMENT_NAME = "EnableTDAWindows";
        private static DigitalAssistantExperiment instance = null;
        /// <summary>
        /// Static cache of the last successful parse; nulled when deserializing fails and left
        /// untouched when payload is empty.
        /// </summary>
        private static DigitalAssistantPayload payloadData = null;

        public override string ExperimentName => DIGITAL_ASSISTANT_EXPERIMENT_NAME;

        /// <summary>
        /// Returns the Singleton classes 
        /// </summary>
        public static DigitalAssistantExperiment Instance
        {
            get
            {
                // The first read constructs the object, which refreshes once; every later read
                // refreshes again through UpdateExperiement.
                if (instance == null)
                {
                    instance = new DigitalAssistantExperiment();
                }
                else
                {
                    instance.UpdateExperiement();
                }
                return instance;
            }
        }


        /// <summary>
        /// Updates the Experiement Status
        /// </summary>
        private void UpdateExperiement()
        {
            Initialize();
            if (!string.IsNullOrEmpty(payload))
            {
                try
                {
                    // enabled is Required.AllowNull, so a JSON object without that key throws here
                    // and leaves payloadData null.
                    payloadData = JsonConvert.DeserializeObject<DigitalAssistantPayload>(payload);
                }
                catch (Exception ex)
                {
                    payloadData = null;
                    LoggerUtil.CloudLoggingError("Digital_Assistant_Info", "Error on DigitalAssistant Experiment Payload Deserializes to the specified object type: " + ex);
                }
                Logger.Instance().Info("Is DigitalAssistantExperiment experiment valid ?  - " + IsExperimentValid().ToString());
            }
        }

        /// <summary>
        /// Boolean flag that controls whether the Digital Assistant is enabled, defaults to false
        /// </summary>
        public bool IsDigitalAssistantEnabled()
        {
            bool isDigitalAssistantEnabled = false;
            try
            {
                // Assignment is checked before payloadData is read. If payloadData is null at that
                // point, the resulting exception is caught below and the method returns false.
                if (IsUserAssignedForExperiment() && payloadData.enabled)
                {
                    isDigitalAssistantEnabled = true;
                    LoggerUtil.CloudLoggingInfo("Digital_Assistant_Info", "Digital Assistant Experiment Enabled");
                }
                else
                {
                    LoggerUtil.CloudLoggingInfo("Digital_Assistant_Info", "Digital Assistant not enabled or experiment file not found");
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("Digital_Assistant_Info", "Error in FetchTDAExperimentStatus: " + ex);
            }
            return isDigitalAssistantEnabled;
        }

        /// <summary>
        /// Cheks if the user is chosen for the Experiment. Also the experiment payload
        /// should not be empty
        /// </summary>
        /// <returns></returns>
        public bool IsUserAssignedForExperiment()
        {
            bool _isUserAssigned = false;
            // Parses payload before the try block, so a null or non-JSON payload throws out of
            // this method. IsDigitalAssistantEnabled catches that and reports false.
            JObject Experiments = JObject.Parse(payload);
            try
            {
                // True only when the experiment is valid and payload is non-null; if Parse
                // succeeded above, payload is already non-null here.
                if (IsExperimentValid() && payload != null)
                {
                    _isUserAssigned = true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Error in DigitalAssistant.IsExperimentOn() : " + e);
            }
            return _isUserAssigned;
        }


        /// <summary>
        /// Private constructor preventing the public constructing 
        /// </summary>
        private DigitalAssistantExperiment()
        {
            UpdateExperiement();
        }


    }
    [JsonObject]
    public class DigitalAssistantPayload
    { 
        /// <summary>
        /// Enable the Digital Assistant
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public bool enabled { get; set; }
       
    }

}
