using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// The update history of one application, kept in UpdateHistory.xml in the application's data
    /// folder: the activities recorded, which of them the user has seen, and the automatic update
    /// setting.
    /// </summary>
    public class Model
    {
        private const string StoreFileName = "UpdateHistory.xml";
        private static readonly XmlSerializer sSerializer = new XmlSerializer(typeof(Store));
        private readonly string mStorePath;
        private readonly object mLock = new object();

        public Model(string applicationId)
            : this(applicationId, ClientDirectoryUtilities.GetApplicationDataDirectory(applicationId))
        {
        }

        public Model(string applicationId, string storeDirectory)
        {
            ApplicationId = applicationId;
            mStorePath = Path.Combine(storeDirectory, StoreFileName);
        }

        public string ApplicationId { get; private set; }

        /// <summary>
        /// The downloads and installs that the user has not yet been shown.
        /// </summary>
        public ReadOnlyCollection<UpdateActivity> RecentUpdateActivities
        {
            get
            {
                return Load().Activities.Where(a => !a.Acknowledged && !(a is CheckForUpdatesActivity)).ToList().AsReadOnly();
            }
        }

        public void AcknowledgeRecentUpdateActivities()
        {
            Change(store => store.Activities.ForEach(a => a.Acknowledged = true));
        }

        public void AddActivity(UpdateActivity activity)
        {
            Change(store => store.Activities.Add(activity));
        }

        /// <summary>
        /// The activities that ended in the period (an open end when null), of the type when given,
        /// newest first.
        /// </summary>
        public ReadOnlyCollection<UpdateActivity> GetUpdateHistory(DateTime? from, DateTime? to, Type activityType)
        {
            return Load().Activities
                .Where(a => (from == null || a.EndDateTime >= from) && (to == null || a.EndDateTime <= to)
                    && (activityType == null || activityType.IsInstanceOfType(a)))
                .OrderByDescending(a => a.EndDateTime)
                .ToList().AsReadOnly();
        }

        /// <summary>
        /// The successful installs; with latestOnly, only the newest of each package (by its
        /// version-independent id).
        /// </summary>
        public ReadOnlyCollection<InstallUpdateActivity> GetCurrentlyInstalledUpdates(bool latestOnly)
        {
            IEnumerable<InstallUpdateActivity> installs = Load().Activities.OfType<InstallUpdateActivity>()
                .Where(a => a.IsSuccessful && a.UpdatePackage != null);
            if (latestOnly)
            {
                installs = installs.GroupBy(a => a.UpdatePackage.VersionIndependentId ?? a.UpdatePackage.UniqueId)
                    .Select(g => g.OrderByDescending(a => a.EndDateTime).First());
            }
            return installs.ToList().AsReadOnly();
        }

        public string GetComponentIdForPackage(UpdatePackage package)
        {
            return package == null ? null : package.ComponentId;
        }

        /// <summary>
        /// When the last check for updates succeeded, or null.
        /// </summary>
        public DateTime? LastServerCheck
        {
            get
            {
                CheckForUpdatesActivity check = GetUpdateHistory(null, null, typeof(CheckForUpdatesActivity))
                    .FirstOrDefault(a => a.IsSuccessful) as CheckForUpdatesActivity;
                return check == null ? (DateTime?)null : check.EndDateTime;
            }
        }

        public AutomaticUpdateSetting AutomaticUpdateSetting
        {
            get { return Load().AutomaticUpdateSetting; }
            set { Change(store => store.AutomaticUpdateSetting = value); }
        }

        private Store Load()
        {
            lock (mLock)
            {
                if (!File.Exists(mStorePath))
                {
                    return new Store();
                }
                using (FileStream stream = File.OpenRead(mStorePath))
                {
                    return (Store)sSerializer.Deserialize(stream);
                }
            }
        }

        private void Change(Action<Store> change)
        {
            lock (mLock)
            {
                Store store = Load();
                change(store);
                Directory.CreateDirectory(Path.GetDirectoryName(mStorePath));
                using (FileStream stream = File.Create(mStorePath))
                {
                    sSerializer.Serialize(stream, store);
                }
            }
        }

        [XmlRoot("UpdateHistory")]
        public class Store
        {
            public Store()
            {
                Activities = new List<UpdateActivity>();
                AutomaticUpdateSetting = AutomaticUpdateSetting.AutoDownload;
            }

            public AutomaticUpdateSetting AutomaticUpdateSetting { get; set; }

            public List<UpdateActivity> Activities { get; set; }
        }
    }

    /// <summary>
    /// How far the update client goes on its own.
    /// </summary>
    public enum AutomaticUpdateSetting
    {
        Disabled,
        AskUserToCheck,
        AutoCheck,
        AutoDownload,
        AutoInstall
    }
}
