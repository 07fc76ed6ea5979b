/*
 * Offers the user's recently used Quicken data files (.QDF) in a grid, plus a browse dialog, and
 * imports the chosen one through IImportService. The parameterless constructor reads up to four
 * RecentFiles entries from a Quicken settings file named in configuration. It keeps only files
 * that exist, and preselects the entry when there is exactly one. Done and a successful Browse
 * both end in DoneClicked, which checks any running Quicken instance against the selection, parses
 * the file and advances the interview with a button code chosen by ImportToTarget. Back and Skip
 * only set an interview result code and report a skip metric.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.Win32;
using Intuit.Dalvevik.Wte.Service.EasyStep.Import;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.UseCase;
using static Intuit.Dalvevik.Wte.UseCase.UseCaseMeditor;
using System.Diagnostics.CodeAnalysis;
using Intuit.Dalvevik.Map.Logging;
using System.Data;
using Intuit.Dalvevik.Wte.Kernel.Core;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    public class ImportQuickenDataFileSelectionViewModel : CommandViewModelBase
    {
        public ObservableCollection<QuickenFileItems> QuickenFileList { get; set; }
        /// <summary>
        /// Backing field for the grid selection. ExecuteDone imports whatever it holds, and
        /// GetQuickenFileList fills it when the list has exactly one entry.
        /// </summary>
        private QuickenFileItems myUserSelectedImportFileFromGridView;
        public QuickenFileItems UserSelectedImportFileFromGridView
        {
            get
            {
                return myUserSelectedImportFileFromGridView;
            }

            set
            {
                myUserSelectedImportFileFromGridView = value;
                OnPropertyChanged("UserSelectedImportFileFromGridView");
            }
        }
        /// <summary>
        /// Re-entry guard for ExecuteDone: it is set while DoneClicked runs, so a second Done press
        /// in that span returns at once. Browse calls DoneClicked directly and does not check it.
        /// </summary>
        private bool importStarted = false;
        RelayCommand myBrowseCommand;
        public ICommand BrowseCommand
        {
            get
            {
                // Built on first read unless the ViewExecutionContext constructor already stored a
                // no-op command here, in which case that no-op is returned instead.
                if (myBrowseCommand == null)
                {
                    myBrowseCommand = new RelayCommand(() => ExecuteBrowse());
                }

                return myBrowseCommand;
            }
        }

        public void ExecuteBrowse()
        {

            // Open an Open File Dialog to let the user select a Quicken file
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Quicken Files|*.QDF";
            dlg.Title = "Select a Quicken File";

            // Launch the OpenFileDialog in a thread safe manner
            CommonDialogPromptProxy proxy = new CommonDialogPromptProxy(dlg);
            // The dialog is shown by publishing the DialogPrompt command with a proxy. The
            // mediator's return value is treated as the DialogResult, and a null result counts as
            // cancel.
            object oSaveResult = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", proxy, System.EventArgs.Empty);

            // If the user canceled, do nothing, otherwise import the selected file
            if (null != oSaveResult && DialogResult.OK == (DialogResult)oSaveResult)
            {
                // AddQuickenFilesToList appends at the end, which is why the last element is taken
                // as the file to import.
                AddQuickenFilesToList(QuickenFileList, dlg.FileName);
                DoneClicked(QuickenFileList[QuickenFileList.Count - 1]);
            }
        }
        RelayCommand myBackCommand;
        public ICommand BackCommand
        {
            get
            {
                if (myBackCommand == null)
                {
                    myBackCommand = new RelayCommand(() => ExecuteBack());
                }

                return myBackCommand;
            }
        }
        public void ExecuteBack()
        {
            EasyStepResultCodeType returnvalue = EasyStepResultCodeType.kESRC_NEXT;

            var myImportService = Ioc.Resolve<IImportService>();

            // When the screen was reached from the interview, Back yields kESRC_BACK. Otherwise
            // the result is kESRC_NEXT and ImportContext.SelectedSourceID is cleared.
            if (myImportService != null && myImportService.ImportContext != null && myImportService.ImportContext.FromInterview)
            {
                returnvalue = EasyStepResultCodeType.kESRC_BACK;
            }
            else
            {
                returnvalue = EasyStepResultCodeType.kESRC_NEXT;
                myImportService.ImportContext.SelectedSourceID = string.Empty;
            }
            Ioc.Resolve<IInterview>().SetUserControlResultCode((int)returnvalue);

            // Back is reported to metrics the same way as Skip, with IsSkipped set to true.
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(
                    WteMetricsAggregatorTags.ImportFromQuicken,
                    new Dictionary<string, string> { 
                        { WteMetricsAggregatorTags.IsSkipped, bool.TrueString }}));
        }
        RelayCommand mySkipImportCommand;
        public ICommand SkipImportCommand
        {
            get
            {
                if (mySkipImportCommand == null)
                {
                    mySkipImportCommand = new RelayCommand(() => ExecuteSkipImport());
                }

                return mySkipImportCommand;
            }
        }
        public void ExecuteSkipImport()
        {
            EasyStepResultCodeType returnvalue = EasyStepResultCodeType.kESRC_NEXT;

            var myImportService = Ioc.Resolve<IImportService>();

            // Same decision as ExecuteBack, except that the interview case yields kESRC_SKIP.
            if (myImportService != null && myImportService.ImportContext != null && myImportService.ImportContext.FromInterview)
            {
                returnvalue = EasyStepResultCodeType.kESRC_SKIP;
            }
            else
            {
                returnvalue = EasyStepResultCodeType.kESRC_NEXT;
                myImportService.ImportContext.SelectedSourceID = string.Empty;
            }

            Ioc.Resolve<IInterview>().SetUserControlResultCode((int)returnvalue);

            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(
                    WteMetricsAggregatorTags.ImportFromQuicken,
                    new Dictionary<string, string> {
                        { WteMetricsAggregatorTags.IsSkipped, bool.TrueString }}));
        }
        RelayCommand myDoneCommand;
        public ICommand DoneCommand
        {
            get
            {
                if (myDoneCommand == null)
                {
                    myDoneCommand = new RelayCommand(() => ExecuteDone());
                }

                return myDoneCommand;
            }
        }
        public void ExecuteDone()
        {

           
            if (importStarted)
                return;

            importStarted = true;

            DoneClicked(UserSelectedImportFileFromGridView);

            // Cleared once DoneClicked returns, so the next Done press is accepted.
            importStarted = false;
        }
        /// <summary>
        /// Populates the recent-file list; the commands stay null here and are built lazily by
        /// their getters.
        /// </summary>
        public ImportQuickenDataFileSelectionViewModel()
        {
            GetQuickenFileList();
        }
        /// <summary>
        /// Builds an empty file list and no-op commands and does not read the recent-file list, so
        /// every command on this instance does nothing.
        /// </summary>
        public ImportQuickenDataFileSelectionViewModel(ViewExecutionContext env)
        {
            QuickenFileList = new ObservableCollection<QuickenFileItems>();
            myBackCommand = new RelayCommand(() => { return; });
            myDoneCommand = new RelayCommand(() => { return; });
            myBrowseCommand = new RelayCommand(() => { return; });
            mySkipImportCommand = new RelayCommand(() => { return; });
        }
        private void GetQuickenFileList()
        {
            ObservableCollection<QuickenFileItems> OLReturn = new ObservableCollection<QuickenFileItems>();
            IBaseConfiguration ServiceConfig = ConfigManager.GetConfiguration(Kernel.Config.ConfigConst.WntaConfiguration);
            IBaseConfiguration PreferenceConfig = ConfigManager.GetConfiguration(Kernel.Config.ConfigConst.WntaPreferences);
            string strQKeyPath = string.Empty;
            
            // The preference defaults to false, so the settings file path comes from the
            // 2018-and-above key unless isQuickenVersion2017AndBelow is set.
            if (PreferenceConfig.GetBoolean("Intuit.Dalvevik.Wte.Service.Import.isQuickenVersion2017AndBelow", false))
            {
                strQKeyPath = ServiceConfig.GetString("Intuit.Dalvevik.Wte.Service.Import.QuickenUserConfigFileKeyFor2017andBelow", string.Empty);
            }
            else
            {
                strQKeyPath = ServiceConfig.GetString("Intuit.Dalvevik.Wte.Service.Import.QuickenUserConfigFileKeyFor2018AndAbove", string.Empty);
            }
           
            string sDefault = "0";  // string returned if statement not found in file
            for (int itr = 1; itr <= 4; itr++)   // only ever save 4 files
            {
                string lpReturn = new string(' ', 1024);    // do it old school.
                // Reads keys "1" to "4" of the RecentFiles section; nSize is the number of
                // characters written. A value such as C:\Data\Home becomes C:\Data\Home.QDF once
                // the extension is appended. When a key is absent, the default "0" is copied,
                // giving 0.QDF, which the existence check in AddQuickenFilesToList drops unless
                // such a file exists.
                int nSize = NativeMethods.GetPrivateProfileString(@"RecentFiles", (itr).ToString(), sDefault, lpReturn, lpReturn.Length - 1, strQKeyPath);
                if (nSize > 0)
                {
                    lpReturn = lpReturn.Substring(0, nSize) + ".QDF";
                    AddQuickenFilesToList(OLReturn, lpReturn);
                }
            }
            QuickenFileList = OLReturn;
           
            // Without a registered IImportService, no file is preselected.
            if (Ioc.TryResolve<IImportService>() == null)
            {
                return;
            }

            // A single recent file is selected automatically, so Done can import it without a
            // click in the grid.
            if (this.QuickenFileList.Count == 1)
            {
                this.UserSelectedImportFileFromGridView = this.QuickenFileList[0];
            }
        }

        /// <summary>
        /// Add Quicken files to the bound list
        /// </summary>
        /// <param name="list"></param>
        /// <param name="path"></param>
        internal void AddQuickenFilesToList(ObservableCollection<QuickenFileItems> list, string path)
        {
            // The outer try logs any failure while building the item and leaves the list
            // unchanged, so callers get no exception from here.
            try
            {
                // Paths not found on disk, such as stale recent-file entries, are dropped without
                // a message.
                if (!File.Exists(path))
                    return;
                QuickenFileItems item = new QuickenFileItems();
                // For C:\Q\Home.QDF, FileName is Home, FilePath is C:\Q, and FileNameAndPath keeps
                // the full path used for parsing and for the comparison with Quicken's open file.
                item.FileName = ParseFileNameOnly(path);
                item.FilePath = ParseFilePathOnly(path);
                item.FileNameAndPath = path;
                string lastAccessTime = String.Empty;
                try
                {
                    // The shown date is the last access time as a long date string. If it cannot
                    // be read, the item is still added with an empty date.
                    lastAccessTime = File.GetLastAccessTime(path).ToLongDateString();
                }
                catch (Exception e)
                {
                    Logger.Instance().Warn(string.Format("Unable to get File Access Time for {0}", path), e);
                }

                item.Date = lastAccessTime;
                list.Add(item);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(string.Format("Unable to add {0} to Quicken Files", path), ex);
            }
        }

        private string ParseFilePathOnly(string fileAndPath)
        {
            string filePath = string.Empty;
            // Splits at the last backslash, so C:\Q\Home.QDF gives C:\Q. With no backslash, or
            // with one only at index 0, the result is empty; forward slashes are not treated as
            // separators.
            int nDelimiter = fileAndPath.LastIndexOf("\\");
            if (nDelimiter > 0)
                filePath = fileAndPath.Substring(0, nDelimiter); // grab first part

            return filePath;
        }

        public void DoneClicked(QuickenFileItems item)
        {
            // A null item, meaning nothing is selected, shows a warning and imports nothing.
            if (item == null)
            {
                AlertEventArgs alertArgs = new AlertEventArgs("Please select a Quicken file and try again!",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, alertArgs);
                return;
            }

            IImportService import_svc = Ioc.TryResolve<IImportService>(); 
            // With no import service, the method returns without any message or metric.
            if (import_svc == null)
            {
                return;
            }

            // When Quicken is running, a data file must be open in it and must equal the selection
            // as an ordinal, case-sensitive string. Otherwise a warning is shown and nothing is
            // imported.
            if (import_svc.IsQuickenRunning())
            {
                string strFileName = import_svc.GetQuickenDataFileName();
                if (string.IsNullOrEmpty(strFileName))
                {
                    AlertEventArgs alertArgs = new AlertEventArgs(string.Format("Quicken is running, however the data file is not loaded. Please ensure that the file is also open."),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, alertArgs);
                    return;
                }
                else if (strFileName != item.FileNameAndPath)
                {
                    // Example: with Quicken open on C:\Q\Home.QDF and C:\Q\Work.QDF selected, the
                    // warning names Home and Work.
                    AlertEventArgs alertArgs = new AlertEventArgs(string.Format("Quicken is open with the file {0}." +
                        "The file you selected for Quicken Import is {1}. Please close Quicken, then choose your file and click Import Now",
                        ParseFileNameOnly(strFileName),
                        ParseFileNameOnly(item.FileNameAndPath)),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, alertArgs);
                    return;
                }
            }
            

            string retCode = DictionaryTable.kEPRC_Unknown;
            ProgressEventArgs _progressEventArgs = new ProgressEventArgs("Import", "Getting your tax data from Quicken...");
            // Progress is published before parsing, so the user sees activity during ParseStream.
            ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, _progressEventArgs);

            //Clear included list. We need this to ensure that we are not importing Files/Peripherals as well.
            import_svc.ImportContext.ImportableIDList.Clear();

            // The only importable ID is the file name without extension, the same value shown in
            // the grid.
            import_svc.ImportContext.ImportableIDList.Add(item.FileName);

             ParseResults parseresults = import_svc.ParseStream(item.FileNameAndPath);
            if (parseresults.Success)
            {
                // On success the action code is kEPRC_Button7 when ImportContext.ImportToTarget is
                // set and kEPRC_Button8 otherwise, and ActionCommand then runs with it.
                retCode = import_svc.ImportContext.ImportToTarget ? DictionaryTable.kEPRC_Button7 : DictionaryTable.kEPRC_Button8;
                ActionCommand.Execute(retCode);
            }
            else
            {
                string errorMessage = string.Empty;
                // A failure without a status message gets a generic no-tax-data message instead.
                if (String.IsNullOrEmpty(parseresults.StatusMessage))
                {
                    errorMessage = "The selected file contains no importable tax information.\n\nPlease select a different file.";
                }
                else
                {
                    errorMessage = parseresults.StatusMessage;
                }
                AlertEventArgs alertArgs = new AlertEventArgs(errorMessage,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, alertArgs);
            }
            // The import metric is sent whether parsing succeeded or failed, but not on the
            // earlier returns above.
            SendQuickenImportStatusMetrics(parseresults.Success);
        }

        /// <summary>
        /// parse user selected imported Quicken file, and get file name only
        /// </summary>
        /// <param name="fileAndPath"></param>
        /// <returns></returns>
        private string ParseFileNameOnly(string fileAndPath)
        {
            return Path.GetFileNameWithoutExtension(fileAndPath);
        }

        private void SendQuickenImportStatusMetrics(bool status)
        {
            // Reports the parse outcome as IsImported "True" or "False" under the
            // ImportFromQuicken tag.
            UseCaseMeditor.EventMediator.Publish(
                           "Intuit.Dalvevik.Map.MetricsEvent",
                           null,
                           new MetricsAggregatorEventArgs(
                               WteMetricsAggregatorTags.ImportFromQuicken,
                               new Dictionary<string, string> {
                                  { WteMetricsAggregatorTags.IsImported, status.ToString() }
                               })
                           );

        }
    }
}
