/*
 * Static helpers for shared downloads: one decides whether an application may communicate over the
 * LAN, and the other builds a text key for a delivery package. The LAN check stops at the first
 * failing step: a data directory must be found, a persistent store must exist in it, and the
 * stored settings must mark the application as a shared-downloads client.
 */
using System.Reflection;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Logging;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    internal static class Utilities
    {
        private static ClientLogger sLog = Common.Logging.ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        // SharedDownloadClients need to be provisioned properly before being allowed to communicate over the LAN
        public static bool IsClientLanCommunicationAllowed(string applicationId)
        {
            string persistentStoreDir = ClientDirectoryUtilities.FindApplicationDataDirectory(applicationId);
            if (persistentStoreDir == null)
            {
                sLog.Debug("LanCommunication not allowed - app store directory doesn't exist");
                return false;
            }
            // Checked before any accessor is opened on the directory, so a missing store gives
            // false and not a failure inside the accessor.
            bool storeExists = ApplicationPersistenceManager.Instance.PersistentStoreExists(persistentStoreDir);
            if (!storeExists)
            {
                sLog.Debug("LanCommunication not allowed - app store doesn't exist");
                return false;
            }
            // Must be provisioned to act as a client
            ApplicationDataAccessor applicationAccessor = new ApplicationDataAccessor(persistentStoreDir);
            bool isClient = applicationAccessor.GetSharedDownloadsClient(applicationId);
            if (!isClient)
            {
                sLog.Debug("LanCommunication not allowed - not a Shared Downloads client");
            }
            return isClient;
        }

        public static string GetUniqueId(DeliveryPackageData data)
        {
            ParamValidator.CheckIsNotNull(data, "data");
            // The four fields are joined with dots, for example domain x, name y and version 2.1
            // give x.y.2.1; a null field becomes an empty segment.
            return data.Domain + "." + data.InternalName + "." + data.MajorVersion + "." + data.MinorVersion;
        }
    }
}
