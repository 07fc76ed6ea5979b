/*
 * Exposes cloud-backup actions as static methods that return text such as "TRUE"/"FALSE",
 * "kEPRC_Done" or a display message. Each call resolves the cloud store service from the IoC
 * container on demand and treats a missing service as backup being unavailable, so nothing is
 * cached between calls. RecommendSaveRecordsToCloud and LastBackedUpRecord both look up backup
 * history by the active return project's persistence name, with DateTime.MinValue meaning no
 * recorded backup. SaveRecordsToCloud publishes a metrics event before it starts a user-mode
 * backup.
 */
using Intuit.Dalvevik.Map;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Ioc = Intuit.Dalvevik.Map.Factory.Ioc;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel.EasyStep
{
    public static class TaxReturnSyncActions
    {
        /// <summary>
        /// True only when a cloud store service is registered and reports backup as enabled; a
        /// missing service counts as disabled.
        /// </summary>
        private static bool IsBackupToCloudFeatureEnabled
        {
            get
            {
                CloudStore.ICloudStoreService cs = Ioc.TryResolve<CloudStore.ICloudStoreService>();
                return cs != null && cs.IsBackupToCloudEnabled();
            }
        }

        /// <summary>
        /// Does nothing when no cloud store service is registered; otherwise the metrics event goes
        /// out first, then BackupTaxReturnAsync is called and its result is not awaited.
        /// </summary>
        public static void SaveRecordsToCloud()
        {
            CloudStore.ICloudStoreService cs = Ioc.TryResolve<CloudStore.ICloudStoreService>();
            if (cs != null)
            {
                SendBackupToCloudMetrics();
                cs.BackupTaxReturnAsync(CloudStore.BackupMode.User);
            }
        }

        /// <summary>
        /// The three parameters are not read. The result is "kEPRC_Done" on every path; the only
        /// effect is a backup when the feature is on and the active return has no recorded backup.
        /// </summary>
        public static string RecommendSaveRecordsToCloud(string param1, string param2, string param3)
        {
            CloudStore.ICloudStoreService cs = Ioc.TryResolve<CloudStore.ICloudStoreService>();
            if (cs != null && cs.IsBackupToCloudEnabled())
            {
                var returnProject = Ioc.TryResolve<ITaxDataModelService>().ActiveTaxReturnProject;
                if (returnProject == null)
                {
                    return "kEPRC_Done";
                }
                string persistenceName = returnProject.PersistenceName;

                // An empty persistence name leaves MinValue in place, so an unsaved return counts
                // as never backed up and triggers a backup.
                DateTime lastBackedUpDateTime = DateTime.MinValue;
                if (!string.IsNullOrEmpty(persistenceName))
                {
                    lastBackedUpDateTime = cs.GetLastBackupDateTime(persistenceName);
                }

                //If file has not been backed up the backup now.
                if (lastBackedUpDateTime == DateTime.MinValue)
                {
                    SaveRecordsToCloud();
                }
            }

            return "kEPRC_Done";
        }

        private static void SendBackupToCloudMetrics()
        {
            var metricsData = new Dictionary<string, string>();
            metricsData["EntryPoint"] = " Print/Save Easy Step";

            // Sending the request to EventMediator
            EventMediator.AsyncPublish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("BackupFileToCloud", metricsData));
        }

        /// <summary>
        /// Reports the feature flag as the literal text "TRUE" or "FALSE".
        /// </summary>
        public static string IsBackupToCloudEnabled()
        {
            if (IsBackupToCloudFeatureEnabled)
            {
                return "TRUE";
            }
            else
            {
                return "FALSE";
            }
        }

        /// <summary>
        /// Returns empty text when there is no active return, no persistence name, no cloud store
        /// service or no recorded backup.
        /// </summary>
        public static string LastBackedUpRecord()
        {
            var rp = Ioc.TryResolve<ITaxDataModelService>().ActiveTaxReturnProject;
            if (rp != null)
            {
                string persistenceName = rp.PersistenceName;
                if (!string.IsNullOrEmpty(persistenceName))
                {
                    CloudStore.ICloudStoreService cs = Ioc.TryResolve<CloudStore.ICloudStoreService>();
                    DateTime backUpTime = cs != null ? cs.GetLastBackupDateTime(persistenceName) : DateTime.MinValue;
                    if (backUpTime != DateTime.MinValue)
                    {
                        // The date part uses abbreviated day and month names and an unpadded day
                        // number, and the time part uses the short time pattern, both in the
                        // current culture.
                        return "Last Backed Up On " + backUpTime.ToString("ddd MMM d yyyy") + " at " + backUpTime.ToShortTimeString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            return string.Empty;
        }
    }
}
