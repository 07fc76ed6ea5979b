/*
 * Builds the list of accounting import sources from IImportInterop and records the user's choice
 * for the import service. Each dictionary key becomes a list item, and the Quicken and QuickBooks
 * entries get their supported years appended to the display name. Done stores the chosen key's
 * dictionary value as ImportContext.SelectedSourceID and runs the Done action, but only under the
 * NewTaxProfileInterview context. Back removes a history entry and reports kESRC_NEXT to the
 * interview.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Map.Logging;
using System.Diagnostics.CodeAnalysis;
using Intuit.Dalvevik.Wte.Kernel.Core;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    public class ImportSourceSelectionViewModel : CommandViewModelBase
    {

        /// <summary>
        /// Fixed year shown as the newest Quicken year in the display name.
        /// </summary>
        public string CY4Digit
        {
            get
            {
                return "2023";
            }
        }
        
        /// <summary>
        /// Number of years before 2024 offered for QuickBooks: 2024 - 2 gives the range 2022 -
        /// 2024.
        /// </summary>
        private const int supportYearRangeForQuickbooksImport = 2;


        private const string kGetSourceList = "Import.SourceList";
        private const string kSetSourceIndex = "Import.SourceIndex";

        private System.Windows.Input.ICommand myBackCommand;

        /// <summary>
        /// As a field initializer, this is resolved before either constructor body calls
        /// BuildSourceList. Keys are the names listed; values are the source IDs stored on Done.
        /// </summary>
        private Dictionary<string, string> myDictionary = Ioc.Resolve<IImportInterop>().GetSourceByType(ImportSourceType.Accounting);
     
        private List<SourceListItem> mySourceList = new List<SourceListItem>();

        public ImportSourceSelectionViewModel()
        {
            BuildSourceList();
        }

        /// <summary>
        /// This constructor builds the source list, and its Back command does nothing.
        /// </summary>
        public ImportSourceSelectionViewModel(ViewExecutionContext env) : base(env)
        {
            BuildSourceList();
            myBackCommand = new RelayCommand(() => { return; });
        }

    
        private void BuildSourceList()
        {
            List<SourceListItem> myL = new List<SourceListItem>();

            foreach (string s in myDictionary.Keys)
            {
                SourceListItem myTempSource = new SourceListItem();
                myTempSource.Name = s;
                myTempSource.ScreenDisplayName = s;

                // Quicken is displayed as Quicken(2023, 2022, 2021), with no space before the
                // parenthesis.
                if (s == "Quicken")
                {
                    myTempSource.ScreenDisplayName += "(" + CY4Digit +", 2022, "+(2021).ToString() + ")";
                }

                if(s=="QuickBooks")
                {

                    string firstYear = "";
                    // Worked through: int.Parse("2024") - 2 = 2022, so QuickBooks is displayed as
                    // QuickBooks(2022 - 2024).
                    firstYear = (int.Parse("2024") - supportYearRangeForQuickbooksImport).ToString();
                        myTempSource.ScreenDisplayName += "(" + firstYear + " - 2024)";
                }
                
                myL.Add(myTempSource);
            }

            // Assigning through the property raises the SourceList change notification.
            SourceList = myL;
        }

        public List<SourceListItem> SourceList
        {
            get { return mySourceList; }
            set { mySourceList = value; OnPropertyChanged("SourceList"); }
        }

        public void DoneClicked(object item)
        {

            // Under any other execution context, Done does nothing, not even the empty-selection
            // warning.
            if (this.ViewExecutionContext != ViewExecutionContext.NewTaxProfileInterview)
            {
                return;
            }

            SourceListItem _Item = item as SourceListItem;

           
            if (_Item == null)
            {
                AlertEventArgs alertArgs = new AlertEventArgs("Please select a source to Import from...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, alertArgs);
                return;
            }
            
            // Item names come from the dictionary keys, so the lookup finds the item's source ID.
            string nextValue = myDictionary[_Item.Name];

            IImportService _import_svc = Ioc.Resolve<IImportService>();
            if(_import_svc!=null && _import_svc.ImportContext != null)
            {
                _import_svc.ImportContext.SelectedSourceID = nextValue;
            }


            ActionCommand.Execute(DictionaryTable.kEPRC_Done);
        }

        public System.Windows.Input.ICommand BackCommand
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
            IEasyStepInterop easyStepInterop = Ioc.TryResolve<IEasyStepInterop>();
            // Removes the AccountingSourceSelection step of easystep\EP_IMPORT.xml from the
            // EasyStep history, then returns kESRC_NEXT to the interview.
            easyStepInterop.History.EatHistory(new EZStepLocation("easystep\\EP_IMPORT.xml", "AccountingSourceSelection"));
            Ioc.Resolve<IInterview>().SetUserControlResultCode((int)EasyStepResultCodeType.kESRC_NEXT);
        }
    }
}
