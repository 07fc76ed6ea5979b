/*
 * Keeps experiment settings in a local JSON file. It reads the file, drops invalid entries,
 * fetches fresh settings from an A/B test portal service, and then writes or deletes the file. A
 * single lazily created instance holds the portal client, which is built from a fixed application
 * name and a user id taken from the entitlement service's MachineId. Static fields cache the base
 * path, the user id and the application name. Loading and updating first check an enabled flag in
 * the configuration and return null when it is off. The file path is a configured directory plus a
 * file name from preferences, and SaveConfiguration replaces that name when a write fails.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
namespace Intuit.Dalvevik.Wte.Service.Experimentation
{
    /// <summary>
    /// This class contains experiment setting based on which experiments will be active
    /// </summary>
    internal class ConfigurationManager
    {
        /// <summary>
        /// Boolean key in the main configuration. A missing value reads as false, so experiments
        /// stay off unless it is set.
        /// </summary>
        const string ABEnabled = "Intuit.Dalvevik.Wte.Service.ExpSetup.Enabled";

        /// <summary>
        /// Key for the directory that holds the settings file. An empty value makes
        /// GetBaseExperimentPath throw.
        /// </summary>
        const string BaseExperimentSettingPath = "Intuit.Dalvevik.Wte.Service.ExpSetup.BaseSettingPath";

        /// <summary>
        /// Preferences key that names the settings file. When it is absent, "Experiment.settings"
        /// is used.
        /// </summary>
        const string ExperimentSettingsFileName = "Intuit.Dalvevik.Wte.Service.Experimentation.ExperimentSettings";

        const string AppNameConfig = "Intuit.Dalvevik.Wte.Service.ExpSetup.ApplicationName";

        /// <summary>
        /// Portal client used by UpdateExperimentSettings. Instance sets it, and ABTestPortal can
        /// replace it.
        /// </summary>
        IABTestPortalService abTestPortal = null;

        /// <summary>
        /// Singleton implementation of the ConfigurationManager
        /// </summary>
        static ConfigurationManager instance = null;

        /// <summary>
        /// Filled on the first successful lookup and reused for the rest of the process.
        /// </summary>
        static string BaseExperimentPath = null;

        static string UserId = null;

        /// <summary>
        /// Name of the application
        /// </summary>
        static string ApplicationName = null;

        /// <summary>
        /// This method retrieves the experiment settings based on which experiments will be launched
        /// </summary>
        /// <returns></returns>
        internal ExperimentSettings LoadExperimentSettings()
        {
            // The result stays null when experiments are disabled, when the file is missing or
            // empty, or when no valid experiment remains. Any exception, such as bad JSON or a
            // missing base path, is logged and also gives null.
            ExperimentSettings settings = null;
            try
            {
                if (CheckCanRunExperiment())
                {
                    ExperimentSettings expSettings = GetLocalExperimentSettings();
                    settings = EvaluateExperimentSettings(expSettings);
                    if(settings == null)
                    {
                        // Deleting the file here stops a file with no usable experiments from
                        // being read again on the next load.
                        CleanupCurrentExperiment();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("LoadExperimentSettings failed, error: " + e.Message);
            }

            return settings;
        }

        internal ExperimentSettings UpdateExperimentSettings()
        {
            if (CheckCanRunExperiment())
            {
                try
                {
                    ExperimentSettings expSettings = null;
                    ExperimentSettings localSettings = LoadExperimentSettings();
                    // The portal receives the local settings only if at least one valid experiment
                    // survived loading. Otherwise it receives null.
                    if (localSettings == null || localSettings.ExperimentList == null || localSettings.ExperimentList.Count == 0)
                    {
                        expSettings = abTestPortal.FetchExperimentSettings(null);
                    }
                    else
                    {
                        expSettings = abTestPortal.FetchExperimentSettings(localSettings);
                    }
                    
                    // The save or delete run on a background task, so the caller gets the fetched
                    // settings before the file is written; invalid entries are pruned from the
                    // returned object first, in place.
                    ExperimentSettings evaluatedSettings = EvaluateExperimentSettings(expSettings);
                    // evaluatedSettings is either null or the same object as expSettings, so
                    // saving expSettings writes the pruned list. For example, if three experiments
                    // are fetched and one has no Bucket, both the file and the returned object
                    // hold two.
                    Task.Run(() => 
                    {
                        if (evaluatedSettings != null)
                        {
                            SaveConfiguration(expSettings);
                        }
                        else
                        {
                            CleanupCurrentExperiment();
                        }
                    });
                    
                    // This is returned whether or not evaluation passed. When evaluation failed,
                    // the task deletes the file instead of writing it.
                    return expSettings;
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("Error while fetching experiment settings, error: " + e.Message);
                }
            }
            return null;
        }

        private ExperimentSettings EvaluateExperimentSettings(ExperimentSettings expSettings)
        {
            // All five conditions must hold before pruning, and pruning happens in place, so the
            // caller's object changes too. Example: [A/1, B/empty] becomes [A/1] and is returned;
            // [B/empty] becomes empty and null is returned.
            if(expSettings != null && expSettings.ExperimentList != null && expSettings.ExperimentList.Count > 0 && !string.IsNullOrEmpty(expSettings.ApplicationName)
                && !string.IsNullOrEmpty(expSettings.UserId))
            {
                expSettings.ExperimentList.RemoveAll(expParam => !ValidateExperimentParam(expParam));
                if (expSettings.ExperimentList.Count != 0)
                {
                    return expSettings;
                }
            }
            
            return null;
        }
        /// <summary>
        /// Cleanups the file that was not supposed to be there.
        /// This can avoid unexpected behaviour between future versions.
        /// </summary>
        internal void CleanupCurrentExperiment()
        {
            var settingsFile = GetExperimentSettingsFilePath();
            // A missing file needs no action.
            if (File.Exists(settingsFile))
            {
                File.Delete(settingsFile);
            }
        }

        /// <summary>
        /// Returns the ConfigurationManager instance
        /// </summary>
        /// <returns>it returns the Configuration manager.</returns>
        internal static ConfigurationManager Instance
        {
            get
            {
                // The instance is created on first access. The application name and user id are
                // computed then and handed to the portal client's constructor.
                if (instance == null)
                {
                    instance = new ConfigurationManager();
                    var appName = instance.GetApplicationName();
                    var userId = instance.GetUserId();
                    instance.abTestPortal = new ABTestPortalService(appName, userId);
                }
                return instance;
            }
        }

        internal IABTestPortalService ABTestPortal 
        { 
            get { return abTestPortal; } 
            set { abTestPortal = value; }
        }

        /// <summary>
        /// This method validates whether a user can run an experiment.
        /// </summary>
        /// <returns>true, if user can run experiment or else false</returns>
        private bool CheckCanRunExperiment()
        {
            // A missing configuration counts as experiments being disabled.
            var wntaConfig = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            if (wntaConfig == null)
            {
                return false;
            }

            return wntaConfig.GetBoolean(ABEnabled, false);
        }
        
        internal void SaveConfiguration(ExperimentSettings expSettings)
        {
            // Serialization happens outside the try, so only failures from the file write are
            // handled below.
            var settings = JsonConvert.SerializeObject(expSettings);
            
            var fileName = GetExperimentSettingsFilePath();
            try
            {
                File.WriteAllText(fileName, settings);
            }
            catch(Exception ex)
            {
                Logger.Instance().Error("Failed to save exp settings, " + ex.Message);

                // Use a new GUID for new file, so that we can dump it for debugging.
                var newFilename = "Experiment" + Guid.NewGuid().ToString() + ".settings";
                var wntaPreferences = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                wntaPreferences.SetString(ExperimentSettingsFileName, newFilename);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, wntaPreferences);
            }
        }

        private ExperimentSettings GetLocalExperimentSettings()
        {
            ExperimentSettings expSettings = null;
            string experimentSettingsFile = GetExperimentSettingsFilePath();
            if (File.Exists(experimentSettingsFile))
            {
                string settings = File.ReadAllText(experimentSettingsFile);
                // An empty file gives null, just like a missing one; only non-empty text is
                // deserialized.
                if (!string.IsNullOrEmpty(settings))
                {
                    expSettings = JsonConvert.DeserializeObject<ExperimentSettings>(settings);
                }
                else
                {
                    Logger.Instance().Info("Settings file is empty, No experiment being run currently");
                }
            }
            else
            {
                Logger.Instance().Info("Settings file not found, No experiment being run currently");
            }
            return expSettings;
        }

        private bool ValidateExperimentParam(ExperimentParams experimentParams)
        {
            // An entry is valid only if it is non-null and has both a non-empty Name and a
            // non-empty Bucket.
            if (experimentParams != null && !string.IsNullOrEmpty(experimentParams.Name) && !string.IsNullOrEmpty(experimentParams.Bucket))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method returns the base experiment path, where the experiment settings file resides
        /// </summary>
        /// <returns>returns the base experiment path as string</returns>
        private string GetBaseExperimentPath()
        {
            // The path is cached after the first success, and the directory is created so later
            // writes find it. A missing key throws; LoadExperimentSettings catches that and logs
            // it.
            if (string.IsNullOrEmpty(BaseExperimentPath))
            {
                IBaseImmutableConfiguration wntaConfig = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                string basePath = wntaConfig.GetString(BaseExperimentSettingPath, string.Empty);
                if (string.IsNullOrEmpty(basePath))
                {
                    throw new Exception("base experiment path missing from wnta.config");
                }
                if (!Directory.Exists(basePath))
                {
                    Directory.CreateDirectory(basePath);
                }
                BaseExperimentPath = basePath;
            }
            return BaseExperimentPath;
        }

        /// <summary>
        /// This method returns the file which contains the experiment Settings
        /// </summary>
        /// <returns>it returns the file path with experiment settings entries.</returns>
        private string GetExperimentSettingsFilePath()
        {
            string fileName = null;
            IBaseImmutableConfiguration wntaPreferences = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            // The name is read again on each call because SaveConfiguration may have changed it
            // after a failed write.
            fileName = wntaPreferences.GetString(ExperimentSettingsFileName, "Experiment.settings");
            return GetBaseExperimentPath() + "\\" + fileName;
        }
        private string GetUserId()
        {
            if(string.IsNullOrEmpty(UserId))
            {
                string userId = string.Empty;
                // If no entitlement service resolves, the id is an empty string. The IsNullOrEmpty
                // check then runs this lookup again on a later call.
                IEntitlementService entitlementService = Ioc.TryResolve<IEntitlementService>();
                if (entitlementService != null)
                {
                    userId = entitlementService.MachineId;
                }
                UserId = userId;
            }
            return UserId;
        }
        private string GetApplicationName()
        {
            if (string.IsNullOrEmpty(ApplicationName))
            {
                // The name is a fixed constant, assigned on the first call and cached in the
                // static field.
                ApplicationName = "TurboTax_Desktop";
            }
            return ApplicationName;
        }
    }
}
