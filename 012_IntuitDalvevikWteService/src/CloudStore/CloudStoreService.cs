/*
 * Backs up and restores the active tax return through a cloud sync service, and publishes cloud
 * metrics. Backup is allowed only when a config flag is on and the active return's federal formset
 * matches a configured list. A backup either saves at once with progress and alert messages, or
 * hands a backup view to the dialog prompt command. A restore loads the cloud list, keeps only
 * matching returns sorted newest first, and shows them in a dialog. If the list is empty, it
 * offers to sign in as another user and tries again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.CloudStore
{
	public class CloudStoreService : ICloudStoreService
	{
		/// <summary>
		/// Resolved in the constructor; the restore and save paths check it for null before use.
		/// </summary>
		private IAuthentication myAuthentication = null;
		/// <summary>
		/// Obtained with TryResolve and used without a null check by CanRestoreTaxReturn and
		/// GetLastBackupDateTime.
		/// </summary>
		private readonly ITaxReturnSync myTaxReturnSyncService;

		internal const string myErrorSavingToCloudMsg = "Save to Cloud didn't work.\nIt's probably a temporary connection issue. Please try again later.";
		internal const string mySavingToCloudProgressMsg = "Saving your return to the TurboTax Cloud...";
		/// <summary>
		/// The {0} placeholder is filled with the current user id, or an empty string when there is
		/// no authentication.
		/// </summary>
		internal const string mySuccessSavingToCloudMsg = "We've saved a secure copy of your return in the TurboTax Cloud under your TurboTax account:\n{0}";

		public static string IsBackupToCloudEnabledConfig = "Intuit.Dalvevik.Wte.Service.TaxReturnSync.IsBackupToCloudEnabled";

		public CloudStoreService()
		{
			myTaxReturnSyncService = Ioc.TryResolve<ITaxReturnSync>();
			myAuthentication = Ioc.Resolve<IAuthentication>(); // should never be null
		}

		public bool CanBackupTaxReturn()
		{
			// The project check comes first, so the config lookup in IsBackupToCloudEnabled runs
			// only when a return is open.
			return Ioc.TryResolve<ITaxDataModelService>().ActiveTaxReturnProject != null && IsBackupToCloudEnabled();
		}

		public async Task BackupTaxReturnAsync(BackupMode backupMode)
		{
			switch (backupMode)
			{
			case BackupMode.Silent:
				// Silent awaits the whole save, while OpenDialog only publishes the dialog and
				// returns without waiting for any save.
				await ExecuteSaveCurrentReturnToCFPCommandAsync();
				break;

			case BackupMode.OpenDialog:
				BackupToCloudView uc = new BackupToCloudView(new BackupToCloudViewModel());
				ServiceMediator.CommandMediator.Publish(ServiceCommands.DialogPrompt, new WpfDialogPromptProxy(uc), new EventArgs());
				break;
			}
		}

		public async Task BackupTaxReturnAsync()
		{
			await BackupTaxReturnAsync(BackupMode.Silent);
		}

		public bool CanRestoreTaxReturn()
		{
			TaxReturnProject project = Ioc.TryResolve<ITaxDataModelService>().ActiveTaxReturnProject;
			// With no open return this answers true; otherwise the sync service decides whether a
			// cloud copy exists.
			return project == null || myTaxReturnSyncService.HasCloudCopy(project);
		}

		/// <summary>
		/// The mode only decides whether the sign-in dialog is shown before the cloud list is
		/// loaded.
		/// </summary>
		private async Task RestoreTaxReturnsAsync(BackupMode backupMode)
		{
			if (myAuthentication != null)
			{
				if (backupMode == BackupMode.OpenDialog)
				{
					// A declined or cancelled sign-in ends the restore with no message.
					if (!myAuthentication.ShowSignInDialog(ScopeType.Restore))
						return;
				}

				var listTask = LoadTaxReturnsListAsync();
				var taxReturnList = await listTask;

				// A null list ends the restore silently, while an empty list leads to the
				// different-user prompt below.
				if (taxReturnList == null)
				{
					return;
				}
				else if (taxReturnList.Count == 0)
				{
					// Answering Yes calls this method again in OpenDialog mode, which forces the
					// sign-in dialog. Each further empty result asks again, until the user answers
					// No or signs in to an account that has matching returns.
					if ((ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(string.Format("No returns are backed up to TurboTax Cloud under {0}. Do you want to sign in as a different user?", myAuthentication.GetCurrentUserId()),
						MessageBoxButtons.YesNo, MessageBoxIcon.Information)) as AlertEventArgs).Result == System.Windows.Forms.DialogResult.Yes)
					{
						await RestoreTaxReturnsAsync(BackupMode.OpenDialog);
					}
				}
				else
				{
					CloudTaxReturnsListUC uc = new CloudTaxReturnsListUC(new CloudTaxReturnsListVM(taxReturnList));
					ServiceMediator.CommandMediator.Publish(ServiceCommands.DialogPrompt, new WpfDialogPromptProxy(uc), new EventArgs());
				}
			}
		}

		public async Task RestoreTaxReturnAsync()
		{
			// The first attempt skips the sign-in dialog and uses whatever session is current.
			await RestoreTaxReturnsAsync(BackupMode.Silent);
		}

		public void UnlinkCloudBackup(string localTaxReturnFile)
		{
			// Resolves the sync service again instead of using the field.
			Ioc.TryResolve<ITaxReturnSync>().UnlinkCloudBackup(localTaxReturnFile);
		}

		public bool IsBackupToCloudEnabled()
        {
			IBaseConfiguration wntaConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
			// When the flag is off, the result is false and the formset list is never read; with
			// no open return, the flag alone is returned.
			bool isvisible = wntaConfiguration.GetBoolean(CloudStoreService.IsBackupToCloudEnabledConfig);

			if (isvisible && (Ioc.TryResolve<ITaxDataModelService>().ActiveTaxReturnProject != null))
			{
				string activeFormsetID = EasyStep.EasyStepActions.GetFedFormsetId();
				string formsetId = wntaConfiguration.GetString(CloudStoreConstants.FormsetIDConfigKey);
				string[] acceptedformsetID = null;

				if (formsetId != null)
					acceptedformsetID = formsetId.Split(';');

				// Each configured id is matched by substring, so config "A;B" accepts an active id
				// "XA1". An empty entry, as from a trailing semicolon, is contained in every id.
				isvisible = activeFormsetID != null && acceptedformsetID != null && acceptedformsetID.Any(item => activeFormsetID.Contains(item));
			}

			return isvisible;
		}

		public DateTime GetLastBackupDateTime(string localTaxReturnFilePath)
		{
			return myTaxReturnSyncService.GetLastBackupDateTime(localTaxReturnFilePath);
		}

		public static void SendSimpleCloudMetrics(string eventName, string message, object sender)
		{
			Dictionary<string, string> metricsMetaData = new Dictionary<string, string>();
			metricsMetaData["StatusMessage"] = message;
			// Publishes to the same metrics event as the other helpers, with only a StatusMessage
			// entry.
			ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", sender, new MetricsAggregatorEventArgs(eventName, metricsMetaData));
		}

		public static void SendComplexCloudMetrics(string eventName, string status, string cloudTaxReturnKey, string localTaxReturnKey, object sender)
		{
			Dictionary<string, string> metricsMetaData = new Dictionary<string, string>();
			metricsMetaData["StatusMessage"] = status;
			metricsMetaData["CloudKey"] = cloudTaxReturnKey;
			metricsMetaData["LocalKey"] = localTaxReturnKey;
			// CloudKey and LocalKey let a metrics event tie a cloud copy to the local return.
			ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", sender, new MetricsAggregatorEventArgs(eventName, metricsMetaData));
		}

        #region public methods
		public static void SendPointOfRestoreFromCloudMetrics(string eventName, string entryPointInterviewScreenName, object sender)
		{
			string currentInterviewOrEasyStepScreenName = string.Empty;  // could be empty if its Skip interview option and so not an issue
 
			Outline.IOutline myOutline = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<Intuit.Dalvevik.Wte.Service.Outline.IOutline>();
			if (myOutline != null)
			{
				try
				{
					// Reading the outline's topic can throw, so any exception falls back to an
					// empty screen name and is logged instead of stopping the metrics event.
					currentInterviewOrEasyStepScreenName = myOutline.CurrentTopic + " : " + myOutline.CurrentSubTopic;
				}
				catch
				{
					currentInterviewOrEasyStepScreenName = string.Empty;
					Intuit.Dalvevik.Map.Logger.Instance().Error("CFPSync::CloudStoreService:SendPointOfRestoreFromCloudMetrics - Interview Screen details for metrics threw Exception");
				}
			}

			Dictionary<string, string> metricsMetaData = new Dictionary<string, string>();
			metricsMetaData["EntryPoint"] = entryPointInterviewScreenName;
			metricsMetaData["InterViewOrEasyStep"] = currentInterviewOrEasyStepScreenName;
			ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", sender, new MetricsAggregatorEventArgs(eventName, metricsMetaData));
		}
		#endregion

		public async Task ExecuteSaveCurrentReturnToCFPCommandAsync()
		{
			try
			{
				ITaxReturnSync taxReturnSyncService = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<ITaxReturnSync>(); // should never be null
				if (taxReturnSyncService != null)
				{
					// Publishes a progress message before the save. The ProgressEventArgs with no
					// arguments, sent after the save and again in the catch, clears it so the
					// indicator does not stay up when the save throws.
					ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, new ProgressEventArgs("TaxReturnSync", mySavingToCloudProgressMsg));
					TaxReturnInfo taxRetInfo = await taxReturnSyncService.SaveCurrentTaxReturnAsync();
					ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, new ProgressEventArgs());
					// A null result counts as failure: it is reported only to metrics, and the
					// user sees no alert.
					if (taxRetInfo != null)
					{
						string localTaxReturnKey = string.Empty; // Tax return that is being backed to Cloud is opened in TTW 
						if (taxReturnSyncService != null)
                        {
							localTaxReturnKey = taxReturnSyncService.GetLocalCopyID(taxRetInfo);
                        }
						// The cloud key comes from the returned info and the local key from the
						// sync service.
						SendComplexCloudMetrics("BackupToCloudSuccess", "Tax Return Saved", taxRetInfo.Key, localTaxReturnKey, this);
						string userName = string.Empty;
						if (myAuthentication != null)
						{
							userName = myAuthentication.GetCurrentUserId();
						}
						ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(string.Format(mySuccessSavingToCloudMsg, userName),
							MessageBoxButtons.OK, MessageBoxIcon.Information));
					}
					else
					{
						SendSimpleCloudMetrics("BackupToCloudFailure", "Saving TaxReturn Failed", this);
					}
	            }
			}
			catch (Exception ex)
			{
				ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, new ProgressEventArgs());
				Intuit.Dalvevik.Map.Logger.Instance().Error(myErrorSavingToCloudMsg, ex);
				ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(myErrorSavingToCloudMsg, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error));
			}
		}

		public async Task<ICollection<TaxReturnInfo>> LoadTaxReturnsListAsync()
		{
			// A null list from the sync service is passed on as null, which the restore path
			// treats as a silent stop.
			var taxReturns = await Ioc.TryResolve<ITaxReturnSync>().ListTaxReturnsAsync();
			if (taxReturns == null)
			{
				return null;
			}

			ObservableCollection<TaxReturnInfo> taxReturnInfoList = new ObservableCollection<TaxReturnInfo>();

			string formsetID = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(CloudStoreConstants.FormsetIDConfigKey);
			// A missing config key gives an empty array, so no return passes the filter and the
			// list comes back empty.
			string[] acceptedformsetID = formsetID != null ? formsetID.Split(';') : new string[0];

			// Keeps TTW returns whose formset contains an accepted id, using the same substring
			// rule as IsBackupToCloudEnabled, ordered by LastModifiedDate with the newest first.
			foreach (TaxReturnInfo taxReturn in taxReturns
				.Where(taxReturn => taxReturn.ApplicationID ==  TaxDataModel.ApplicationID.TTW && taxReturn.FormsetID != null && acceptedformsetID.Any(ID => taxReturn.FormsetID.Contains(ID)))
				.OrderByDescending(taxReturn => taxReturn.LastModifiedDate))
				taxReturnInfoList.Add(taxReturn);

			return taxReturnInfoList;
		}
	}
}
