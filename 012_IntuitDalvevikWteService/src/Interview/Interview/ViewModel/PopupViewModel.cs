/*
 * Builds the choices from popup.ItemList, numbering them from 0 in list order, and starts with the
 * choice whose index matches the engine's ListGetSelection for the core id. Setting SelectedItem
 * writes the index back with ListPutSelection and raises change notification. It also re-runs
 * every registered PopupConditionEvaluator with the new index, or -1 when nothing is selected.
 * Each evaluator compares that index with its condition to decide whether its toggle panel shows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// The choices of an interview popup or list box and the one selected, which the interview
    /// engine keeps as a list selection under the control's core id. Toggle panels that depend on
    /// the selection are told when it changes.
    /// </summary>
    public class PopupViewModel : ViewModelBase
    {
        private readonly List<PopupConditionEvaluator> myToggleEvaluators = new List<PopupConditionEvaluator>();
        private readonly ObservableCollection<Item> myItems = new ObservableCollection<Item>();
        private Item mySelectedItem;
        private RelayCommand<object> mySelectedItemChangedCommand;
        private RelayCommand<object> myTabPressedCommand;

        /// <summary>One choice: its text and its index in the engine's list.</summary>
        public class Item
        {
            public string Name { get; set; }
            public int Index { get; set; }
        }

        public PopupViewModel(Popup popup, int coreControlId, string field)
        {
            CoreControlId = coreControlId;
            Field = field;
            // A three-choice popup gets indexes 0, 1 and 2, the positions that ListPutSelection
            // later receives.
            int index = 0;
            foreach (string text in popup.ItemList)
            {
                myItems.Add(new Item { Name = text, Index = index++ });
            }

            IInterview interview = Ioc.TryResolve<IInterview>();
            // With no engine the selection is -1, which no choice has, so the start is null; an
            // engine selection outside 0 to count-1 also leaves it null.
            int selection = interview == null ? -1 : interview.ListGetSelection(coreControlId);
            // This sets the field rather than SelectedItem, so nothing is written back to the
            // engine and no evaluator runs while the view model is being built.
            mySelectedItem = myItems.FirstOrDefault(i => i.Index == selection);
        }

        public int CoreControlId { get; private set; }

        public string Field { get; private set; }

        public ObservableCollection<Item> Items
        {
            get { return myItems; }
        }

        /// <summary>The longest choice, which sets the control's width.</summary>
        public string MaxText
        {
            // Null names count as empty, and an empty list gives an empty string.
            // OrderByDescending is stable, so among choices of equal length the first in list
            // order wins.
            get { return myItems.Select(i => i.Name ?? string.Empty).OrderByDescending(n => n.Length).FirstOrDefault() ?? string.Empty; }
        }

        public Item SelectedItem
        {
            get { return mySelectedItem; }
            set
            {
                // Re-selecting the current choice returns here, so the engine is not written and
                // the toggles are not re-evaluated.
                if (mySelectedItem == value)
                {
                    return;
                }

                mySelectedItem = value;
                IInterview interview = Ioc.TryResolve<IInterview>();
                // A null selection is stored and announced but not written to the engine, which
                // keeps its previous selection while the evaluators get -1.
                if (interview != null && value != null)
                {
                    interview.ListPutSelection(CoreControlId, value.Index);
                }

                OnPropertyChanged("SelectedItem");
                UpdateToggleEvaluators();
            }
        }

        public ICommand SelectedItemChangedCommand
        {
            get
            {
                if (mySelectedItemChangedCommand == null)
                {
                    // An argument that is not an Item, null included, falls back to the current
                    // SelectedItem, which the equality check turns into a no-op.
                    mySelectedItemChangedCommand = new RelayCommand<object>(o => SelectedItem = o as Item ?? SelectedItem);
                }

                return mySelectedItemChangedCommand;
            }
        }

        /// <summary>Tab in the open drop-down takes the focused choice.</summary>
        public ICommand TabPressedCommand
        {
            get
            {
                if (myTabPressedCommand == null)
                {
                    // This uses the same fallback, so a non-Item argument changes nothing.
                    myTabPressedCommand = new RelayCommand<object>(o => SelectedItem = o as Item ?? SelectedItem);
                }

                return myTabPressedCommand;
            }
        }

        public void AddToggleEvaluator(PopupConditionEvaluator evaluator)
        {
            myToggleEvaluators.Add(evaluator);
            // A new evaluator is evaluated at once, so its panel matches the current selection
            // before any change.
            evaluator.Evaluate(mySelectedItem == null ? -1 : mySelectedItem.Index);
        }

        private void UpdateToggleEvaluators()
        {
            foreach (PopupConditionEvaluator evaluator in myToggleEvaluators)
            {
                evaluator.Evaluate(mySelectedItem == null ? -1 : mySelectedItem.Index);
            }
        }
    }

    /// <summary>
    /// Whether a toggle panel under a popup shows: with "Equal" when the selected index is the
    /// condition, otherwise when it is not.
    /// </summary>
    public class PopupConditionEvaluator : ViewModelBase
    {
        private readonly string myEvalType;
        private readonly int myCondition;
        private bool myTogglePanelVisible;

        public PopupConditionEvaluator(string evalType, int condition)
        {
            myEvalType = evalType;
            myCondition = condition;
        }

        public bool TogglePanelVisible
        {
            get { return myTogglePanelVisible; }
            set
            {
                myTogglePanelVisible = value;
                OnPropertyChanged("TogglePanelVisible");
            }
        }

        public void Evaluate(int selectedIndex)
        {
            // With condition 2 and "Equal", the panel shows only at index 2. Any other type,
            // compared case-sensitively, shows it at every index but 2, including -1.
            bool equal = selectedIndex == myCondition;
            TogglePanelVisible = myEvalType == "Equal" ? equal : !equal;
        }
    }
}
