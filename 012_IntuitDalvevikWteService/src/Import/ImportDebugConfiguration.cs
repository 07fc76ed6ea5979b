/*
 * Exposes import debug switches as boolean properties stored in the WntaPreferences configuration,
 * plus a read-only folder path taken from WntaConfiguration. The object holds no state of its own.
 * Each getter fetches the configuration from ConfigManager and reads one key, falling back to a
 * fixed default when the key is absent. Each setter fetches the same configuration, sets that key
 * and hands the configuration to ConfigManager.Instance.StoreConfiguration. Each private constant
 * below is the configuration key for one property.
 */
using System.Text;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// Implementation for a container object to keep debug states.
    /// </summary>
    public class ImportDebugConfiguration : IImportDebugConfiguration
    {
        #region Public methods

        /// <summary>
        /// Nothing needs initialising here, because every property goes to ConfigManager on each
        /// access.
        /// </summary>
        public ImportDebugConfiguration()
        {
        }

        #endregion


        #region Private const
        /// <summary>
        /// These strings are the lookup keys in the configuration store, so renaming one leaves any
        /// value already saved under the old key unread, and the getter then returns its default.
        /// </summary>
        private const string kSpecifyOfxFileAsResponse = @"Intuit.Dalvevik.Wte.Service.Import.DebugConfiguration.Partner.SpecifyOfxFileAsResponse";
        private const string kWriteResponseToFile = @"Intuit.Dalvevik.Wte.Service.Import.DebugConfiguration.Partner.WriteResponseToFile";
        private const string kFIIInfoUpdateEnabled = @"Intuit.Dalvevik.Wte.Service.Import.DebugConfiguration.Partner.FIIInfoUpdateEnabled";
        private const string kIsForceAddUnavialableDocument = @"Intuit.Dalvevik.Wte.Service.Import.DebugConfiguration.Partner.IsForceAddUnavialableDocument";
        private const string kIsForceAllDocumentsToBeUnavailable = @"Intuit.Dalvevik.Wte.Service.Import.DebugConfiguration.Partner.IsForceAllDocumentsToBeUnavailable";
        /// <summary>
        /// Unlike the other keys, this one sits outside the DebugConfiguration.Partner prefix and
        /// is read from WntaConfiguration rather than WntaPreferences.
        /// </summary>
        private const string kPartnerTempFilesFolder = @"Intuit.Dalvevik.Wte.Service.Import.PartnerPath";
        private const string kPayrollProvideAddedToFIList = @"Intuit.Dalvevik.Wte.Service.Import.DebugConfiguration.Partner.PayrollProvideAddedToFIList";
        private const string kSkipDocAvailCheck = @"Intuit.Dalvevik.Wte.Service.Import.DebugConfiguration.Partner.SkipDocAvailCheck";
        private const string kDisableRSSFIRequest = @"Intuit.Dalvevik.Wte.Service.Import.DebugConfiguration.Partner.DisableRSSFIRequest";
        private const string kEnableRSSReviewRecommendationFIRequest = @"Intuit.Dalvevik.Wte.Service.Import.DebugConfiguration.Partner.EnableRSSReviewRecommendationFIRequest";
        private const string kGenerateInvalidRSSSession = @"Intuit.Dalvevik.Wte.Service.Import.DebugConfiguration.Partner.GenerateInvalidRSSSession";
        #endregion

        #region Public properties
        public bool IsSpecifyOfxFileAsResponse
        {
            get
            {
                // A missing key yields false, so this mode is off unless it has been explicitly
                // stored as true.
                return ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetBoolean(kSpecifyOfxFileAsResponse, false);
            }
            set
            {
                // A setter has three steps in a fixed order: fetch the configuration, change one
                // key, then store the configuration back under the same WntaPreferences name.
                // Skipping the store call would leave the new value only on the fetched object.
                // Every other setter in this class repeats the same steps with its own key.
                Map.Base.Config.IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                config.SetBoolean(kSpecifyOfxFileAsResponse, value);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
            }
        }

        public bool IsWriteResponseToFile
        {
            get
            {
                return ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetBoolean(kWriteResponseToFile, false);
            }
            set
            {
                Map.Base.Config.IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                config.SetBoolean(kWriteResponseToFile, value);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
            }
        }

        public bool IsFIIInfoUpdateEnabled
        {
            get
            {
                // This is the only switch whose default is true, so update of this info stays on
                // until someone stores false.
                return ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetBoolean(kFIIInfoUpdateEnabled, true);
            }
            set
            {
                Map.Base.Config.IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                config.SetBoolean(kFIIInfoUpdateEnabled, value);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
            }
        }

        public bool IsForceAddUnavialableDocument
        {
            get
            {
                return ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetBoolean(kIsForceAddUnavialableDocument, false);
            }
            set
            {
                Map.Base.Config.IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                config.SetBoolean(kIsForceAddUnavialableDocument, value);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
            }
        }

        public bool IsForceAllDocumentsToBeUnavailable
        {
            get
            {
                return ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetBoolean(kIsForceAllDocumentsToBeUnavailable, false);
            }
            set
            {
                Map.Base.Config.IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                config.SetBoolean(kIsForceAllDocumentsToBeUnavailable, value);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
            }
        }

        public string TemporaryFilesFolder
        {
            get
            {
                // The configured string is joined to "dat" with no separator, so a stored value of
                // "X" gives "Xdat", and a missing key gives just "dat". The property has no
                // setter, so the value can only be changed in WntaConfiguration itself.
                return ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(kPartnerTempFilesFolder, string.Empty) + "dat";
            }
        }

        public bool IsPayrollProvideAddedToFIList
        {
            get
            {
                return ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetBoolean(kPayrollProvideAddedToFIList, false);
            }
            set
            {
                Map.Base.Config.IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                config.SetBoolean(kPayrollProvideAddedToFIList, value);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
            }
        }

        public bool IsSkipDocAvailCheck
        {
            get
            {
                return ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetBoolean(kSkipDocAvailCheck, false);
            }
            set
            {
                Map.Base.Config.IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                config.SetBoolean(kSkipDocAvailCheck, value);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
            }
        }
        public bool DisableRSSFIRequest
        {
            get
            {
                // The value is read fresh from the configuration on every access, so a change
                // stored through the setter shows up on the next read.
                return ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetBoolean(kDisableRSSFIRequest, false);
            }
            set
            {
                Map.Base.Config.IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                config.SetBoolean(kDisableRSSFIRequest, value);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
            }
        }

        public bool EnableRSSReviewRecommendationFIRequest
        {
            get
            {
                return ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetBoolean(kEnableRSSReviewRecommendationFIRequest, false);
            }
            set
            {
                Map.Base.Config.IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                config.SetBoolean(kEnableRSSReviewRecommendationFIRequest, value);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
            }
        }

        public bool GenerateInvalidRSSSession {
            get {
                // This follows the same pattern as the other switches, with false as the default
                // when the key is absent.
                return ConfigManager.GetConfiguration (ConfigConst.WntaPreferences).GetBoolean (kGenerateInvalidRSSSession, false);
            }
            set {
                Map.Base.Config.IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                config.SetBoolean (kGenerateInvalidRSSSession, value);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
            }
        }

        public bool UseNewFIImport
        {
            get
            {
                // The value is fixed at false and is not read from any configuration key, and
                // there is no setter, so nothing stored can turn it on.
                return false;
            }
        }
        #endregion
    }
}
