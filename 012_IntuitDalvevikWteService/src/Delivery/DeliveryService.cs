using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Install;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Application.UX;
using Advanced = Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    /// <summary>
    /// The program's updates and its state form sets, through the update client (UpdateRetriever)
    /// and its update dialog. The program is the delivery target Dalvevik/Wte/{tax year}; each
    /// state form set is a component of it, named by eStoreMapping. A package applies when one of
    /// its files differs from the installed one: in the program's folder for the program's
    /// updates, in FormSetFolder for form sets. What is installed is read from the update history
    /// that the client keeps (Model).
    /// </summary>
    public class DeliveryService : IDeliveryService
    {
        /// <summary>
        /// The update server's address in WntaConfiguration; when it is not set, the update
        /// client's own Esd.MessageServer application setting.
        /// </summary>
        public const string MessageServerKey = "Intuit.Dalvevik.Wte.Service.Delivery.MessageServer";
        public const string ApplicationId = "Dalvevik.Wte." + TaxYearConst.Cy4Digit;
        private const string Domain = "Dalvevik";
        private const string Name = "Wte";

        private readonly string myProgramFolder;
        private readonly Model myModel = new Model(ApplicationId);
        private ReadOnlyCollection<UpdatePackage> myUpdates;

        public DeliveryService(string programFolder)
        {
            myProgramFolder = programFolder;
        }

        /// <summary>
        /// The product as the update dialogs show it.
        /// </summary>
        public UXUpdateDialogData DialogData
        {
            get { return new UXUpdateDialogData { ApplicationId = ApplicationId, DisplayName = EasyStepActions.ProductName(), ProductVersion = TaxYearConst.Cy4Digit }; }
        }

        public static string FormSetFolder
        {
            get { return Path.Combine(ClientDirectoryUtilities.GetApplicationDataDirectory(ApplicationId), "FormSets"); }
        }

        /// <summary>
        /// The update client for the program's own updates.
        /// </summary>
        public UpdateRetriever CreateUpdateRetriever()
        {
            return CreateRetriever(new Applicability(Name, myProgramFolder));
        }

        /// <summary>
        /// The update dialog that the shell shows checks for the program's updates and downloads
        /// them; false when no dialog was shown or the check failed.
        /// </summary>
        public bool ManualUpdate(IWin32Window owner)
        {
            object result = DeliveryMediator.CommandMediator.Publish(DeliveryCommands.UpdateDialogPrompt, this, new DeliveryEventArgs(owner));
            return result is DialogResult && (DialogResult)result != DialogResult.Abort;
        }

        /// <summary>
        /// Checks in the background; IsUpdateAvailable answers from the last check that ended.
        /// </summary>
        public void CheckForUpdatesAsync()
        {
            if (PreferenceLookup() != Preference.Yes)
            {
                return;
            }
            UpdateRetriever retriever = CreateUpdateRetriever();
            retriever.CheckForUpdatesCompleted += (sender, args) => myUpdates = args.Error == null && !args.Cancelled ? args.UpdatePackages : null;
            retriever.CheckForUpdatesAsync();
        }

        public bool IsUpdateAvailable()
        {
            return myUpdates != null && myUpdates.Count > 0;
        }

        public bool IsCriticalUpdatesAvailable()
        {
            return myUpdates != null && myUpdates.Any(update => update.Importance == UpdateImportance.Critical);
        }

        public int PreferenceLookup()
        {
            return myModel.AutomaticUpdateSetting == AutomaticUpdateSetting.Disabled ? Preference.No : Preference.Yes;
        }

        /// <summary>
        /// True when the update server publishes the form set's component.
        /// </summary>
        public bool IsStateAvailable(string formsetId)
        {
            UpdateRetriever retriever;
            return CheckFormSet(formsetId, out retriever) != null;
        }

        /// <summary>
        /// Downloads and installs each form set of the list that the form set folder lacks; true
        /// when all are installed. A state the caller does not say is entitled must be.
        /// </summary>
        public bool StateFulfill(StateFulfillEventArgs args, bool isStateAlreadyEntitled, bool useSpecialRebuildTabBar = false)
        {
            bool fulfilled = true;
            foreach (string formsetId in args.StateList)
            {
                UpdateRetriever retriever = null;
                Applicability formSet = isStateAlreadyEntitled || Ioc.Resolve<IEntitlementService>().IsStateEntitled(formsetId) ? CheckFormSet(formsetId, out retriever) : null;
                fulfilled &= formSet != null && (formSet.Applicable.Count == 0 || Install(retriever, formSet));
            }
            return fulfilled;
        }

        /// <summary>
        /// The installed packages by their titles.
        /// </summary>
        public DeliveryServiceVersionList GetInstalledList()
        {
            return Versions(package => package.DisplayTitle);
        }

        /// <summary>
        /// The installed packages by their form set ids (else their component names).
        /// </summary>
        public DeliveryServiceVersionList GetInternalVersionDetails()
        {
            string formsetId;
            return Versions(package => eStoreMapping.TryGetFSIDFromComponentName(package.ComponentId, out formsetId) ? formsetId : package.ComponentId);
        }

        private DeliveryServiceVersionList Versions(Func<Advanced.UpdatePackage, string> moduleName)
        {
            DeliveryServiceVersionList list = new DeliveryServiceVersionList();
            foreach (Advanced.InstallUpdateActivity install in myModel.GetCurrentlyInstalledUpdates(true))
            {
                // The unique id is the version-independent id followed by ~major.minor.
                string version = install.UpdatePackage.UniqueId.Substring(install.UpdatePackage.VersionIndependentId.Length + 1);
                list.VersionList.Add(new DeliveryServiceVersion { ModuleName = moduleName(install.UpdatePackage), ModuleVersion = version });
            }
            return list;
        }

        /// <summary>
        /// The update server's packages of the form set's component, or null when the form set
        /// has no component, the check failed or none is published.
        /// </summary>
        private Applicability CheckFormSet(string formsetId, out UpdateRetriever retriever)
        {
            retriever = null;
            string component;
            if (formsetId == null || !eStoreMapping.TryGetComponentName(formsetId, out component))
            {
                return null;
            }
            Applicability formSet = new Applicability(component, FormSetFolder);
            retriever = CreateRetriever(formSet, component);
            UpdateRetriever checking = retriever;
            CheckForUpdatesCompletedEventArgs check = Wait<CheckForUpdatesCompletedEventArgs>(done => checking.CheckForUpdatesCompleted += done, checking.CheckForUpdatesAsync);
            if (check.Error != null)
            {
                Logger.Instance().Error(check.Error);
            }
            return check.Error == null && !check.Cancelled && formSet.Published.Count > 0 ? formSet : null;
        }

        private bool Install(UpdateRetriever retriever, Applicability formSet)
        {
            DateTime start = DateTime.Now;
            DownloadUpdatesCompletedEventArgs download = Wait<DownloadUpdatesCompletedEventArgs>(done => retriever.DownloadUpdatesCompleted += done,
                () => retriever.DownloadUpdatesAsync(new List<UpdatePackage>(formSet.Applicable)));
            if (download.Error != null || download.Cancelled)
            {
                Logger.Instance().Error("DeliveryService: " + formSet.Target + " not downloaded: " + download.Error);
                return false;
            }
            foreach (CustomUpdatePackage package in formSet.Applicable)
            {
                foreach (BasicFileInfo file in package.DeliveryPackageFileInfos.OfType<BasicFileInfo>())
                {
                    string installed = Path.Combine(formSet.Folder, file.FileName);
                    Directory.CreateDirectory(Path.GetDirectoryName(installed));
                    File.Copy(Path.Combine(package.DownloadDirectory, file.FileName), installed, true);
                }
                myModel.AddActivity(new Advanced.InstallUpdateActivity
                {
                    StartDateTime = start,
                    EndDateTime = DateTime.Now,
                    IsSuccessful = true,
                    UpdatePackage = new Advanced.UpdatePackage { UniqueId = package.UniqueId, VersionIndependentId = package.VersionIndependentId, ComponentId = formSet.Target, DisplayTitle = package.DisplayTitle }
                });
            }
            return true;
        }

        private UpdateRetriever CreateRetriever(Applicability applicability, params string[] components)
        {
            ApplicationDescriptor program = new ApplicationDescriptor { Domain = Domain, Name = Name, Version = TaxYearConst.Cy4Digit };
            foreach (string component in components)
            {
                program.ComponentDescriptors.Add(new ComponentDescriptor { Domain = Domain, ParentName = Name, Name = component, Version = TaxYearConst.Cy4Digit });
            }
            UpdateRetriever retriever = new UpdateRetriever(program);
            retriever.RegisterApplicabilityHandler(applicability);
            // Set after the retriever has read the application setting, which it overrides.
            string server = ConfigManager.GetString(ConfigConst.WntaConfiguration, MessageServerKey, string.Empty);
            if (!string.IsNullOrEmpty(server))
            {
                EsdConfiguration.MessageServer = server;
            }
            return retriever;
        }

        /// <summary>
        /// Runs one of the update client's operations to its end. It raises its events on the
        /// caller's context, whose thread is the one waiting here: they go to the thread pool.
        /// </summary>
        private static T Wait<T>(Action<EventHandler<T>> subscribe, Action start) where T : EventArgs
        {
            T completed = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                subscribe((sender, args) => { completed = args; done.Set(); });
                SynchronizationContext caller = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(null);
                try
                {
                    start();
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(caller);
                }
                done.WaitOne();
            }
            return completed;
        }

        /// <summary>
        /// Of the packages the update server publishes, keeps those of one delivery target and
        /// finds applicable those with a file that differs from the one installed in the folder.
        /// </summary>
        private sealed class Applicability : CustomUpdatePackageApplicabilityHandler
        {
            public readonly string Target;
            public readonly string Folder;
            public readonly List<CustomUpdatePackage> Published = new List<CustomUpdatePackage>();
            public readonly Collection<CustomUpdatePackage> Applicable = new Collection<CustomUpdatePackage>();

            public Applicability(string target, string folder)
            {
                Target = target;
                Folder = folder;
            }

            public override Collection<CustomUpdatePackage> DetermineApplicableUpdates(ReadOnlyCollection<CustomUpdatePackage> customUpdatePackages)
            {
                foreach (CustomUpdatePackage package in customUpdatePackages.Where(p => string.Equals(p.DeliveryTarget.Name, Target, StringComparison.OrdinalIgnoreCase)))
                {
                    Published.Add(package);
                    if (package.DeliveryPackageFileInfos.OfType<BasicFileInfo>().Any(file => IsDifferent(file)))
                    {
                        Applicable.Add(package);
                    }
                }
                return Applicable;
            }

            private bool IsDifferent(BasicFileInfo file)
            {
                string installed = Path.Combine(Folder, file.FileName);
                return !File.Exists(installed) || file.IsDifferentThanFile(installed);
            }
        }
    }
}
