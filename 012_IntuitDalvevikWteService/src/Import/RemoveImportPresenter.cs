using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    public class RemoveImportPresenter : INotifyPropertyChanged
    {
        private ImportData myToBeRemovedData;
        private IImportService myImport;
        private Control myImportControl;
        private EasyStepResultCodeType myResultCode;
        /// <summary>
        /// Event used to refresh the ImportView.
        /// </summary>
        public event EventHandler<EventArgs> RefreshImportView = delegate { };
        public RemoveImportPresenter()
        {
            // Subscribes to a static event; each refresh is relayed through RefreshImportView.
            Intuit.Dalvevik.Wte.Service.Import.ImportService.RefreshImportData += new EventHandler<EventArgs>(ImportService_RefreshImportData);
        }
        /// <summary>
        /// Method used to refresh the import data from import service and 
        /// pass it on to the remove import view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ImportService_RefreshImportData(object sender, EventArgs e)
        {
            // The empty delegate given at declaration lets this be raised with no subscribers.
            RefreshImportView(this, new EventArgs());
        }
        public ImportData ToBeRemovedData
        {
            get
            {
                return myToBeRemovedData;
            }
            set
            {
               myToBeRemovedData = value;
            }
        }

        public IImportService ImportService
        { 
            get 
            {
               // Falls back to the shared ImportService.Instance until a service is assigned.
               // DisplaySummaryScreen hands this presenter's service to the new screen.
               if (myImport == null)
               {
                  myImport = Intuit.Dalvevik.Wte.Service.Import.ImportService.Instance;
               }
               return myImport;
            } 
            set
            {
               myImport = value;
            }
        }
        /// <summary>
        /// Gets or Sets the Import Control
        /// </summary>
        public Control ImportControl
        {
            get
            {
                return myImportControl;
            }
            set
            {
                myImportControl = value;
                // Raised on every assignment under the name EasyStepView, not ImportControl.
                // PropertyChanged starts with an empty delegate, so no null check is needed.
                PropertyChanged(this, new PropertyChangedEventArgs("EasyStepView"));
            }
        }
        /// <summary>
        /// Gets or Sets the result code.
        /// </summary>
        public EasyStepResultCodeType ResultCode
        {
            get
            {
                return myResultCode;
            }
            set
            {
                myResultCode = value;
                // Also raised on every assignment, under the name EasyStepResultCode.
                PropertyChanged(this, new PropertyChangedEventArgs("EasyStepResultCode"));
            }
        }
        /// <summary>
        /// Gets the import source account list. This list contains all the data related to Account - category and amounts.
        /// </summary>
        public ICollection<ImportSourceAccounts> ImportSourceAccountList
        {
            get
            {
                // Each read parses every account again, in place, from its Description strings.
                // Repeated reads therefore give the same values.
                ICollection<ImportSourceAccounts> ImportSourceAccounts = ImportService.ImportSourceAccountList;
                foreach (ImportSourceAccounts account in ImportSourceAccounts)
                {
                    SetAccountProperties(account);
                }
                return ImportSourceAccounts;
            }
        }

        private void SetAccountProperties(ImportSourceAccounts account)
        {
            //Separate FileType and FileName
            string[] tempStrings = account.Description.Split(':');
            // Example: "CSV:bank.csv" gives FileType CSV and FileName bank.csv. With no colon,
            // FileType is the whole description and FileName is left as it was. With more colons,
            // only the second piece is kept.
            account.FileType = tempStrings[0];
            if (tempStrings.Length > 1)
                account.FileName = tempStrings[1];

            if (account.ImportableInstanceRefList != null)
            {
                //Separate Category and Amount
                foreach (ImportableInstanceRefs refs in account.ImportableInstanceRefList)
                {
                    // Example: "Wages$1200" gives Category Wages and Amount 1200.00, while
                    // "Interest$45.5" keeps 45.5 as it is. Without a '$', Amount is left
                    // unchanged. With several, only the text between the first two is kept.
                    tempStrings = refs.Description.Split('$');

                    refs.Category = tempStrings[0];
                    if (tempStrings.Length > 1)
                    {
                        // Add .00 when the amount has no decimal part
                        if (!tempStrings[1].Contains("."))
                        {
                            StringBuilder amount = new StringBuilder();
                            amount.AppendFormat("{0}.00", tempStrings[1]);
                            refs.Amount = amount.ToString();
                        }
                        else
                        {
                            refs.Amount = tempStrings[1];
                        }
                    }
                }
            }
        }
        public void RemoveSelectedImport()
        {
            ImportData selectedAccount = ToBeRemovedData;
            // Only the two ImportData kinds handled here are removed; null or any other kind does
            // nothing.
            if (selectedAccount is ImportSourceAccounts)
            {
                ImportSourceAccounts transactionalAccount = selectedAccount as ImportSourceAccounts;
                // The service removes the account first, then the local collection is updated.
                ImportService.RemoveSourceAccount(transactionalAccount);
                ImportSourceAccountList.Remove(transactionalAccount);
                return;
            }

            if (selectedAccount is ImportableInstanceRefs)
            {
                ImportableInstanceRefs instanceditem = selectedAccount as ImportableInstanceRefs;
                // The parent is read before the service removes the entry.
                ImportSourceAccounts itemsAccount = instanceditem.ParentSourceAccount;
                ImportService.RemoveInstanceRef(instanceditem);
                itemsAccount.ImportableInstanceRefList.Remove(instanceditem);
            }
        } 
        /// <summary>
        /// Jumps to the Interview Screen willing to add more screens
        /// </summary>
        public void JumpToInterviewScreen(string importNavigate)
        {
            // The values passed here are importagain and importdone.
            ImportService.SetImportStatus(importNavigate);
        }
        #region  Display Screen Handling Methods
        /// <summary>
        /// Trigger delete confirmation screen only when you get the ImportData.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        internal void OnDeleteConfirmation(object sender, EventArgs args)
        {
            // Reads the selection from the sending summary screen's own presenter, so sender must
            // be an ImportSummaryScreen. With nothing selected, no confirmation screen is shown.
            ImportData removeImportData=((ImportSummaryScreen)sender).ImportPresenter.ToBeRemovedData;
            if (removeImportData != null)
            {
                DisplayDeleteConfirmationScreen(removeImportData);
            }
        }
        /// <summary>
        /// Trigger the Summary screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        internal void OnSummaryScreen(object sender, EventArgs args)
        {                
            DisplaySummaryScreen();
        }
        /// <summary>
        /// Implements Delete confirmation screen.
        /// </summary>
        /// <param name="removeImportData">ImportData to remove</param>
        internal void DisplayDeleteConfirmationScreen(ImportData removeImportData)
        {
            DeleteConfirmationScreen importControl = new DeleteConfirmationScreen();
            // The new screen's own presenter carries the item to delete. Returning to the summary
            // goes through OnSummaryScreen.
            importControl.ImportPresenter.ToBeRemovedData = removeImportData;
            if (importControl != null)
            {
                importControl.NavigateSummaryScreen += new EventHandler<EventArgs>(OnSummaryScreen);
            }
            // Assigning ImportControl raises the EasyStepView change for listeners.
            ImportControl = importControl;
        }
        /// <summary>
        /// Implements the summary screen.
        /// </summary>
        internal void DisplaySummaryScreen()
        {
            ImportSummaryScreen importControl = new ImportSummaryScreen();
            // Shares this presenter's import service so the summary lists the same data.
            importControl.ImportPresenter.ImportService = ImportService;
            if (importControl != null)
            {
                importControl.DeleteConfirmation += new EventHandler<EventArgs>(OnDeleteConfirmation);
                importControl.BackScreen += new EventHandler<EventArgs>(OnBackScreen);
                importControl.ContinueScreen += new EventHandler<EventArgs>(OnContinueScreen);
                importControl.ImportMoreScreen += new EventHandler<EventArgs>(OnImportMoreScreen);
            }
            ImportControl = importControl;
        }
        /// <summary>
        /// Trigger the Import screen 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImportMoreScreen(object sender, EventArgs e)
        {
            // Import status is set before ResultCode, so it is already recorded when ResultCode
            // listeners are notified.
            JumpToInterviewScreen("importagain");
            ResultCode = EasyStepResultCodeType.RE_ENTRY;         
        }
        /// <summary>
        /// Trigger the Interview screen to jump to qualifynextscreen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnContinueScreen(object sender, EventArgs e)
        {                
            JumpToInterviewScreen("importdone");   
            ResultCode = EasyStepResultCodeType.CONTINUE_SURVEY;            
        }
        /// <summary>
        /// Trigger the Interview screen to jump to backscreen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBackScreen(object sender, EventArgs e)
        {
            // Going back sets no import status, only the result code.
            ResultCode = EasyStepResultCodeType.INTUIT_BACK;                  
        }
        #endregion  Display Screen Handling Methods

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #endregion
    }
}
