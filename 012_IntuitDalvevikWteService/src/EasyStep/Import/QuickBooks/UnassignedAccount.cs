/*
 * Wraps one account for a reconciliation screen, together with the tax lines it may take and the
 * chosen line, and raises change notification for both. Selecting the entry with ID -3, or
 * changing away from it, opens a dialog listing every assignable tax line. The dialog's outcome
 * replaces the list and decides the selection.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    public class UnassignedAccount : ViewModelBase
    {
        public Account QBAccount { get; set; }

        ObservableCollection<TaxLine> assignableTaxLineCollection;
        public ObservableCollection<TaxLine> AssignableTaxLineCollection
        {
            get { return assignableTaxLineCollection; }
            set 
            { 
                assignableTaxLineCollection = value;
                OnPropertyChanged("AssignableTaxLineCollection");
            }
        }

        TaxLine selectedTaxLine;
        public TaxLine SelectedTaxLine
        {
            get { return selectedTaxLine; }
            set 
            {
                // Any assignment made while either the current or the new line has ID -3 goes
                // through the dialog. On this path, value itself is never stored.
                if ((selectedTaxLine != null && selectedTaxLine.ID == -3
                     || (value != null && value.ID == -3)))
                {
                    QBShowAllTaxLines qbShowAllTaxLines = new QBShowAllTaxLines();
                    QBShowAllTaxLinesViewModel qbShowAllTaxLinedVM = new QBShowAllTaxLinesViewModel();
                    qbShowAllTaxLines.DataContext = qbShowAllTaxLinedVM;
                    WpfDialogPromptProxy dialog = new WpfDialogPromptProxy(qbShowAllTaxLines);
                    object retVal = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", dialog, new EventArgs());
                    // A null dialog result leaves both the list and the selection unchanged.
                    if (retVal != null)
                    {
                        ObservableCollection<TaxLine> localAssignableTaxLineCollection = new ObservableCollection<TaxLine>();
                        localAssignableTaxLineCollection = qbShowAllTaxLinedVM.AllAssignableTaxLineCollection;
                        // The placeholder line is inserted at the front of the dialog view model's
                        // own collection, and that collection becomes the new list.
                        localAssignableTaxLineCollection.Insert(0, QBReconcileUnassignedAccountsViewModel.myEmptyTaxLine);
                        AssignableTaxLineCollection = localAssignableTaxLineCollection;

                        bool dialogResult = (bool)retVal;
                        // On true, the dialog's chosen line is matched by ID in the new list, and
                        // the previous selection stays if nothing matches. True with no line
                        // chosen, or false, selects the placeholder.
                        if (dialogResult)
                        {
                            if (qbShowAllTaxLinedVM.IsTaxLineSelected)
                            {
                                TaxLine tl = localAssignableTaxLineCollection.FirstOrDefault(i => i.ID == qbShowAllTaxLinedVM.SelectedTaxLine.ID);
                                if (tl != null)
                                {
                                    selectedTaxLine = tl;
                                }
                            }
                            else
                            {
                                selectedTaxLine = QBReconcileUnassignedAccountsViewModel.myEmptyTaxLine;
                            }
                        }
                        else
                        {
                            selectedTaxLine = QBReconcileUnassignedAccountsViewModel.myEmptyTaxLine;
                        }
                    }
                }
                else
                {
                    selectedTaxLine = value;
                }
                // Raised on every assignment, even when the selection did not change.
                OnPropertyChanged("SelectedTaxLine");
            }
        }

        /// <summary>
        /// When importing a rollup item
        /// we cannot map individually, instead
        /// the aggregate value is used as the answer
        /// </summary>
        public double AggregateAmount { get; set; }
    }
}
