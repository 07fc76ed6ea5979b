/*
 * Builds the review list for accounts of an imported accounting file that have no tax line yet,
 * and applies the user's choices. The AccountsToReconcile constructor chooses which accounts
 * QBImportUtil supplies. BuildUnassignedAccountCollection wraps each account in an
 * UnassignedAccount whose choice list holds the shared placeholder first, the synonym finder's
 * suggestions next and the show-all entry last. ReconcileAccounts refuses to go on while any
 * account still has no real choice; after that it writes every choice back to its Account and
 * hands the interview the Finish result code. The commands are created on first read, except under
 * the context constructor, which fixes them to no-ops.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Core;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    /// <summary>
    /// The accounts of the accounting file that still lack a tax line, each with the tax lines it can
    /// be given: the synonym table's suggestions between the "Select tax line" entry and the entry
    /// that opens the full list.
    /// </summary>
    public class QBReconcileUnassignedAccountsViewModel : CommandViewModelBase
    {
        /// <summary>
        /// Shared by every account's list (UnassignedAccount falls back to this same instance).
        /// </summary>
        public static readonly TaxLine myEmptyTaxLine = new TaxLine() { ID = QBImportConstants.TaxLineSelectTaxline, Name = "Select tax line" };
        /// <summary>
        /// One static instance, appended last to every account's list after any suggestions.
        /// </summary>
        static readonly TaxLine myShowAllTaxLine = new TaxLine() { ID = QBImportConstants.TaxLineIDNeedMoreOptions, Name = "Show all tax lines..." };

        /// <summary>
        /// The collection is built here, but the command fields are left null, so the getters bind
        /// ReconcileAccounts and ExecuteBack on first read.
        /// </summary>
        public QBReconcileUnassignedAccountsViewModel(AccountsToReconcile accountsToReconcile) : base()
        {
            BuildUnassignedAccountCollection(accountsToReconcile);
        }

        /// <summary>
        /// This overload builds no account collection and sets every command to a no-op.
        /// </summary>
        public QBReconcileUnassignedAccountsViewModel(ViewExecutionContext viewExecutionContext)
            : base(viewExecutionContext)
        {
            // An empty collection means bindings and Count checks never meet null.
            UnassignedAccountCollection = new ObservableCollection<UnassignedAccount>();
            // Once these fields are set, the lazy getters return the no-ops and never bind to
            // ReconcileAccounts or ExecuteBack.
            myReconcileAccountsCommand = new RelayCommand(() => { });
            myBackCommand = new RelayCommand(() => { });
        }

        #region properties

        public ObservableCollection<UnassignedAccount> UnassignedAccountCollection { get; set; }

        UnassignedAccount mySelectedUnassignedAccount;
        /// <summary>
        /// The setter raises a change notification so that the view's selected row follows the
        /// value.
        /// </summary>
        public UnassignedAccount SelectedUnassignedAccount
        {
            get { return mySelectedUnassignedAccount; }
            set
            {
                mySelectedUnassignedAccount = value;
                OnPropertyChanged("SelectedUnassignedAccount");
            }
        }

        #endregion

        private void BuildUnassignedAccountCollection(AccountsToReconcile accountsToReconcile)
        {
            IList<Account> accounts;
            // MatchingTaxLinesAvailable loads the accounts that need review and
            // UnableToAutomaticallyAssign loads those that need input. Any other value loads the
            // accounts whose tax line assignment is still pending.
            switch (accountsToReconcile)
            {
                case AccountsToReconcile.MatchingTaxLinesAvailable:
                    accounts = QBImportUtil.GetUnassignedAccountsThatNeedUserReview();
                    break;
                case AccountsToReconcile.UnableToAutomaticallyAssign:
                    accounts = QBImportUtil.GetUnassignedAccountsThatNeedUserInput();
                    break;
                default:
                    accounts = QBImportUtil.GetAccountsWithPendingTLA();
                    break;
            }

            UnassignedAccountCollection = new ObservableCollection<UnassignedAccount>();
            // Resolved once, then reused for every account in the loop.
            IQBConnector connector = Ioc.TryResolve<IImportService>().QBConnector;
            // The form set id is passed to the synonym lookup, so the suggestions follow the
            // return's primary form.
            string formsetID = EasyStepActions.GetPrimaryTaxForm();
            // A null list is treated as empty. That leaves the collection empty and no account
            // selected.
            foreach (Account account in accounts ?? new List<Account>())
            {
                // Every list starts with the shared placeholder at index 0, which
                // ReconcileAccounts later recognises by its ID.
                ObservableCollection<TaxLine> taxLines = new ObservableCollection<TaxLine>() { myEmptyTaxLine };
                // Without a synonym finder, the list holds only the placeholder and the show-all
                // entry.
                if (connector.TaxLineSynonymFinder != null)
                {
                    foreach (TaxLine synonym in connector.TaxLineSynonymFinder.GetSynonymTaxLines(account, formsetID))
                    {
                        taxLines.Add(synonym);
                    }
                }
                // With two suggestions the list becomes [placeholder, s1, s2, show-all]; Count is
                // 4, which is more than 2, so s1 is preselected below. With no suggestions Count
                // is 2 and the placeholder stays selected.
                taxLines.Add(myShowAllTaxLine);

                // A suggested tax line is preselected for review; with none the user must choose.
                UnassignedAccount unassignedAccount = new UnassignedAccount()
                {
                    QBAccount = account,
                    AggregateAmount = account.Amount,
                    AssignableTaxLineCollection = taxLines,
                    SelectedTaxLine = taxLines.Count > 2 ? taxLines[1] : myEmptyTaxLine
                };
                UnassignedAccountCollection.Add(unassignedAccount);
            }

            // The first account is selected so the view opens on a row. Nothing is selected when
            // the collection is empty.
            if (UnassignedAccountCollection.Count > 0)
            {
                SelectedUnassignedAccount = UnassignedAccountCollection[0];
            }
        }

        #region ReconcileAccounts Command

        ICommand myReconcileAccountsCommand;
        public ICommand ReconcileAccountsCommand
        {
            get
            {
                // Created only once; later reads return the same command.
                if (myReconcileAccountsCommand == null)
                {
                    myReconcileAccountsCommand = new RelayCommand(ReconcileAccounts);
                }
                return myReconcileAccountsCommand;
            }
        }

        /// <summary>
        /// An account still on "Select tax line" stops with a warning and nothing is assigned;
        /// otherwise each account takes its chosen tax line as one assigned here.
        /// </summary>
        internal void ReconcileAccounts()
        {
            // The check compares IDs, not instances, so any tax line that carries the
            // placeholder's ID counts as unselected, and so does null. An empty collection passes
            // and finishes at once.
            if (UnassignedAccountCollection.Any(account => account.SelectedTaxLine == null || account.SelectedTaxLine.ID == myEmptyTaxLine.ID))
            {
                AlertEventArgs args = new AlertEventArgs("You have not selected a tax line for all of the accounts contained in your QuickBooks company file.\n\nPlease select a tax line for each account.",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // The alert goes out through the command mediator. The return that follows leaves
                // every account untouched, so a choice is never applied to only some of the
                // accounts.
                ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this, args);
                return;
            }

            // Reached only after the whole collection has passed the check. Each Account takes its
            // chosen line and is flagged as assigned in this program.
            foreach (UnassignedAccount account in UnassignedAccountCollection)
            {
                account.QBAccount.TaxLine = account.SelectedTaxLine;
                account.QBAccount.TLAWasDoneInTurboTax = true;
            }

            // The Finish code is set last, after every account has been written.
            Ioc.Resolve<IInterview>().SetUserControlResultCode((int)EasyStepResultCodeType.Finish);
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

        internal void ExecuteBack()
        {
            // Goes back to the start of the import with three empty arguments. No choices are
            // applied.
            Import.JumpBackToQBImportStart(string.Empty, string.Empty, string.Empty);
        }

        #endregion
    }
}
