/*
 * Lists the TXF files the interview offers for import and reports the user's choice back. The list
 * comes from one '^'-separated string read from the interview. Browse sends a browse request to
 * the interview, re-reads the list and returns the index of the interview's default file. The
 * selection command writes the chosen file's full path back.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using System.IO;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Import
{
    public class ImportTXFSelectionViewModel : CommandViewModelBase
    {
        #region prase TXT items
        /// <summary>
        /// One row of the file list; FileName is derived from FilePath, and the other three values
        /// come straight from the data string.
        /// </summary>
        public class TXFFileItems
        {
            public string FileName { get; set; } 
            public string Date { get; set; }
            public string Source { get; set; }
            public string FilePath { get; set; }
        }
        #endregion

        #region Constants
        /// <summary>
        /// Keys for the interview's easy step values used for the file list, the default file, the
        /// browse request and the selection.
        /// </summary>
        private const string kGetTXFFile = "Import.GetTXFFileList";
        private const string kGetDefaultTXFFile = "Import.GetDefaultTXFFile";
        private const string kBrowserTXFFile = "Import.BrowseTXFFile";
        private const string kSetTXFFile = "Import.SetTXFFile";
        #endregion

        #region Commands
        private RelayCommand<object> mySelectedItemChangedCommand;
        #endregion
        
        #region constructor
        /// <summary>
        /// default constructor
        /// </summary>
        public ImportTXFSelectionViewModel()
        {
            TXFFileList = GetTXFFileList();
        }
        #endregion

        #region properties
        public ObservableCollection<TXFFileItems> TXFFileList { get; set; }
        #endregion
      
        #region Private methods
        private ObservableCollection<TXFFileItems> GetTXFFileList()
        {
            ObservableCollection<TXFFileItems> txfFileList = new ObservableCollection<TXFFileItems>();
            string TXFFilDataList = Ioc.Resolve<IInterview>().GetEasyStepValue(kGetTXFFile);
            if (!string.IsNullOrEmpty(TXFFilDataList))
            {
                // the TXFFilDataList holds the files delimited by carrot (^)
                // Files are comma sepparated lists with each item in the following order:
                //      1. Path \ file name
                //      2. Date
                //      3. Source
                string[] fileEntries = TXFFilDataList.Split('^');
                foreach (string item in fileEntries)
                {
                    // Empty entries, such as one left by a trailing '^', are skipped.
                    if (item != null && item.Length > 0)
                    {
                        string[] fileFields = item.Split(',');
                        // At least three comma fields are needed, and extra fields are ignored.
                        // For "C:\in\a.txf,d1,Bank^C:\in\b.txf,d2" only a.txf is listed, because
                        // the second entry has two fields.
                        if (fileFields != null && fileFields.Length > 2 && fileFields[2] != null)
                        {
                            TXFFileItems tmpTXFFileItems = new TXFFileItems();
                            tmpTXFFileItems.FilePath = fileFields[0];  //FilePath
                            tmpTXFFileItems.Date = fileFields[1]; //Date
                            tmpTXFFileItems.Source = fileFields[2];    //Source
                            // The display name drops folder and extension: C:\in\a.txf shows as a.
                            tmpTXFFileItems.FileName = ParseFileNameOnly(tmpTXFFileItems.FilePath);
                            txfFileList.Add(tmpTXFFileItems);
                        }

                    }
                }
            }
            return txfFileList;
        }
        public int  Browse()
        {
            // Returned when the default file is not in the list or the list is empty, so the first
            // row is selected in those cases.
            int selectedindex = 0;
            // The browse request is sent first and the list is read again afterwards, so the
            // returned index refers to the reloaded list.
            Ioc.Resolve<IInterview>().SetEasyStepValue(kBrowserTXFFile, "");
            TXFFileList = GetTXFFileList();
            string defaultTXFfile = Ioc.Resolve<IInterview>().GetEasyStepValue(kGetDefaultTXFFile);

            for (int i = 0; i < TXFFileList.Count; i++)
            {
                TXFFileItems file = TXFFileList[i];
                // Paths compare exactly and case-sensitively; the first match wins.
                if (file.FilePath == defaultTXFfile)
                {
                    selectedindex = i;
                    break;
                }
            }
            return selectedindex;
        }
        #endregion
        #region Command Properties
        public ICommand SelectedItemChangedCommand
        {
            get
            {
                if (mySelectedItemChangedCommand == null)
                {
                    mySelectedItemChangedCommand = new RelayCommand<object>(o => ExecuteSelectedItemChanged(o));
                }
                return mySelectedItemChangedCommand;
            }
        }
        #endregion

        #region Private

        /// <summary>
        /// Handles the execution of selected item changed command
        /// </summary>
        /// <param name="item">Selected file item</param> 

        private void ExecuteSelectedItemChanged(object item)
        {
            // Parameters that are not TXFFileItems, including null, are ignored.
            TXFFileItems tmpItem = item as TXFFileItems;
            if (tmpItem != null)
            {
                if (Logger.Instance().IsDebugEnabled()) Logger.Instance().Debug(string.Format("Selected item changed Name: {0}", tmpItem.FilePath));
                Ioc.Resolve<IInterview>().SetEasyStepValue(kSetTXFFile, tmpItem.FilePath);
            }
        }
        private string ParseFileNameOnly(string fileAndPath)
        {
            return Path.GetFileNameWithoutExtension(fileAndPath);
        }
        #endregion
    }
}
