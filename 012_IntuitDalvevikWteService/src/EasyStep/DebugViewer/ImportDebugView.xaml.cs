/*
 * Collects import web requests and responses from the service mediator into a colour-coded
 * FlowDocument. It also exposes the import service's debug switches as bindable booleans, and lets
 * the partner database text be viewed, edited, saved and reloaded. Start subscribes the
 * transaction handler and Release removes it, so each Start is matched by a Release. Every debug
 * switch and the temporary files folder read through the lazily resolved import service, and fall
 * back to false or an empty string when it cannot be resolved. The cached summary text, a reset
 * flag and the revert flag are shared by the save, reset and update-visibility commands, which
 * together decide when Revert is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;

using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Kernel;

using System.Collections.ObjectModel;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map;
using System.Runtime.InteropServices;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.DebugViewer
{
    /// <summary>
    /// View model for the import debug view
    /// </summary>
    public class ImportDebugViewModel : Map.ViewModel.ViewModelBase
    {
        /// <summary>
        /// Cached import service; filled on first use by the ImportService property and never in
        /// design mode.
        /// </summary>
        private IImportService myImportService;
        /// <summary>
        /// Starts empty so the first read of FIIList loads the sources through GetFIIList.
        /// </summary>
        private ObservableCollection<ImportableFiSource> myFIIList = new ObservableCollection<ImportableFiSource>();
        private RelayCommand myOpenTempFilesLocationCommand;
        /// <summary>
        /// Document shown by the view; transaction sections are appended to it, and clearing swaps
        /// it for a fresh one.
        /// </summary>
        private FlowDocument myImportDocument;
        private RelayCommand mySaveImportTransactionsCommand;
        private RelayCommand myClearImportTransactionsCommand;

        /// <summary>
        /// Ctor
        /// </summary>
        public ImportDebugViewModel()
        {
            // In the designer, two sample sources are shown so no interop service has to be
            // resolved.
            if (IsInDesignMode)
            {
                ObservableCollection<ImportableFiSource> list = new ObservableCollection<ImportableFiSource>();
                list.Add(new ImportableFiSource() { Description = "Intuit", Index = 0 });
                list.Add(new ImportableFiSource() { Description = "Sample Bank", Index = 1 });
                FIIList = list;
            }

            // Seeds the log with a heading paragraph; each later transaction is appended below it
            // as its own section.
            FlowDocument doc = new FlowDocument();
            Paragraph p = new Paragraph();
            p.Inlines.Add(new Run("Partner Import Transactions"));
            doc.Blocks.Add(p);
            // Revert starts hidden until SummaryDocument is assigned or ExecuteUpdateVisibility
            // shows it.
            RevertVisibility = false;
            ImportDocument = doc;
        }


        /// <summary>
        /// Gets the FII list
        /// </summary>
        private ObservableCollection<ImportableFiSource> GetFIIList()
        {
            // Asks the interop layer for OnlineAdvisor sources; each pair gives a display
            // description (key) and a source key (value).
            Dictionary<string, string> list =
                Ioc.Resolve<IImportInterop>().GetSourceByType(ImportSourceType.OnlineAdvisor, null);
            ObservableCollection<ImportableFiSource> fiiList = new ObservableCollection<ImportableFiSource>();
            // A null result yields an empty collection, which makes FIIList query again on its
            // next read.
            if (list != null && fiiList != null)
            {
                // Index follows the dictionary's enumeration order: with two entries the first
                // gets 0 and the second 1.
                int j = 0;
                foreach (KeyValuePair<string, string> kvp in list)
                {
                    fiiList.Add(new ImportableFiSource()
                    {
                        Description = kvp.Key,
                        Key = kvp.Value,
                        Index = j++
                    });
                }
            }
            return fiiList;
        }

        /// <summary>
        /// Gets the import service
        /// </summary>
        private IImportService ImportService
        {
            get
            {
                // Design mode never resolves the service, so every debug switch below reads false
                // there.
                if (IsInDesignMode)
                {
                    return null;
                }
                if (myImportService == null)
                {
                    // TryResolve may give null; the field then stays null and the next access
                    // tries again.
                    myImportService = Ioc.TryResolve<IImportService>();
                }
                return myImportService;
            }
        }

        /// <summary>
        /// Starts listening for debug transactions
        /// </summary>
        public void Start()          
        {
            // From here on every import transaction published on the mediator is routed to
            // ImportTransactionHandler.
            ServiceMediator.EventMediator.Subscribe(EasyStepDebugTransactions.Import, ImportTransactionHandler);
        }

        /// <summary>
        /// Releases the debug transaction listeners
        /// </summary>
        public void Release()       
        {
            // Passes the same handler as Start so that subscription is removed.
            ServiceMediator.EventMediator.Unsubscribe(EasyStepDebugTransactions.Import, ImportTransactionHandler);
        }

        /// <summary>
        /// Handles import transaction
        /// </summary>
        internal void ImportTransactionHandler(object sender, EventArgs args)
        {
            // Any other event argument type is ignored.
            EasyStepDebugWebTransactionEventArgs webEventArgs = args as EasyStepDebugWebTransactionEventArgs;
            if (webEventArgs != null)
            {
                // Each transaction becomes its own Section so it can carry its own background
                // colour.
                Section doc = new Section();
                Paragraph p = new Paragraph();
                doc.Blocks.Add(p);

                // Responses get a blue background and requests a green one, each headed by a bold
                // 14-point title such as "Title - Response:".
                if (webEventArgs.IsResponse)
                {
                    // Light blue
                    doc.Background = System.Windows.Media.Brushes.LightBlue;
                    Run r = new Run(webEventArgs.Title + " - Response:");
                    r.FontSize = 14;
                    r.FontWeight = System.Windows.FontWeights.Bold;
                    p.Inlines.Add(r);
                }
                else
                {
                    // Light green
                    doc.Background = System.Windows.Media.Brushes.LightGreen;
                    Run r = new Run(webEventArgs.Title + " - Request:");
                    r.FontSize = 14;
                    r.FontWeight = System.Windows.FontWeights.Bold;
                    p.Inlines.Add(r);
                }

                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new LineBreak());

                // Null or empty data overrides the colour with coral and shows an error line
                // instead of a body, for requests as well as responses.
                if (string.IsNullOrEmpty(webEventArgs.Data))
                {
                    doc.Background = System.Windows.Media.Brushes.LightCoral;
                    p.Inlines.Add(new Run($"Error in Response"));
                }
                else if(webEventArgs.DataType == WebDataType.String)
                {
                    // String payloads are shown as plain text with NUL characters replaced.
                    p.Inlines.Add(new Run(CleanData(webEventArgs.Data)));
                }
                else
                {
                    // Any other data type is handed to PrettyXmlConverter, which renders it into
                    // the same section below the title.
                    PrettyXmlConverter converter = new PrettyXmlConverter();
                    converter.RenderToSection(doc, webEventArgs.Data);
                }
                // Appending to the existing document and then raising ImportDocument lets the
                // bound viewer refresh.
                ImportDocument.Blocks.Add(doc);
                OnPropertyChanged("ImportDocument");
            }
        }

        /// <summary>
        /// Swaps each NUL character for a space, so "a\0b" becomes "a b" and the length is
        /// unchanged.
        /// </summary>
        private string CleanData(string data)
        {
            return data.Replace('\0', ' ');
        }

        /// <summary>
        /// Debug Option to use a file as Ofx Response
        /// </summary>
        public bool IsSpecifyOfxFileAsResponse
        {
            get
            {
                // False when no import service is available; the flag itself lives on the
                // service's DebugConfiguration, not in this view model, and the switches below
                // follow the same pattern.
                return ImportService != null && ImportService.DebugConfiguration.IsSpecifyOfxFileAsResponse;
            }
            set
            {
                // Without a service both the write and its change notification are skipped.
                if (ImportService != null)
                {
                    ImportService.DebugConfiguration.IsSpecifyOfxFileAsResponse = value;
                    OnPropertyChanged("IsSpecifyOfxFileAsResponse");
                }
            }
        }

        /// <summary>
        /// Debug Option enable write the ofx/rss response to a file
        /// </summary>
        public bool IsWriteResponseToFile
        {
            get
            {
                // Read again on every get, so a change made directly on DebugConfiguration shows
                // up here.
                return ImportService != null && ImportService.DebugConfiguration.IsWriteResponseToFile;
            }
            set
            {
                if (ImportService != null)
                {
                    ImportService.DebugConfiguration.IsWriteResponseToFile = value;
                    OnPropertyChanged("IsWriteResponseToFile");
                }
            }
        }

        /// <summary>
        /// Debug Option to enable/disable FII info update
        /// </summary>
        public bool IsFIIInfoUpdateEnabled
        {
            get
            {
                return ImportService != null && ImportService.DebugConfiguration.IsFIIInfoUpdateEnabled;
            }
            set
            {
                if (ImportService != null)
                {
                    ImportService.DebugConfiguration.IsFIIInfoUpdateEnabled = value;
                    OnPropertyChanged("IsFIIInfoUpdateEnabled");
                }
            }
        }

        /// <summary>
        /// Debug Option to enable/disable force add unavailble documents
        /// </summary>
        public bool IsForceAddUnavialableDocument
        {
            get
            {
                return ImportService != null && ImportService.DebugConfiguration.IsForceAddUnavialableDocument;
            }
            set
            {
                if (ImportService != null)
                {
                    // The notification is raised only after the service's value has been updated,
                    // so a rebinding read sees the new value.
                    ImportService.DebugConfiguration.IsForceAddUnavialableDocument = value;
                    OnPropertyChanged("IsForceAddUnavialableDocument");
                }
            }
        }

        /// <summary>
        /// Debug Option to enable/disable Payroll Provide added to the FI list 
        /// </summary>
        public bool IsPayrollProvideAddedToFIList
        {
            get
            {
                return ImportService != null && ImportService.DebugConfiguration.IsPayrollProvideAddedToFIList;
            }
            set
            {
                if (ImportService != null)
                {
                    ImportService.DebugConfiguration.IsPayrollProvideAddedToFIList = value;
                    OnPropertyChanged("IsPayrollProvideAddedToFIList");
                }
            }
        }

        /// <summary>
        /// Debug Option to enable/disable check on doc availblity
        /// </summary>
        public bool IsSkipDocAvailCheck
        {
            get
            {
                return ImportService != null && ImportService.DebugConfiguration.IsSkipDocAvailCheck;
            }
            set
            {
                if (ImportService != null)
                {
                    ImportService.DebugConfiguration.IsSkipDocAvailCheck = value;
                    OnPropertyChanged("IsSkipDocAvailCheck");
                }
            }
        }

        /// <summary>
        /// Debug Option to enable/disable RSS FI request
        /// </summary>
        public bool DisableRSSFIRequest
        {
            get
            {
                return ImportService != null && ImportService.DebugConfiguration.DisableRSSFIRequest;
            }
            set
            {
                if (ImportService != null)
                {
                    ImportService.DebugConfiguration.DisableRSSFIRequest = value;
                    OnPropertyChanged("DisableRSSFIRequest");
                }
            }
        }

        /// <summary>
        /// Debug Option to enable/disable Review Recommendation.
        /// </summary>
        public bool EnableRSSReviewRecommendationFIRequest
        {
            get
            {
                return ImportService != null && ImportService.DebugConfiguration.EnableRSSReviewRecommendationFIRequest;
            }
            set
            {
                if (ImportService != null)
                {
                    ImportService.DebugConfiguration.EnableRSSReviewRecommendationFIRequest = value;
                    OnPropertyChanged("EnableRSSReviewRecommendationFIRequest");
                }
            }
        }

        /// <summary>
        /// Debug Option to enable/disable Generating invalid rss session.
        /// </summary>
        public bool GenerateInvalidRSSSession
        {
            get
            {
                return ImportService != null && ImportService.DebugConfiguration.GenerateInvalidRSSSession;
            }
            set
            {
                if (ImportService != null)
                {
                    // Like every switch here, the value is forwarded to the service rather than
                    // stored locally.
                    ImportService.DebugConfiguration.GenerateInvalidRSSSession = value;
                    OnPropertyChanged("GenerateInvalidRSSSession");
                }
            }
        } 
        

        /// <summary>
        /// Gets the Temporary Files Folder
        /// </summary>
        public string TemporaryFilesFolder
        {
            get
            {
                if (ImportService != null)
                {
                    // ImportService is read first, which fills the cached field before
                    // myImportService is used directly.
                    return myImportService.DebugConfiguration.TemporaryFilesFolder;
                }
                // With no service the folder name is empty, and ExecuteOpenTempFilesLocation and
                // SaveImportDocument both receive that empty value.
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets or Sets the FII List
        /// </summary>
        public ObservableCollection<ImportableFiSource> FIIList
        {
            get
            {
                // Reloads whenever the collection is empty, including after a load that found no
                // sources, so an empty result is queried again on every read.
                if (myFIIList.Count == 0)
                {
                    myFIIList = GetFIIList();
                }
                return myFIIList;
            }
            set
            {
                // Stores the list as given; an empty list assigned here is replaced by GetFIIList
                // on the next read.
                myFIIList = value;
                OnPropertyChanged("FIIList");
            }
        }

        /// <summary>
        /// Gets the OpenTempFilesLocationCommand
        /// </summary>
        public ICommand OpenTempFilesLocationCommand
        {
            get
            {
                // Created once and reused so bindings keep seeing the same command instance.
                if (myOpenTempFilesLocationCommand == null)
                {
                    myOpenTempFilesLocationCommand = new RelayCommand(() =>
                    {
                        ExecuteOpenTempFilesLocation();
                    });
                }
                return myOpenTempFilesLocationCommand;
            }
        }

        /// <summary>
        /// Opens the temp file location
        /// </summary>
        private void ExecuteOpenTempFilesLocation()
        {
            if (IsInDesignMode)
            {
                return;
            }
            try
            {
                // Creates the folder if missing so the opened location exists; with an empty
                // folder name CreateDirectory throws and the catch logs it.
                if (!Directory.Exists(TemporaryFilesFolder))
                {
                    Directory.CreateDirectory(TemporaryFilesFolder);
                }
                Kernel.ProcessStart.Instance.StartAtUrl(TemporaryFilesFolder);
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown.
                Logger.Instance().Error("Failed to Open Partner import temporary file folder");
                Logger.Instance().Error(ex);
            }
        }

        /// <summary>
        /// Bound by the view; the setter raises change notification so replacing the document, as
        /// clearing does, updates the display.
        /// </summary>
        public FlowDocument ImportDocument
        {
            get
            {
                return myImportDocument;
            }
            set
            {
                myImportDocument = value;
                OnPropertyChanged("ImportDocument");
            }
        }

        public ICommand SaveImportTransactionsCommand
        {
            get
            {
                if (mySaveImportTransactionsCommand == null)
                {
                    // Runs ExecuteSaveEFileTransactions, which writes this import log to an RTF
                    // file.
                    mySaveImportTransactionsCommand = new RelayCommand(() =>
                    {
                        ExecuteSaveEFileTransactions();
                    });
                }
                return mySaveImportTransactionsCommand;
            }
        }

        /// <summary>
        /// Saves the import transactions
        /// </summary>
        internal void ExecuteSaveEFileTransactions()
        {
            if (IsInDesignMode)
            {
                return;
            }
            SaveImportDocument();
        }

        /// <summary>
        /// Save the document to a file
        /// </summary>
        internal void SaveImportDocument()
        {
            if (ImportDocument != null)
            {
                // Spans the whole document, heading and every transaction section, for RTF export.
                TextRange documentAsFormattedText = new TextRange(ImportDocument.ContentStart, ImportDocument.ContentEnd);
                if (documentAsFormattedText.CanSave(System.Windows.DataFormats.Rtf))
                {
                    // The folder is created only when a name is known; with an empty name
                    // Path.Combine returns just the file name, so the file is written relative to
                    // the process's current directory.
                    if (!string.IsNullOrEmpty(TemporaryFilesFolder) && !Directory.Exists(TemporaryFilesFolder))
                    {
                        Directory.CreateDirectory(TemporaryFilesFolder);
                    }
                    // CreateNew throws if the file exists; the GUID in a name like
                    // PartnerImport_<guid>.RTF makes each save a new file.
                    FileStream fileOut = new FileStream(System.IO.Path.Combine(TemporaryFilesFolder, $"PartnerImport_{Guid.NewGuid()}.RTF"), System.IO.FileMode.CreateNew, FileAccess.Write);
                    // The using block disposes the stream even if Save throws.
                    using (fileOut)
                    {
                        documentAsFormattedText.Save(fileOut, DataFormats.Rtf);
                    }
                }
            }
        }

        /// <summary>
        /// ClearImportTransactionsCommand
        /// </summary>
        public ICommand ClearImportTransactionsCommand
        {
            get
            {
                if (myClearImportTransactionsCommand == null)
                {
                    myClearImportTransactionsCommand = new RelayCommand(() =>
                    {
                        ExecuteClearImportTransactions();
                    });
                }
                return myClearImportTransactionsCommand;
            }
        }

        internal void ExecuteClearImportTransactions()
        {
            if (IsInDesignMode)
            {
                return;
            }
            // The replacement document has no heading paragraph, unlike the one built in the
            // constructor.
            ImportDocument = new FlowDocument();
        }

        public ICommand UpdateVisibilityCommand
        {
            get
            {
                if (myUpdateCommand == null)
                {
                    myUpdateCommand = new RelayCommand(() =>
                    {
                        ExecuteUpdateVisibility();
                    });
                }
                return myUpdateCommand;
            }
        }

        /// <summary>
        /// Without a pending reset it always shows Revert. After ExecuteResetFile sets resetFlag,
        /// the first call that finds summary text loaded clears the flag and leaves Revert hidden,
        /// while calls made while the text is still null keep the flag set. For example: Reset,
        /// then Update with text loaded clears the flag with Revert hidden, and a second Update
        /// shows Revert.
        /// </summary>
        internal void ExecuteUpdateVisibility()
        {
            if (!resetFlag)
            {
                IsRevertVisible = true;
            }
            else
            {
                if (resetFlag && (mySummaryDocument != null))
                {
                    resetFlag = false;
                }
            }
        }
        /// <summary>
        /// Backing value for IsRevertVisible; the constructor sets it false.
        /// </summary>
        private bool RevertVisibility { get; set; }
        public bool IsRevertVisible
        {
            get
            {
                return RevertVisibility;
            }
            set
            {
                RevertVisibility = value;
                OnPropertyChanged("IsRevertVisible");
            }
        }

        private RelayCommand myUpdateCommand;
        private RelayCommand mySaveCommand;
        private RelayCommand myResetCommand;
        /// <summary>
        /// Set by ExecuteResetFile and cleared by ExecuteUpdateVisibility once the reloaded summary
        /// is present.
        /// </summary>
        bool resetFlag;

        public ICommand SaveCommand
        {
            get
            {
                if (mySaveCommand == null)
                {
                    mySaveCommand = new RelayCommand(() =>
                    {
                        ExecuteSaveFile();
                    });
                }
                return mySaveCommand;
            }
        }
        internal void ExecuteSaveFile()
        {
            // Writes the edited summary back only when the partner database file already exists;
            // it never creates the file.
            string partnerDBFilePath = ImportRegistryManager.GetPartnerDatabasePath();
            if (File.Exists(partnerDBFilePath))
            {
                try
                {
                    File.WriteAllText(partnerDBFilePath, mySummaryDocument);
                    // Revert is hidden only after a successful write; a failure is logged and
                    // leaves it as it was.
                    IsRevertVisible = false;
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error(ex);
                }
            }
        }

        #region Other commands

        public ICommand ResetCommand
        {
            get
            {
                if (myResetCommand == null)
                {
                    myResetCommand = new RelayCommand(() =>
                    {
                        ExecuteResetFile();
                    });
                }
                return myResetCommand;
            }
        }
        internal void ExecuteResetFile()
        {
            // Dropping the cached text makes the SummaryDocument getter reread the file on its
            // next read, discarding unsaved edits.
            mySummaryDocument = null;
            // Marks the reset so the next ExecuteUpdateVisibility with text loaded does not show
            // Revert.
            resetFlag = true;
            IsRevertVisible = false;
            // Raising SummaryDocument makes the binding call the getter again, which reloads from
            // disk.
            OnPropertyChanged("SummaryDocument");
        }
        #endregion

        /// <summary>
        /// Returns the import service's verifyPartnerSig result for an existing file; a missing
        /// file or any exception gives false, and the exception is traced.
        /// </summary>
        internal bool VerifyDocuments(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    return Ioc.Resolve<IImportService>().verifyPartnerSig(path);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Trace(ex);
            }
            return false;
        }

        /// <summary>
        /// Backing value for HideFinfoGrid.
        /// </summary>
        private Visibility myHideFinfoGrid { get; set; }
        public Visibility HideFinfoGrid
        {
            get
            {
                // Recomputed from file existence on every read, Visible when the partner database
                // exists and Collapsed otherwise, so a value set through the setter lasts only
                // until the next read.
                string dbpath = ImportRegistryManager.GetPartnerDatabasePath();

                if (File.Exists(dbpath))
                    myHideFinfoGrid = Visibility.Visible;
                else
                    myHideFinfoGrid = Visibility.Collapsed;
                return myHideFinfoGrid;
            }
            set
            {
                myHideFinfoGrid = value;
                OnPropertyChanged("HideFinfoGrid");
            }
        }

        /// <summary>
        /// Cached partner database text; null means not yet loaded or just reset.
        /// </summary>
        private string mySummaryDocument { get; set; }

        public string SummaryDocument
        {
            get
            {
                try
                {
                    string dbpath = ImportRegistryManager.GetPartnerDatabasePath();
                    // The file is read only while the cache is null; any cached value, even an
                    // empty string, skips the read.
                    if (File.Exists(dbpath) && mySummaryDocument == null)
                    {
                        using (StreamReader sr = new StreamReader(dbpath))
                        {
                            mySummaryDocument = sr.ReadToEnd();
                            sr.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Read failures are logged and the current cache, possibly null, is returned.
                    Logger.Instance().Error(ex);
                }
                return mySummaryDocument;
            }
            set
            {
                mySummaryDocument = value;
                // Any assignment, such as an edit coming from the view, shows Revert.
                IsRevertVisible = true;
                OnPropertyChanged("SummaryDocument");
            }
        }
    }
}
