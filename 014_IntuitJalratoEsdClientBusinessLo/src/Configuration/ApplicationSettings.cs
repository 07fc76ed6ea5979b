/*
 * Per-application settings: the constructor derives the application's data directory from its id
 * and opens a delivery-target accessor on it. ServerLoggingMode reads a machine-wide override
 * first and falls back to the value stored for the application. Writes go only to the stored
 * value, so while an override is present a written value is not what the getter returns.
 */
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using System;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Configuration
{
    internal class ApplicationSettings
    {
        private static ClientLogger mLog = Common.Logging.ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private DeliveryTargetBaseDataAccessor mDeliveryTargetDataAccessor;
        private GlobalSettings mGlobalSettings;
        private string mPersistentStoreDirectory;

        public string ApplicationId { get; private set; }

        internal ApplicationSettings(string applicationId)
        {
            this.ApplicationId = applicationId;
            // The directory is resolved once here and kept for the life of the instance.
            this.mPersistentStoreDirectory = ClientDirectoryUtilities.GetApplicationDataDirectory(this.ApplicationId);
            this.mDeliveryTargetDataAccessor = new DeliveryTargetBaseDataAccessor(this.mPersistentStoreDirectory);

            this.mGlobalSettings = new GlobalSettings();
        }

        internal ServerLoggingMode ServerLoggingMode
        {
            get
            {
                // reg overrides db settings
                if (this.mGlobalSettings.ServerLoggingMode != null)
                {
                    return this.mGlobalSettings.ServerLoggingMode.Value;
                }
                // Reached only when no valid override is present, for example when the registry
                // value is missing or is not an exact enum name.
                return this.mDeliveryTargetDataAccessor.GetServerLoggingMode(this.ApplicationId);
            }

            set { this.mDeliveryTargetDataAccessor.SetServerLoggingMode(this.ApplicationId, value); }
        }
    }
}
