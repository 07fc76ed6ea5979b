/*
 * Lets the user assign each imported item that can fill several form copies to one existing target
 * or to a new record, then finishes the step. The parameterless constructor reads a configuration
 * switch that picks property or activity wording and widens the row filter. It then builds one
 * MultipleRentalAccount per qualifying importable, each with a net amount and a target list framed
 * by two sentinels. ReconcileAccounts writes each chosen target index back to its importable and
 * sets the Finish result code only if every row passes. Other commands open a detail dialog or
 * jump back to the import start.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Core;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    public class QBReconcileMultipleRentalAccountsViewModel : CommandViewModelBase
    {
        /// <summary>
        /// Resolved with TryResolve in the parameterless constructor.
        /// BuildMultipleRentalAccountCollection and GetImportableDetails read the import context
        /// and item details through it.
        /// </summary>
        readonly IImportService myImportService;
        /// <summary>
        /// Placeholder shown first in every non-empty target list; ReconcileAccounts refuses to
        /// finish while any row still selects it. The parameterless constructor replaces this
        /// initial instance with one carrying the configured wording, and only that replacement
        /// goes into the lists it builds.
        /// </summary>
        readonly Target myEmptyTarget = new Target() { FormID = "Empty", FormName = "Choose an activity...", Index = -2 };
        /// <summary>
        /// Option appended last to every non-empty target list. Choosing it writes Index -1 to the
        /// importable's UserSelectedTargetIndex. The parameterless constructor replaces it the same
        /// way.
        /// </summary>
        readonly Target myCreateNewTarget = new Target() { FormID = "New", FormName = "Create a new property record", Index = -1 };

        public QBReconcileMultipleRentalAccountsViewModel() : base()
        { 
            myImportService = Ioc.TryResolve<IImportService>();

            string configSetting = "Intuit.Dalvevik.Wte.Service.Import.QuickBooks.ShowMultipleCopyReconScreenForRentalProperty";
            // False is passed as the fallback. This must be read before the sentinels and the rows
            // are built, because their text and the row filter depend on it.
            ShowReconciliationScreenForRentalProperty = ConfigManager.GetBoolean(ConfigConst.WntaConfiguration, configSetting, false);

            PotentialTargetsHeader = ShowReconciliationScreenForRentalProperty ? "Existing TurboTax Rental Properties" : "Existing TurboTax Activity";

            string defaultChooseOptions = ShowReconciliationScreenForRentalProperty ? "Choose a property..." : "Choose an activity...";
            myEmptyTarget = new Target() { FormID = "Empty", FormName = defaultChooseOptions, Index = -2 };

            string createNewRecord = ShowReconciliationScreenForRentalProperty ? "Create a new property record" : "Create a new activity record";
            myCreateNewTarget = new Target() { FormID = "New", FormName = createNewRecord, Index = -1 };

            // Runs last, so the header, the wording and both replacement sentinels are in place
            // when the rows are built.
            BuildMultipleRentalAccountCollection();
        }

        public QBReconcileMultipleRentalAccountsViewModel(ViewExecutionContext viewExecutionContext)
            : base(viewExecutionContext)
        {
            // Installs no-op commands, so the lazy getters below return these and never create the
            // command objects that the getters would otherwise build. This path does not build
            // MultipleRentalAccountCollection.
            myReconcileAccountsCommand = new RelayCommand(() => { });
            myBackCommand  = new RelayCommand(() => { });
            myImportableDetailsCommand = new RelayCommand<MultipleRentalAccount>(account => { return; });
        }

        #region properties

            /// <summary>
            /// True switches every message to property wording and admits rows whose importable has
            /// only one potential target.
            /// </summary>
            public bool ShowReconciliationScreenForRentalProperty { get; set; }
            public string PotentialTargetsHeader { get; set; }

            /// <summary>
            /// Filled once by BuildMultipleRentalAccountCollection. ReconcileAccounts walks it in
            /// order.
            /// </summary>
            public ObservableCollection<MultipleRentalAccount> MultipleRentalAccountCollection { get; set; }

            MultipleRentalAccount mySelectedMultipleRentalAccount;
            /// <summary>
            /// Raises change notification so the bound view follows the current row.
            /// </summary>
            public MultipleRentalAccount SelectedMultipleRentalAccount
            {
                get
                {
                    return mySelectedMultipleRentalAccount;
                }

                set
                {
                    mySelectedMultipleRentalAccount = value;
                    OnPropertyChanged("SelectedMultipleRentalAccount");
                }
            }

        #endregion
        
        #region private methods

        /// <summary>
        /// Example with the switch off: an importable with potential targets T1 and T2 becomes a
        /// row listing the placeholder, T1, T2 and the create-new option, with the placeholder
        /// selected. An importable with a single target is left out. With the switch on, an
        /// importable whose PotentialTargets is empty is still added, but its list stays empty and
        /// SelectedTarget stays null, so ReconcileAccounts passes over that row.
        /// </summary>
        private void BuildMultipleRentalAccountCollection()
        {
            MultipleRentalAccountCollection = new ObservableCollection<MultipleRentalAccount>();
            foreach (var importable in myImportService.ImportContext.ImportableUIList)
            {
                if (importable.HasMultipleCopyTarget &&
                   (importable.PotentialTargets != null && (ShowReconciliationScreenForRentalProperty || importable.PotentialTargets.Count > 1) ))
                {
                    double amount;
                    string description;
                    GetImportableDetails(importable, out description, out amount);

                    MultipleRentalAccount account = new MultipleRentalAccount()
                    {
                        DisplayText = description,
                        Amount = amount,
                        Importable = importable,
                        AssignableTargetCollection = new ObservableCollection<Target>()
                    };

                    foreach (Target target in importable.PotentialTargets)
                    {
                        account.AssignableTargetCollection.Add(target);
                    }
					
					if(account.AssignableTargetCollection.Count > 0) 
					{
						// sentinel target added in to show the default "Choose ..." option.
						account.AssignableTargetCollection.Insert(0, this.myEmptyTarget);

						// Adding a new blank activity record option.
						account.AssignableTargetCollection.Add(myCreateNewTarget);
						account.SelectedTarget = account.AssignableTargetCollection.First();
					}

                    MultipleRentalAccountCollection.Add(account);
                }
            }

            // With no qualifying importables, SelectedMultipleRentalAccount stays null.
            if (MultipleRentalAccountCollection.Count > 0)
            {
                SelectedMultipleRentalAccount = MultipleRentalAccountCollection[0];
            }
        }

        /// <summary>
        /// Produces the row label and net amount. The label is the trimmed description. If it ends
        /// with ':', every ':' in it becomes a space before a second trim, so "Unit A: Rent:" turns
        /// into "Unit A  Rent". The amount stays 0 when the import service returns no detail.
        /// </summary>
        private void GetImportableDetails(ImportableItem importableItem, out string description, out double netAmount)
        {
            description = importableItem.Description.Trim();

            // Remove trailing ':'.
            if (description.EndsWith(":"))
            {
                description = description.Replace(':', ' ').Trim();
            }

            // Businesses are named by viewing profit and loss. 
            // We want their net worth which is income - expense.
            netAmount = 0;
            ImportDetail details = myImportService.GetImportableDetail(importableItem.Index);
            if (details != null)
            {
                double runningTotal = 0.0;
                double temp;
                bool isInIncomeSection = false;
                bool isInExpensesSection = false;

                // Walks the detail rows in order using a two-state switch. A row whose trimmed
                // description ends with "INCOME:" starts adding, and one ending with "EXPENSES:"
                // starts subtracting. Numeric values seen before either header are ignored.
                // Example: rows INCOME:, 1200, EXPENSES:, 300 and 200 give 1200 - 300 - 200 = 700.
                for (int i = 0; i < details.ImportDetailsList.Count; ++i)
                {
                    ImportData data = details.ImportDetailsList[i];
                    string dataHeader = data.Description.Trim();

                    if (dataHeader.EndsWith("INCOME:"))
                    {
                        isInIncomeSection = true;
                        isInExpensesSection = false;
                    }
                    else if (dataHeader.EndsWith("EXPENSES:"))
                    {
                        isInIncomeSection = false;
                        isInExpensesSection = true;
                    }

                    // Values that do not parse as numbers are skipped. A header row that carries a
                    // numeric value counts in the section it opens, because the flags are set
                    // before parsing.
                    if (double.TryParse(data.Value, out temp))
                    {
                        if (isInIncomeSection) { runningTotal += temp; }
                        if (isInExpensesSection) { runningTotal -= temp; }
                    }
                }

                netAmount = runningTotal;
            }
        }
        #endregion

        #region ReconcileAccounts Command

        ICommand myReconcileAccountsCommand;
        /// <summary>
        /// Created on first read unless a constructor has already set the field.
        /// </summary>
        public ICommand ReconcileAccountsCommand
        {
            get
            {
                if (myReconcileAccountsCommand == null)
                {
                    myReconcileAccountsCommand = new RelayCommand(ReconcileAccounts);
                }
                return myReconcileAccountsCommand;
            }
        }

        /// <summary>
        /// Visits the rows in order and stops at the first row left on the placeholder, after
        /// showing an alert. Rows whose SelectedTarget or Importable is null are passed over.
        /// Target indices written for rows before a stop are kept, even though the step does not
        /// finish.
        /// </summary>
        internal void ReconcileAccounts()
        {
            bool okToProceed = true;
            
            for (int i = 0; i < MultipleRentalAccountCollection.Count; ++i)
            {
                MultipleRentalAccount account = MultipleRentalAccountCollection[i];
                if (account != null)
                {
                    if ((account.SelectedTarget != null) && (account.Importable != null))
                    {
                        Target target = account.SelectedTarget;

                        if (target == myEmptyTarget)
                        {
                            okToProceed = false;
                            ShowPendingRentalAccountsWarning();
                            break;
                        }
                        else if (target.AlreadyImported)
                        {
                            // If the user declines, no later account is visited and the import
                            // does not finish.
                            okToProceed = AskUserConfirmationForAlreadyImported();
                            if (!okToProceed)
                            {
                                break;
                            }
                        }

                        if (okToProceed)
                        {
                            // Choosing the create-new option writes its Index of -1 here, just as
                            // a real target writes its own index.
                            account.Importable.UserSelectedTargetIndex = target.Index;
                        }
                    }
                }
            }

            if (okToProceed)
            {
                // Reached only when the loop ran through without a stop, so okToProceed is still
                // true.
                IInterview interview = Ioc.Resolve<IInterview>();
                interview.SetUserControlResultCode((int)EasyStepResultCodeType.Finish);
            }
        }

        #endregion

        #region Importable Details Command

        ICommand myImportableDetailsCommand;
        /// <summary>
        /// Created on first read; it wraps ExecuteDetails in a command whose parameter is the row.
        /// </summary>
        public ICommand ImportableDetailsCommand
        {
            get
            {
                if (myImportableDetailsCommand == null)
                {
                    System.Action<MultipleRentalAccount> executeAction = new System.Action<MultipleRentalAccount>(item => { this.ExecuteDetails(item); });
                    myImportableDetailsCommand = new RelayCommand<MultipleRentalAccount>(executeAction);
                }
                return myImportableDetailsCommand;
            }
        }

        /// <summary>
        /// Opens the ImportDetails window for the row's importable index as a dialog published
        /// through the service command mediator. selectedItem and its Importable must be non-null.
        /// </summary>
        private void ExecuteDetails(MultipleRentalAccount selectedItem)
        {
            ImportDetails window = new ImportDetails(selectedItem.Importable.Index);
            WpfDialogPromptProxy dialog = new WpfDialogPromptProxy(window);
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", dialog, new EventArgs());
        }

        #endregion

        #region Back Command

        ICommand myBackCommand;
        public ICommand BackCommand
        {
            get
            {
                if (myBackCommand == null)
                {
                    myBackCommand = new RelayCommand(ExecuteBack);
                }
                return myBackCommand;
            }
        }

        /// <summary>
        /// Passes three empty strings, so the jump back carries no reference to the source row.
        /// </summary>
        internal void ExecuteBack()
        {
            string refnumber = string.Empty;    // references in source data we could use for better back navigation, but not exposed via import engine APIs today.
            string accountName = string.Empty;
            string dataType = string.Empty;

            Import.JumpBackToQBImportStart(refnumber, accountName, dataType);
        }
      
        #endregion

        /// <summary>
        /// OK-only alert published through ServiceMediator; no result is read back. The wording
        /// follows ShowReconciliationScreenForRentalProperty.
        /// </summary>
        internal void ShowPendingRentalAccountsWarning()
        {
            string message = string.Empty;
            if (ShowReconciliationScreenForRentalProperty)
            {
                message = "You have not selected a TurboTax property for all of the properties contained in your QuickBooks company file.\n\n";
                message += "Please either select an existing property or select 'Create a new property record'.";
            }
            else
            {
                message = "You have not selected a TurboTax business activity for all of the business activities contained in your QuickBooks company file.\n\n";
                message += "Please either select an existing business activity or select 'Create a new activity record'.";
            }
            AlertEventArgs args = new AlertEventArgs(message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this, args);
        }

        /// <summary>
        /// Yes/No prompt published through UseCaseMeditor, whose return value is read. The answer
        /// counts as yes only when the returned object is an AlertEventArgs with Result Yes; a null
        /// or any other response counts as no.
        /// </summary>
        internal bool AskUserConfirmationForAlreadyImported()
        {
            bool okToProceed = false;
            string message = string.Empty;
            if (ShowReconciliationScreenForRentalProperty)
            {
                message = "You have selected a TurboTax property that already contains imported information.\n\n Would you like to continue with this selection?";
            }
            else
            {
                message = "You have selected a TurboTax business activity that already contains imported information.\n\n Would you like to continue with this selection?";
            }

            AlertEventArgs args = new AlertEventArgs(message, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

            AlertEventArgs response = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", null, args) as AlertEventArgs;
            if (response != null && response.Result == DialogResult.Yes)
            {
                okToProceed = true;
            }

            return okToProceed;
        }
    }
}
