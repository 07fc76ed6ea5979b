using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Analytics.Replatforming;
using static Intuit.Dalvevik.Wte.Service.CommonUtils.CommonUtils;
using Intuit.Dalvevik.Wte.Service.Experimentation;
using Intuit.Dalvevik.Wte.Service.Fuego.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Wte.Service.Replatforming
{
    public sealed class LockheedContingencyController
    {
        #region Constants
        private const string LOGGER_TAG = "LockheedContingencyController";
        private const string LOCKHEED_EXPERIMENT_NAME = "Lockheed-Contingency";
        /// <summary>
        /// Created eagerly by the type initializer, so the state file, experiment and config are
        /// read once on first use and never again.
        /// </summary>
        private static LockheedContingencyController _instance = new LockheedContingencyController();
        private static Object syncLockCrash = new Object();
        /// <summary>
        /// At 3 recorded errors a topic switches to its fallback, e.g. counts 1, 2, 3 enable it on
        /// the third failure.
        /// </summary>
        private const int _maxErrorCount = 3;
        /// <summary>
        /// Topics whose payload version is above this value keep the fallback renderer.
        /// </summary>
        private const double LockheedVersion = 4.0;
        #endregion
        private LockheedExperimentPayload _lockheedExperimentPayload;
        private bool _isLockheedEnabled = false, _isLockheedPerfContingencyEnabled = false;
        /// <summary>
        /// 3 * 5 * 1000 = 15000 ms.
        /// </summary>
        public const long LockheedPerfThreshhold = 03 * 5 * 1000; // 15 seconds
        private List<Replatformuserstate> _topicUserStateList = new List<Replatformuserstate>();
        private List<Topic> _experimentTopicList = new List<Topic>();

       

        private LockheedContingencyController()
        {
            //Populate User State
            this.PopulateUserState();

            // Populate Experiment
            this.PopulateExperimentDetails();

            // Performance contingency - Read alerts from perf team
            ReadPerformanceContingency();
        }

        public static LockheedContingencyController Instance
        {
            get
            {
                return _instance;
            }
        }

        public bool IsLockheedEnabled()
        {
            return true; // Temporarily Lockheed is stubbed
        }


        /// <summary>
        /// A missing name, an empty file or a parse failure leaves the list empty; errors are
        /// logged and not rethrown.
        /// </summary>
        private void PopulateUserState()
        {
            try
            {
                //Step1: Get User State file name
                string userStateFilename = FuegoServiceConfig.ReplatformUserStateFileName();
                if (string.IsNullOrWhiteSpace(userStateFilename))
                    return;

                //Step2: Load file
                string contingencyUserState = FileSecurityUtility.DecryptAndLoadFile(userStateFilename);

                if (string.IsNullOrWhiteSpace(contingencyUserState))
                    return;

                //Step3: Parse contengency userstate File as json object
                var userstatejson = JsonConvert.DeserializeObject<TopicContingencyUserState>(contingencyUserState);
                if (userstatejson != null && userstatejson.ReplatformUserState != null)
                    this._topicUserStateList = userstatejson.ReplatformUserState;
            }
            catch (Exception e)
            {
                //Log it we are NOT propagating
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Error on load replatform topic contingency details.\n" + e.Message);
            }
        }


        /// <summary>
        /// With no experiment service, an inactive experiment, or an empty or invalid payload, the
        /// feature stays disabled and the topic list stays empty.
        /// </summary>
        private void PopulateExperimentDetails()
        {
            //Step1: Check if experiment is active
            IExperimentService _experimentService = Ioc.TryResolve<IExperimentService>();
            if (_experimentService == null)
                return;

            if (!_experimentService.IsExperimentActive(LOCKHEED_EXPERIMENT_NAME))
                return;

            //Read payload
            string experimentPayload = _experimentService.GetPayload(LOCKHEED_EXPERIMENT_NAME);
            if (string.IsNullOrWhiteSpace(experimentPayload))
                return;

            try
            {
                //Step2: Parse file as json object 
                this._lockheedExperimentPayload = JsonConvert.DeserializeObject<LockheedExperimentPayload>(experimentPayload);
                if (this._lockheedExperimentPayload == null)
                    return;

                // Topics may be null when the payload omits them; callers check for null.
                this._experimentTopicList = this._lockheedExperimentPayload.Topics;
                this._isLockheedEnabled = this._lockheedExperimentPayload.Enabled;
            }
            catch (Exception ex)
            {
                //Log it we are NOT propagating
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Error on read Lockheed experiment details.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Does nothing for topics absent from the experiment. The first failure adds an entry with
        /// count 1; later failures increment it. The whole list is saved after each change.
        /// </summary>
        public void RefreshAndSaveUserState(string topic)
        {
            if (this._experimentTopicList == null || !this._experimentTopicList.Any())
                return;

            //Get matching topic from Experimentation payload & UserState
            var expTopic = this._experimentTopicList.FirstOrDefault(o => o.TopicName != null && o.TopicName.ToLower().Equals(topic.ToLower()));

            //If topic is not configured in experiment, do not override
            if (expTopic == null)
                return;


            //Get matching topic from User State
            string fallbacktype = expTopic.Fallback;
            var userStateTopic = this._topicUserStateList.FirstOrDefault(o => o.Topic != null && o.Topic.ToLower().Equals(topic.ToLower()));


            //If topic is not in user state, add to the list
            if (userStateTopic == null)
            {
                userStateTopic = new Replatformuserstate() { Topic = topic, EnableFallback = false, ErrorCount = 1, FallbackType = fallbacktype, Version = "1.0" };
                this._topicUserStateList.Add(userStateTopic);
            }
            else
            {
                //Update existing topic and its error count
                userStateTopic.ErrorCount += 1;

                //Check for Error count and enable Fallback
                if (userStateTopic.ErrorCount >= _maxErrorCount)
                {
                    userStateTopic.EnableFallback = true;
                    LoggerUtil.CloudLoggingError(LOGGER_TAG, "Local contingency is enabled for the Topic - " + topic);

                    // Equality holds only on the failure that crosses the limit, so the metric is
                    // sent once per topic and not on failure 4, 5 and so on.
                    if (userStateTopic.ErrorCount == _maxErrorCount)
                    {
                        // Send analytics if the error hit 3 for the first time (hit, 1 -> 2 -> 3) and not hit user again (hit, 4 -> 5 -> 6..) when already fallback is there.
                        var analyticsData = new LocalContingencyTriggered() { TopicName = topic, FallbackExperience = userStateTopic.FallbackType };
                        ContingencyController.SendMetrics(analyticsData, true);
                    }
                }
            }

            //Create User State since its updated
            CreateUserStateFile(new TopicContingencyUserState() { ReplatformUserState = this._topicUserStateList });
        }

        /// <summary>
        /// Returns false without throwing when there is no file name, the JSON is empty, or
        /// encryption or saving fails.
        /// </summary>
        private bool CreateUserStateFile(TopicContingencyUserState userState)
        {
            try
            {
                //Step1: Get File name + path
                string filename = FuegoServiceConfig.ReplatformUserStateFileName();
                if (string.IsNullOrWhiteSpace(filename))
                    return false;

                //Encrypt UserState & save 
                string usercontingencystatejson = JsonConvert.SerializeObject(userState);
                if (string.IsNullOrWhiteSpace(usercontingencystatejson))
                {
                    LoggerUtil.CloudLoggingError(LOGGER_TAG, "Contingency user state json serialization object empty");
                    return false;
                }

                FileSecurityUtility.EncryptAndSaveFile(filename, string.Empty, usercontingencystatejson);

                return true;
            }
            catch (Exception ex)
            {
                //Log it we are NOT propagating
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Error on encrypt and save replatform topic contingency details.\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returning true means the fallback renderer is used. False is returned only when the
        /// feature and topic are enabled, the user has no fallback, the topic version is at most
        /// 4.0 and the performance fallback is off.
        /// </summary>
        public bool IsContingencyEnabled(string topic)
        {
            bool enableFallbackContingency = false;
            // An absent or unparsable version stays at MaxValue, which exceeds LockheedVersion, so
            // such a topic keeps the fallback.
            double topicVersion = Double.MaxValue;
            if (!_isLockheedEnabled)
            {
                return true;
            }

            //Step1: Check if topic is supported in experimentation payload or default
            if (this._experimentTopicList == null)
                return true;

            var expTopic = this._experimentTopicList.FirstOrDefault(o => o.TopicName != null && o.TopicName.ToLower().Equals(topic.ToLower()));
            if (expTopic == null)
                return true; // not supported, means don't run the topic in new rendering aka replatform version

            bool IsExpTopicEnabled = expTopic.Enabled;

            if (!String.IsNullOrWhiteSpace(expTopic.Version))
            {
                if (!double.TryParse(expTopic.Version, out topicVersion))
                {
                    // Don't validate unless we can parse. Set it to max so topicVersion is actually useless here.
                    topicVersion = Double.MaxValue;
                }
            }

            //Step2: Check if fallback is enabled from user state
            var usertopic = this._topicUserStateList.FirstOrDefault(o => o.Topic != null && o.Topic.ToLower().Equals(topic.ToLower()));
            if (usertopic != null)
            {
                enableFallbackContingency = usertopic.EnableFallback;
            }

            //Step3: Determine renderer
            if (IsExpTopicEnabled == true && enableFallbackContingency == false && topicVersion <= LockheedVersion && _isLockheedPerfContingencyEnabled == false)
            {
                return false;
            }
            return true; 

        }
        
        // util method for contingency scenario
        public string getCurrentExperience(string topic)
        {
            if (FuegoServiceConfig.IsLockheedSupported(topic))
            {
                return "Lockheed";
            }
            else
            {
                return "Blaze";
            }
          
        }

        public void ReadPerformanceContingency()
        {
            IBaseConfiguration wntaConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            if (wntaConfiguration != null)
            {
                // Defaults to false when the preference is missing; it is read once in the
                // constructor.
                _isLockheedPerfContingencyEnabled = wntaConfiguration.GetBoolean("TurboTax.App.DynamicExperience.LockheedPerfFallbackEnabled", false);
            }
        }
    }
}
