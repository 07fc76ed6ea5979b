using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using System.Text;
using System.Runtime.InteropServices;
using WinForm = System.Windows.Forms;
using Intuit.Dalvevik.Wte.UseCase;
using System.Windows;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Analytics;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel.Core;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
   /// <summary>
   /// Finds TXF files in known folders and in folders the user has browsed to, and imports the
   /// chosen file.
   /// </summary>
   public class ImportTXFSelectionViewModel : CommandViewModelBase
   {
      private const string TAX_TXF_FILES_FILTER = "TXF Files|*.txf";
      private const string TAX_TXF_FILES_PROMPT = "Select a TXF File";
      private const string TXF_FILE_SELECT_WARNING = "Please select a TXF file and try again!";
      private const string TXF_FILE_PROGRESS_BAR_PROMPT = "Getting your tax data from TXF file...";
      private const string TXF_FILE_NO_INFORMATION = "The selected file contains no importable tax information.\n\nPlease select a different file.";
      private const string IMPORT_DIRECTORY_KEY = "Import.Directory";
      private const string PATH_QUICKEN_RENTAL_PROPERTY_MANAGER = "\\Quicken rental Property Manager";
      private const int MAX_FILE_PATH = 255;

      public ObservableCollection<TXFFileItems> TXFFileList { get; set; }

      [DllImport("kernel32.dll")]
      private static extern int GetPrivateProfileString(String section, String key, String def, StringBuilder retVal, int size, String filePath);

      private string kTXFFileExtension = "*.txf";

      /// <summary>
      /// After GetTXFDirectoryList, this holds the first unused Import.Directory key number.
      /// AddPathToIni writes to that key.
      /// </summary>
      private int ImportTXFDirectoryNum;

      /// <summary>
      /// Constructor
      /// </summary>
      public ImportTXFSelectionViewModel()
      {
         // The env constructor does not build the list, so TXFFileList stays null there.
         GetTXFFileList();
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="env">View execution context</param>
      public ImportTXFSelectionViewModel(ViewExecutionContext env)
         : base(env)
      {
      }

      /// <summary>
      /// Gets the list of known TXF files
      /// </summary>
      private void GetTXFFileList()
      {
         ObservableCollection<TXFFileItems> newList = new ObservableCollection<TXFFileItems>();

         // The HashSet removes only exact duplicate strings. Differences in case or a trailing
         // slash still give separate entries.
         HashSet<string> TXFDirectoryList = GetTXFDirectoryList();

         foreach (string txfDirectory in TXFDirectoryList)
         {
            // Stored paths are HTML-decoded before use.
            this.AddTXFFilesToList(newList, System.Net.WebUtility.HtmlDecode(txfDirectory), kTXFFileExtension);
         }

         TXFFileList = newList;
      }

      /// <summary>
      /// Handles Browse... button clicked
      /// </summary>
      /// <returns>Selected index in the list</returns>
      public int Browse()
      {
         // In read-only contexts this returns index 0 without showing a dialog.
         if (this.ViewExecutionContext != ViewExecutionContext.ReadWrite) return 0;

         int selectedIndex = 0;
         WinForm.OpenFileDialog fileDialog = new WinForm.OpenFileDialog();
         fileDialog.Filter = TAX_TXF_FILES_FILTER;
         fileDialog.Title = TAX_TXF_FILES_PROMPT;

         // The dialog runs through the mediator. A null result is treated as cancelled.
         object dialogResult = UseCaseMeditor.CommandMediator.Publish(Commands.DialogPrompt, new CommonDialogPromptProxy(fileDialog), new EventArgs());

         if (null != dialogResult && WinForm.DialogResult.OK == (WinForm.DialogResult)dialogResult)
         {
            selectedIndex = AddTXFFiles(fileDialog.FileName);
         }

         return selectedIndex;
      }

      /// <summary>
      /// Gets the TXF files in specified path, parses them and adds to the given list
      /// </summary>
      /// <param name="list">Observable collection to which the TXF files to be added</param>
      /// <param name="path">Path from which the TXF files are retrived</param>
      internal void AddTXFFilesToList(ObservableCollection<TXFFileItems> list, string path, string fileExtenion)
      {
         try
         {
            if (!Directory.Exists(path))
               return;

            // The search covers only the folder itself, not subfolders.
            foreach (string file in Directory.GetFiles(path, fileExtenion))
            {
               TXFFileItems item = new TXFFileItems();
               item.FileName = ParseFileNameOnly(file);

               // FilePath holds the folder and FileName has no extension. DoneClicked rebuilds the
               // full path from both.
               item.FilePath = path;

               // Each listed file is read completely to find its accounting source.
               item.Source = Ioc.Resolve<IImportService>().GetTXFAccountingSource(LoadFile(file));

               string creationDate = string.Empty;
               try
               {
                  // If the date cannot be read, it is left empty and the file is still listed.
                  creationDate = File.GetCreationTime(file).ToLongDateString();
               }
               catch (Exception e)
               {
                  Logger.Instance().Warn(string.Format("Unable to get File Creation Time for {0}", file), e);
               }
               item.Date = creationDate;

               list.Add(item);
            }
         }
         catch (Exception e)
         {
            Logger.Instance().Error(string.Format("Unable to add TXF Files from {0}", path), e);
         }
      }

      /// <summary>
      /// Executes when Done button is clicked
      /// </summary>
      /// <param name="item">Selected TXF file item</param>
      public void DoneClicked(Object item)
      {
         if (this.ViewExecutionContext != ViewExecutionContext.ReadWrite) return;

         // to handle that list is empty
         TXFFileItems selectedItem = item as TXFFileItems;
         AlertEventArgs args;
         if (null == selectedItem)
         {
            args = new AlertEventArgs(TXF_FILE_SELECT_WARNING, WinForm.MessageBoxButtons.OK, WinForm.MessageBoxIcon.Warning);
            ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, args);
            return;
         }

         IImportService importService = Ioc.TryResolve<IImportService>();
         if (null == importService)
            return;

         // The list is cleared so that only the chosen file is imported.
         importService.ImportContext.ImportableIDList.Clear();

         // The path is rebuilt with a ".txf" extension, whatever the case of the extension on
         // disk.
         string fullPath = selectedItem.FilePath + "\\" + selectedItem.FileName + ".txf";

         importService.ImportContext.ImportableIDList.Add(selectedItem.FileName);

         ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, new ProgressEventArgs("import", TXF_FILE_PROGRESS_BAR_PROMPT));

         string resultCode = "kEPRC_Button4";

         ParseResults results = importService.ParseStream(LoadFile(fullPath));

         if (results.Success)
         {
            // A successful parse reports Button2 when importing to target, otherwise Button3.
            resultCode = (importService.ImportContext.ImportToTarget) ? "kEPRC_Button2" : "kEPRC_Button3";
            ActionCommand.Execute(resultCode);

            SendImportMetrics();
         }
         else
         {
            string msg;
            // An empty status message falls back to the "no importable information" text.
            if (string.IsNullOrEmpty(results.StatusMessage))
            {
               msg = TXF_FILE_NO_INFORMATION;
            }
            else
            {
               msg = results.StatusMessage;
            }
            AlertEventArgs args3 = new AlertEventArgs(msg, WinForm.MessageBoxButtons.OK, WinForm.MessageBoxIcon.Warning);
            ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, args3);
         }
      }

      /// <summary>
      /// Send the Import TXF file metrics 
      /// </summary>
      internal void SendImportMetrics()
      {
         Dictionary<string, string> metricsList = new Dictionary<string, string>();

         metricsList["ImportFrom"] = "TXF";

         ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("ImportFromTXF", metricsList));
      }
      /// <summary>
      /// Executes when Back button is clicked
      /// </summary>
      public void BackClicked()
      {
         if (this.ViewExecutionContext != ViewExecutionContext.ReadWrite) return;

         EasyStepResultCodeType resultCode = EasyStepResultCodeType.Jump;

         IImportService importService = Ioc.Resolve<IImportService>();
         // Coming from the interview returns Back. Every other case returns Jump.
         if (null != importService && null != importService.ImportContext && importService.ImportContext.FromInterview)
         {
            resultCode = EasyStepResultCodeType.Back;
         }

         IInterview interview = Ioc.Resolve<IInterview>();
         interview.SetUserControlResultCode((int)resultCode);
      }

      /// <summary>
      /// Parses file name out of the string containing file and path
      /// </summary>
      /// <param name="fileAndPath">Path and file name</param>
      /// <returns>File name</returns>
      private string ParseFileNameOnly(string fileAndPath)
      {
         return System.IO.Path.GetFileNameWithoutExtension(fileAndPath);
      }

      /// <summary>
      /// Gets the list of TXF directories to look for the TXF files
      /// </summary>
      /// <returns>List of TXF directories</returns>
      private HashSet<string> GetTXFDirectoryList()
      {
         HashSet<string> list = new HashSet<string>();

         // get the directory from which quicken exe is loaded

         StringBuilder exePath = new StringBuilder(MAX_FILE_PATH);
         // Quicken.ini is given without a folder, so Windows looks for it in the Windows
         // directory. A return of 0 means nothing was read and the entry is skipped.
         int charsRead = GetPrivateProfileString("Quicken", "ExePath", "", exePath, MAX_FILE_PATH, "Quicken.ini");

         if (charsRead > 0)
            list.Add(Path.GetDirectoryName(exePath.ToString()));

         // get the quicken install directory
         Map.Base.Config.IBaseConfiguration cfg = ConfigManager.GetConfiguration(ConfigConst.ProductConfiguration);
         string quickenInstallDir = cfg.GetString("UninstallInfo.InstDir", string.Empty);
         // This is added even when empty. AddTXFFilesToList skips folders that don't exist.
         list.Add(quickenInstallDir);

         // get the value from WntaPrefs.ini : Import.Directory1
         string importTXFDirectory = IMPORT_DIRECTORY_KEY;
         ImportTXFDirectoryNum = 1;
         string savedDirectory = ConfigManager.GetString(ConfigConst.WntaPreferences, importTXFDirectory + ImportTXFDirectoryNum.ToString(), string.Empty);

         // Keys are read as Import.Directory1, 2, and so on, stopping at the first empty one, so
         // entries after a gap are never read.
         while (savedDirectory.Length > 0)
         {
            list.Add(savedDirectory);

            ImportTXFDirectoryNum++;
            savedDirectory = ConfigManager.GetString(ConfigConst.WntaPreferences, importTXFDirectory + ImportTXFDirectoryNum.ToString(), string.Empty);
         }

         string dataBackupFileDefaultDir;
         PathFinder.TryGetAbsolutePath(CwteSpecialFolder.LocalCommonApplicationData, out dataBackupFileDefaultDir);

         // get the default datafile backup directory
         list.Add(dataBackupFileDefaultDir);

         // get the "Quicken Rental Property Manager" directory
         list.Add(dataBackupFileDefaultDir + PATH_QUICKEN_RENTAL_PROPERTY_MANAGER);

         return list;
      }

      /// <summary>
      /// Adds the TXF file specified under ImportTXFDirectoryNum key to WntaPrefs.ini
      /// </summary>
      /// <param name="path">TXF file path</param>
      private void AddPathToIni(string path)
      {
         // This relies on GetTXFDirectoryList having run first, so the key number is the next free
         // one.
         string key = IMPORT_DIRECTORY_KEY + ImportTXFDirectoryNum.ToString();

         // save selected file to WntaPrefs.ini
         ConfigManager.SetString(ConfigConst.WntaPreferences, key, path);
      }

      /// <summary>
      /// Checks whether the path of the TXF file is already available in the list
      /// </summary>
      /// <param name="path">path of the TXF file</param>
      /// <returns>True / False</returns>
      internal bool IsNewPath(string path)
      {
         // Paths are compared as exact strings. A folder with no TXF files has no items, so it
         // counts as new.
         foreach (TXFFileItems item in TXFFileList)
         {
            if (item.FilePath == path)
            {
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Finds the index of TXF item in the list by path and and name
      /// </summary>
      /// <param name="path">path of the TXF file</param>
      /// <param name="name">name of the TXF file</param>
      /// <returns>Returns the index of TXF file in the list</returns>
      internal int FindByNamePath(string path, string name)
      {
         // Returns 0 when nothing matches, which cannot be told apart from a match at the first
         // position.
         int index = 0;
         foreach (TXFFileItems item in TXFFileList)
         {
            if (item.FilePath == path && item.FileName == name)
            {
               index = TXFFileList.IndexOf(item);
               break;
            }
         }
         return index;
      }

      /// <summary>
      /// Loads TXF file from disk
      /// </summary>
      /// <param name="fileToLoad">File name with path</param>
      /// <returns>File content</returns>
      private string LoadFile(string fileToLoad)
      {
         // On a read failure this returns an empty string, which later parses as no data.
         string content = string.Empty;

         try
         {
            using (StreamReader reader = new StreamReader(fileToLoad))
            {
               content = reader.ReadToEnd();
            }
         }
         catch (Exception e)
         {
            Logger.Instance().Error("Cannot read file: " + fileToLoad, e);
         }

         return content;
      }

      /// <summary>
      /// Resolves Accounting source and validates the TXF file
      /// </summary>
      /// <param name="fileToValidate">TXF file to validate</param>
      /// <returns>Returns true if it is valid TXF file</returns>
      internal bool IsSelectedFileValid(string fileToValidate)
      {
         bool isValidFile = true;

         string acctSrce = Ioc.Resolve<IImportService>().GetTXFAccountingSource(fileToValidate);

         // An empty accounting source marks the file as invalid.
         if (acctSrce == string.Empty) // empty file
         {
            isValidFile = false;
         }
         return isValidFile;
      }

      /// <summary>
      /// Adds the TXF file to the list when browsed
      /// </summary>
      /// <param name="path">File to be added to the list</param>
      /// <returns>Index of the TXF file in the list</returns>
      internal int AddTXFFiles(string path)
      {
         string tmpName = ParseFileNameOnly(path);

         string tmpPath = System.IO.Path.GetDirectoryName(path);

         // A list the env constructor left unbuilt is built first, which also numbers the next
         // free Import.Directory key.
         if (TXFFileList == null)
            GetTXFFileList();

         /* Check new path is already there in Wntapref.ini, if not add and get new list */
         if (IsNewPath(tmpPath))
         {
            AddPathToIni(tmpPath);
         }
         // The list is rebuilt so any newly saved folder is scanned.
         GetTXFFileList();

         int selectedIndex = FindByNamePath(tmpPath, tmpName);

         return selectedIndex;
      }

      /// <summary>
      /// Represents one TXF file item
      /// </summary>
      public class TXFFileItems
      {
         /// <summary>
         /// Gets or sets the file name
         /// </summary>
         public string FileName { get; set; }

         /// <summary>
         /// Gets or sets the file created date
         /// </summary>
         public string Date { get; set; }

         /// <summary>
         /// Gets or sets the accounting source
         /// </summary>
         public string Source { get; set; }

         /// <summary>
         /// Gets or sets the file path
         /// </summary>
         public string FilePath { get; set; }
      }
   }
}
