/*
 * Holds four singleton experiment controllers that turn an experiment's JSON payload into feature
 * switches for the e-file REST paths and for general contingency features. Each controller calls
 * Initialize and then, if payload is non-empty, deserializes it with Newtonsoft.Json into its own
 * payload class kept in a static field. A failed deserialize sets that field to null and logs the
 * error. The three EFERest controllers redo this on every Instance read after the first, while
 * ContingencyController does it only once, in its constructor. EFERest checks need both the
 * current bucket name and a payload flag, whereas ContingencyController treats features as on
 * unless a loaded, valid payload says otherwise.
 */
using Intuit.Dalvevik.LoggerWindows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.Contingency
{
    /// <summary>
    /// This class will control the EFERestPayload experiment behavior 
    /// </summary>
    public class EFERestPayloadContingencyController : Experiment
    {
        private const string EFREST_EXPERIMENT_NAME = "DesktopEFileSubmitPayload";
        /// <summary>
        /// isSingularPayloadEnabled compares CurrentBucketName to this with ordinal, case-sensitive
        /// ==, so a bucket named "singularpayload" leaves the flag off.
        /// </summary>
        private const string BUCKET_NAME = "SingularPayload";
        /// <summary>
        /// Static, so it outlives any one refresh. It holds the last successful deserialize, is set
        /// to null when deserializing throws, and is left unchanged when payload is empty.
        /// </summary>
        private static EFEPayloadContingencyBucketPayload payloadData = null;
        private static EFERestPayloadContingencyController instance = null;

        public override string ExperimentName => EFREST_EXPERIMENT_NAME;

        /// <summary>
        /// Lazily creates the singleton on first access. Every later access re-runs
        /// UpdateExperiement, so each read of Instance re-initializes the experiment and reparses
        /// its payload.
        /// </summary>
        public static EFERestPayloadContingencyController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EFERestPayloadContingencyController();
                }
                else
                {
                    instance.UpdateExperiement();
                }
                return instance;
            }
        }

        /// <summary>
        /// Calls Initialize before reading payload, so payload reflects that call. JSON without an
        /// enableSingularPayload key fails because the property is marked Required.AllowNull (the
        /// key must be present), which lands in the catch and nulls payloadData. The info log
        /// reports IsExperimentValid whether or not parsing succeeded.
        /// </summary>
        private void UpdateExperiement()
        {
            Initialize();
            if (!string.IsNullOrEmpty(payload))
            {
                try
                {
                    payloadData = Newtonsoft.Json.JsonConvert.DeserializeObject<EFEPayloadContingencyBucketPayload>(payload);
                }
                catch (Exception ex)
                {
                    payloadData = null;
                    LoggerUtil.CloudLoggingError("ContingencyController", "Error on ContingencyController Experiment Payload Deserializes to the specified object type." + ex);
                }
                LoggerUtil.CloudLoggingInfo("ContingencyController", "Is ContingencyController experiment valid ?  - " + IsExperimentValid().ToString());
            }
        }

        /// <summary>
        /// CHeck if singular payload enabled 
        /// </summary>
        public bool isSingularPayloadEnabled()
        {
            // Starts false so that any exception caught below still yields false.
            bool singularPayloadEnabled = false;
            try
            {
                // Both must hold: the current bucket equals SingularPayload and the payload's flag
                // is true. The ?. makes a null payloadData compare as false instead of throwing;
                // for example, bucket SingularPayload with payloadData null goes to the else
                // branch and returns false.
                if (CurrentBucketName == BUCKET_NAME && payloadData?.enableSingularPayload == true)
                {
                    singularPayloadEnabled = true;
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest EnableSingularPayload Experiment Enabled");
                }
                else
                {
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest EnableSingularPayload Experiment not enabled or experiment file not found");
                }

            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("EFile_Rest_Error", "Error in EFERestPayload isSingularPayloadEnabled() : " + ex);
            }
            return singularPayloadEnabled;
        }



        /// <summary>
        /// Private, so instances come only from Instance. It performs the first refresh, which is
        /// why the Instance getter skips UpdateExperiement on the call that creates the object.
        /// </summary>
        private EFERestPayloadContingencyController()
        {
            UpdateExperiement();
        }
    }
    /// <summary>
    /// This class will control the EFERestAdditionalFilings experiment behavior 
    /// </summary>
    public class EFERestAdditionalFilingsContingencyController : Experiment
    {
        /// <summary>
        /// Experiment name for the additional filings switch; BUCKET_NAME below must be the current
        /// bucket for isSpecialFilingsEnabled to return true.
        /// </summary>
        private const string EFREST_EXPERIMENT_NAME = "EnableEFERestAdditionalFilings";        
        private const string BUCKET_NAME = "AdditionalFilings";
        /// <summary>
        /// Static cache of the parsed payload: replaced on each successful refresh, nulled on a
        /// failed parse, and kept as-is when payload is empty.
        /// </summary>
        private static EFERestAdditionalFilingsContingencyPayload payloadData = null;
        private static EFERestAdditionalFilingsContingencyController instance = null;

        public override string ExperimentName => EFREST_EXPERIMENT_NAME;

        /// <summary>
        /// Same lazy singleton pattern as the other controllers: the first read constructs the
        /// object, and every later read refreshes it through UpdateExperiement.
        /// </summary>
        public static EFERestAdditionalFilingsContingencyController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EFERestAdditionalFilingsContingencyController();
                }
                else
                {
                    instance.UpdateExperiement();
                }
                return instance;
            }
        }

        /// <summary>
        /// Initialize runs first so payload is current. A non-empty payload is then deserialized
        /// into EFERestAdditionalFilingsContingencyPayload, which needs an enableSpecialFilings key
        /// to be present or the catch nulls payloadData.
        /// </summary>
        private void UpdateExperiement()
        {
            Initialize();
            if (!string.IsNullOrEmpty(payload))
            {
                try
                {
                    payloadData = Newtonsoft.Json.JsonConvert.DeserializeObject<EFERestAdditionalFilingsContingencyPayload>(payload);
                }
                catch (Exception ex)
                {
                    payloadData = null;
                    LoggerUtil.CloudLoggingError("EFERestAdditionalFilingsContingencyController", "Error on ContingencyController Experiment Payload Deserializes to the specified object type." + ex);
                }
                LoggerUtil.CloudLoggingInfo("EFERestAdditionalFilingsContingencyController", "Is ContingencyController experiment valid ?  - " + IsExperimentValid().ToString());
            }
        }

        /// <summary>
        /// CHeck if Special Filings Enabled
        /// </summary>
        public bool isSpecialFilingsEnabled()
        {
            bool specialFilingsEnabled = false;
            try
            {
                // When the bucket matches and payloadData is null, reading enableSpecialFilings
                // throws NullReferenceException; the catch logs it and the result stays false.
                // Example: bucket AdditionalFilings with enableSpecialFilings true returns true.
                if (CurrentBucketName == BUCKET_NAME && payloadData.enableSpecialFilings)
                {
                    specialFilingsEnabled = true;
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_AdditionalFilings_Info", "EFERest AdditionalFilings Experiment Enabled");
                }
                else
                {
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_AdditionalFilings_Info", "EFERest AdditionalFilings Experiment not enabled or experiment file not found");
                }

            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("EFile_Rest_AdditionalFilings_Error", "Error in EFERestAdditionalFilingsContingencyController.IsExperimentOn() : " + ex);
            }
            return specialFilingsEnabled;
        }



        private EFERestAdditionalFilingsContingencyController()
        {
            UpdateExperiement();
        }
    }
    /// <summary>
    /// This class will control the EFERest experiment behavior 
    /// </summary>
    public class EFERestContingencyController : Experiment
    {
        /// <summary>
        /// Experiment name for the e-file REST controller; all five of its checks require the
        /// current bucket to equal EfileRest.
        /// </summary>
        private const string EFREST_EXPERIMENT_NAME = "EnableEFERest";

        private const string BUCKET_NAME = "EfileRest";
        /// <summary>
        /// Holds the five flags read by the is… methods. Static, refreshed on each Instance read
        /// after the first, and nulled when the payload cannot be deserialized.
        /// </summary>
        private static EFEContingencyBucketPayload payloadData = null;
        private static EFERestContingencyController instance = null;

        public override string ExperimentName => EFREST_EXPERIMENT_NAME;

        public static EFERestContingencyController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EFERestContingencyController();
                }
                else
                {
                    instance.UpdateExperiement();
                }
                return instance;
            }
        }

        /// <summary>
        /// Re-runs Initialize and reparses a non-empty payload. Because all five
        /// EFEContingencyBucketPayload properties are Required.AllowNull, JSON lacking any one of
        /// them makes the whole payload null rather than leaving the others set.
        /// </summary>
        private void UpdateExperiement()
        {
            Initialize();
            if (!string.IsNullOrEmpty(payload))
            {
                try
                {
                    payloadData = Newtonsoft.Json.JsonConvert.DeserializeObject<EFEContingencyBucketPayload>(payload);
                }
                catch (Exception ex)
                {
                    payloadData = null;
                    LoggerUtil.CloudLoggingError("ContingencyController", "Error on ContingencyController Experiment Payload Deserializes to the specified object type." + ex);
                }
                LoggerUtil.CloudLoggingInfo("ContingencyController", "Is ContingencyController experiment valid ?  - " + IsExperimentValid().ToString());
            }
        }

        /// <summary>
        /// CHeck if EfileRest Enabled
        /// </summary>
        public bool isEFileRestEnabled()
        {
            bool iseFileRestEnabled = false;
            try
            {
                // The bucket check runs first and && short-circuits, so payloadData is only read
                // when the bucket is EfileRest. A null payloadData at that point throws, is logged
                // by the catch, and gives false.
                if (CurrentBucketName == BUCKET_NAME && payloadData.enabled)
                {
                    iseFileRestEnabled = true;
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest Experiment Enabled");
                }
                else
                {
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest Experiment not enabled or experiment file not found");
                }

            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("EFile_Rest_Error", "Error in EFERestEnabled.IsExperimentOn() : " + ex);
            }
            return iseFileRestEnabled;
        }

        /// <summary>
        /// Check if Biz Codes & States Endpoints are Enabled
        /// </summary>
        public bool isEFileRestBizStatesEnabled()
        {
            bool iseFileRestBizStatesEnabled = false;
            try
            {
                // Same rule as isEFileRestEnabled but for the enabledBizStates flag. It does not
                // also require enabled, so enabledBizStates true with enabled false still returns
                // true.
                if (CurrentBucketName == BUCKET_NAME && payloadData.enabledBizStates)
                {
                    iseFileRestBizStatesEnabled = true;
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest Biz State Flag Enabled");
                }
                else
                {
                    iseFileRestBizStatesEnabled = false;
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest Biz State flag not enabled or experiment file not found");
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("EFile_Rest_Error", "Error in EFERestEnabled.isEFileRestBizStatesEnabled() : " + ex);
            }
            return iseFileRestBizStatesEnabled;
        }

        /// <summary>
        /// Check if Amend Endpoint is Enabled
        /// </summary>
        public bool isEFileRestAmendEnabled()
        {
            bool iseFileRestAmendEnabled = false;
            try
            {
                // Reads enabledAmend independently of the other flags; the bucket must still be
                // EfileRest.
                if (CurrentBucketName == BUCKET_NAME && payloadData.enabledAmend)
                {
                    iseFileRestAmendEnabled = true;
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest Amend Flag Enabled");
                }
                else
                {
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest Amend flag not enabled or experiment file not found");
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("EFile_Rest_Error", "Error in EFERestEnabled.isEFileRestAmendEnabled() : " + ex);
            }
            return iseFileRestAmendEnabled;
        }

        /// <summary>
        /// Check if Biz Endpoint is Enabled
        /// </summary>
        public bool isEFileRestBizEnabled()
        {
            bool iseFileRestEnabled = false;
            try
            {
                // Gated on enabledBiz alone, which is separate from enabledBizStates and its own
                // method.
                if(CurrentBucketName == BUCKET_NAME && payloadData.enabledBiz)
                {
                    iseFileRestEnabled = true;
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest Biz Experiment Enabled");
                }
                else
                {
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest Biz Experiment not enabled or experiment file not found");
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("EFile_Rest_Error", "Error in EFERestEnabled.IsExperimentOn() : " + ex);
            }
            return iseFileRestEnabled;
        }

        /// <summary>
        /// Check if Estimate Endpoint is Enabled
        /// </summary>
        public bool isEFileRestEstimateEnabled()
        {
            bool iseFileRestEstimateEnabled = false;
            try
            {
                // Reads enabledEstimate. As with the other checks, any exception here, including
                // one from a null payloadData, is logged and reported as false.
                if (CurrentBucketName == BUCKET_NAME && payloadData.enabledEstimate)
                {
                    iseFileRestEstimateEnabled = true;
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest Estimate Flag Enabled");
                }
                else
                {
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "EFERest Estimate flag not enabled or experiment file not found");
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("EFile_Rest_Error", "Error in EFERestEnabled.isEFileRestEstimateEnabled() : " + ex);
            }
            return iseFileRestEstimateEnabled;
        }

        /// <summary>
        /// The private constructor performs the first refresh, so the first Instance read already
        /// has parsed data.
        /// </summary>
        private EFERestContingencyController()
        {
            UpdateExperiement();
        }
    }

    /// <summary>
    /// Feature Object 
    /// </summary>
    [JsonObject]
    public class Feature
    {
        /// <summary>
        /// Required.AllowNull makes Newtonsoft.Json reject a feature object that lacks the name
        /// key, though a null value is accepted.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public string name { get; set; }

        /// <summary>
        /// Must appear in the JSON; a JSON null here cannot be stored in the bool and fails the
        /// deserialize.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public bool enabled { get; set; }
    }

    /// <summary>
    /// Experiment Response object with Bucket and associated payload
    /// </summary>
    [JsonObject]
    public class ContingencyBucketPayload
    {
        /// <summary>
        /// Features object that wraps feature values
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public List<Feature> Features { get; set; }

        /// <summary>
        /// Master switch: the ContingencyController properties require it to be true before any
        /// per-feature flag is consulted.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public bool enabled { get; set; }

        /// <summary>
        /// Returns defaultValue when Features is null or has no entry whose name equals featureName
        /// (ordinal, case-sensitive). Otherwise the first matching entry's enabled wins, so later
        /// duplicates are ignored. Each entry checked must have a non-null name, since name.Equals
        /// is called on it. Example: Features [{RefundTransfer,false}] gives false for
        /// RefundTransfer and the default for SelfHelp.
        /// </summary>
        public bool IsFeatureEnabled(string featureName, bool defaultValue = false)
        {
            bool vvalue = defaultValue;
            if (this.Features != null)
            {
                var fr = this.Features.FirstOrDefault(p => p.name.Equals(featureName));
                if (fr != null)
                {
                    vvalue = fr.enabled;
                }
            }

            return vvalue;
        }
    }

    /// <summary>
    /// Experiment Object for EFE Contingency Controller
    /// </summary>
    [JsonObject]
    public class EFEContingencyBucketPayload
    {
        /// <summary>
        /// Each of the five flags below backs one EFERestContingencyController check, and each must
        /// be present in the payload JSON for deserializing to succeed.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public bool enabled { get; set; }

        [JsonProperty(Required = Required.AllowNull)]
        public bool enabledBiz { get; set; }

        [JsonProperty(Required = Required.AllowNull)]
        public bool enabledBizStates { get; set; }

        [JsonProperty(Required = Required.AllowNull)]
        public bool enabledAmend { get; set; }

        [JsonProperty(Required = Required.AllowNull)]
        public bool enabledEstimate { get; set; }

    }
    /// <summary>
    /// Experiment Object for EFE Payload Contingency Controller
    /// </summary>
    [JsonObject]
    public class EFEPayloadContingencyBucketPayload
    {
        /// <summary>
        /// Enable the experience with singular payload
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public bool enableSingularPayload { get; set; }
    }

    /// <summary>
    /// Experiment Object for EFE Additional Filings Contingency Controller
    /// </summary>
    [JsonObject]
    public class EFERestAdditionalFilingsContingencyPayload
    {
        /// <summary>
        /// Enable the special filings
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public bool enableSpecialFilings { get; set; }
    }


    /// <summary>
    /// This class will control the contingency experiment behavior 
    /// </summary>
    public class ContingencyController : Experiment
    {

        /// <summary>
        /// Experiment name for the shared feature-flag payload parsed into
        /// ContingencyBucketPayload.
        /// </summary>
        private const string CONTINGENCY_EXPERIMENT_NAME = "FeatureFlags";
        private const string BUCKET_NAME = "Enabled";
        /// <summary>
        /// Feature names matched exactly against Feature.name in the payload's Features list.
        /// </summary>
        private const string SELF_HELP_CONTINGENCY = "SelfHelp";
        private const string REFUND_TRANSFER_CONTINGENCY = "RefundTransfer";
        private const string PRODUCT_ACTIVATION_CONTINGENCY = "ProductActivation";


        private static ContingencyController instance = null;
        /// <summary>
        /// Set once by the constructor and never refreshed afterwards. It is null when payload was
        /// empty or failed to deserialize, which makes every feature property return true.
        /// </summary>
        private static ContingencyBucketPayload payloadData = null;


        public override string ExperimentName => CONTINGENCY_EXPERIMENT_NAME;

        /// <summary>
        /// Backs the default isRTFeatureEnabled delegate and goes through Instance because it is
        /// static. Returns true when experiments are not updated, the experiment is invalid or no
        /// payload is loaded. Otherwise enabled and the RefundTransfer feature (true if absent)
        /// must both be true.
        /// </summary>
        internal static bool isRTEnabled()
        {
            return (!Instance.IsExperimentsUpdated) || (!Instance.IsExperimentValid()) || (payloadData == null) || (payloadData.enabled && payloadData.IsFeatureEnabled(REFUND_TRANSFER_CONTINGENCY, true));
        }

       



        /// <summary>
        /// Lazily creates the singleton. Unlike the EFERest controllers, later reads do not
        /// refresh, so the payload parsed at first access stays in the static field.
        /// </summary>
        public static ContingencyController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ContingencyController();
                }

                return instance;
            }
        }

        /// <summary>
        /// Loads the payload once: Initialize, then deserialize a non-empty payload into
        /// ContingencyBucketPayload. Features and enabled must both be present in the JSON or the
        /// catch nulls payloadData.
        /// </summary>
        private ContingencyController()
        {
            Initialize();
            if (!string.IsNullOrEmpty(payload))
            {
                try
                {
                    payloadData = Newtonsoft.Json.JsonConvert.DeserializeObject<ContingencyBucketPayload>(payload);
                }
                catch (Exception ex)
                {
                    payloadData = null;
                    LoggerUtil.CloudLoggingError("ContingencyController", "Error on ContingencyController Experiment Payload Deserializes to the specified object type." + ex);
                }
                LoggerUtil.CloudLoggingInfo("ContingencyController", "Is ContingencyController experiment valid ?  - " + IsExperimentValid().ToString());
            }
        }

        public bool IsSelfHelpEnabled
        {
            get
            {
                // Evaluated left to right, so the payload is only inspected when experiments are
                // updated and valid and a payload exists. Example: enabled true with no SelfHelp
                // entry in Features returns true, while enabled false returns false whatever the
                // features say.
                return (!this.IsExperimentsUpdated) || (!this.IsExperimentValid()) || (payloadData == null) || (payloadData.enabled && payloadData.IsFeatureEnabled(SELF_HELP_CONTINGENCY, true));
            }
        }
        /// <summary>
        /// <param name="isRTFeatureEnabled">function to get the value</param>
        /// </summary>
        public static System.Func<bool> isRTFeatureEnabled = new Func<bool>(isRTEnabled);

        /// <summary>
        /// Calls the static isRTFeatureEnabled field, which defaults to isRTEnabled. Being a public
        /// static field, it can be reassigned, which changes what this property returns for every
        /// caller.
        /// </summary>
        public bool IsReturnTransferEnabled
        {
            get
            {
                return isRTFeatureEnabled();
            }
        }

        public bool IsProductActivationEnabled
        {
            get
            {
                // Same rule as IsSelfHelpEnabled, keyed on the ProductActivation feature.
                return (!this.IsExperimentsUpdated) || (!this.IsExperimentValid()) || (payloadData == null) || (payloadData.enabled && payloadData.IsFeatureEnabled(PRODUCT_ACTIVATION_CONTINGENCY, true));
            }
        }

        /// <summary>
        /// Reads the A/B test portal's IsExperimentsUpdated through ConfigurationManager on every
        /// access; while it is false, every feature property above returns true.
        /// </summary>
        private bool IsExperimentsUpdated
        {
            get { return ConfigurationManager.Instance.ABTestPortal.IsExperimentsUpdated; }
        }


    }



}
