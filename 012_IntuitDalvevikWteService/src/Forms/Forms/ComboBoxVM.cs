/*
 * Presents one form field as a drop-down list. Each pick-list pair becomes a PopupItem, and
 * choosing an entry pushes its key to the form interaction model after an edit check, which can
 * prompt the user to override a calculated value. Changes made elsewhere arrive as weak
 * field-value events. The handler filters them down to this field and element, then reselects with
 * pushing suppressed so the model's value is not written back. The myInCalcs flag is the shared
 * state that separates user selections from these refreshes, and Dispose unregisters the listener.
 */
using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms
{
    public class ComboBoxVM : TpsContextVMBase, IWeakEventListener, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Builds the item list from the pick-list data, then subscribes through the weak event
        /// manager, so the model's event does not hold this instance alive through a strong
        /// handler.
        /// </summary>
        public ComboBoxVM(IFormInteractionModel interactionModel, FormsDisplayFieldContext args, CommandViewModelBase commandVM)
            : base(interactionModel, args, commandVM)
        {
            PopulateDropDownList();
            FieldValueChangedEventManager.AddListener(FormInteractionModel, this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Performs edit crtieria needed for the value to be changed.
        /// </summary>
        public bool CanBeChanged()
        {
            // Autoblanked fields are refused at once with no prompt. Fields that can be edited
            // pass straight through as true.
            bool canBeChanged = true;
            if (this.IsAutoblanked)
                canBeChanged = false;

            // If the value cannot be edited, ask if they want to override it
            if (!this.CanBeEdited && !this.IsAutoblanked)
            {
                // Only a field that cannot be edited reaches this prompt. If the publish returns
                // no AlertEventArgs, the change stays allowed.
                AlertEventArgs args = ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs("This field is currently calculated.\n\nWould you like to Override it?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question)) as AlertEventArgs;
                if (args != null)
                {
                    if (System.Windows.Forms.DialogResult.No == args.Result)
                    {
                        canBeChanged = false;
                        // Declining refuses the change and queues a value refresh on the
                        // dispatcher so the drop-down snaps back to the stored value. The refresh
                        // is queued because a direct call would reselect while the SelectedItem
                        // setter that called this method is still running.
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => RequestValueUpdate()));
                    }
                    else if (base.CanExecute(Map.Mediator.Commands.EditOverride))
                    {
                        // Accepting switches the field to override when that command is available.
                        // The change stays allowed even when the command is not available.
                        base.Execute(Map.Mediator.Commands.EditOverride);
                    }
                }
            }
            return canBeChanged;
        }

        public void PushFinalValue(string finalValue)
        {
            // Only FormatException is handled here, and other exceptions propagate. On success the
            // tooltip goes back to its default look, so the next valid value clears an earlier
            // error tooltip.
            try
            {
                this.FormInteractionModel.PushFinalValue(this.FormAddress, this.FieldIndex, this.ElementIndex, finalValue);
                SetDefaultToolTip();
            }
            catch (FormatException fEx)
            {
                // Closing the tooltip before restyling it and reopening it afterwards makes it
                // show again with the new message, even if it was already open.
                this.ToolTipControl.IsOpen = false;
                this.ToolTipControl.Background = System.Windows.Media.Brushes.Crimson;                
                this.ToolTipControl.Foreground = System.Windows.Media.Brushes.White;
                this.ToolTipControl.Content = fEx.Message;
                this.ToolTipControl.Visibility = System.Windows.Visibility.Visible;
                this.ToolTipControl.IsOpen = true;
            }

        }

        /// <summary>
        /// Called to get the number of characters in the largest value of the key
        /// </summary>
        public int NumCharsForLargestKeySize()
        {
            // Returns 0 for an empty pick list. Keys are trimmed first, so the keys "AB " and
            // "XYZ" give 3.
            int maxKeySize = 0;

            string key;
            foreach (KeyValuePair<string, string> comboBoxOption in PickListData)
            {
                key = comboBoxOption.Key.Trim();
                if (key.Length > maxKeySize)
                    maxKeySize = key.Length;
            }

            return maxKeySize;
        }

        public void SetSelectedIndexUsingKey(string key, bool suppressPushToTax)
        {
            // Index 0 is the fallback, so a null key or a key that matches no entry selects the
            // first item.
            int index = 0;
            // With no items there is nothing to select, and the suppress flag is left untouched.
            if (this.myItems == null || this.myItems.Count == 0)
                return;

            if (key == null)
                index = 0;
            else if (this.PickListData != null)
            {
                foreach (KeyValuePair<string, string> comboBoxOption in PickListData)
                {
                    // Matches either the key or the display text, ignoring case, and stops at the
                    // first hit. For the entries ("A","Alpha") and ("B","Beta"), the key "beta"
                    // gives index 1.
                    if (key.Equals(comboBoxOption.Key, StringComparison.OrdinalIgnoreCase) ||
                        key.Equals(comboBoxOption.Value, StringComparison.OrdinalIgnoreCase))
                    {
                        // The pick-list position indexes myItems, which relies on
                        // PopulateDropDownList having built the items in the same order.
                        index = this.PickListData.IndexOf(comboBoxOption);
                        break;
                    }
                }
            }

            // While the flag is true, the SelectedItem setter skips the edit check and the push.
            // It is cleared right afterwards so later user selections push again.
            this.myInCalcs = suppressPushToTax;
            this.SelectedItem = this.myItems[index];
            this.myInCalcs = false;   
        }

        public void SetSelectedIndexUsingKey(string key)
        {
            SetSelectedIndexUsingKey(key, false);
        }

        #endregion

        #region Privates

        /// <summary>
        /// True only while SetSelectedIndexUsingKey assigns a selection that must not go back to
        /// the model.
        /// </summary>
        private bool myInCalcs = false;
        private void PopulateDropDownList()
        {
            if (this.PickListData != null)
            {
                // Name holds the displayed pick-list value, Value holds the key and Index holds
                // the position, so item i corresponds to entry i of PickListData.
                int i = 0;
                foreach (KeyValuePair<string, string> comboBoxOption in PickListData)
                {
                    PopupItem item = new PopupItem();
                    item.Name = comboBoxOption.Value;
                    item.Value = comboBoxOption.Key;
                    item.Index = i;
                    myItems.Add(item);
                    i++;
                }
            }
        }

        #endregion

        #region WeakEvent Handling

        private void interactionModel_FieldValueChanged(object sender, FormFieldValueEventArgs e)
        {
            // The event carries a field index, form address and element index, and all three must
            // match this instance before anything changes.
            if (e.FieldIndex != this.FieldIndex)
                return;

            if (e.FormAddress.CompareTo(FormAddress) != 0)
                return;

            if (e.ElementIndex != this.ElementIndex)
                return;

            // We need to update the UI too
            if (e.FieldValue != null && (this.mySelectedItem == null || this.mySelectedItem.Value != (string)e.FieldValue))
            {
                // A non-null value that differs from the selected key (compared case-sensitively)
                // first raises the edit notification. It then reselects with pushing suppressed,
                // so the model's own value is not sent back to it.
                FormFieldValueEditedEventEmitter.NotifyFormFieldValueEdited(this, e);
                SetSelectedIndexUsingKey((string)e.FieldValue, true);
            }

            // Edit and override rights are refreshed on every matching event, even when the value
            // is unchanged. The brush and style notifications make bindings re-read that state.
            this.fieldContext.CanEdit = e.FieldCanBeEdited;
            this.fieldContext.CanOverride = e.FieldCanBeOverriden;
            this.OnPropertyChanged("BackgroundBrush");
            this.OnPropertyChanged("TextBrush");
            this.OnPropertyChanged("Style");
        }
        #endregion

        #region General Properties and Commands. 
        public string GetFinalValue()
        {
            // Returns the key of the current selection, so a selection must exist.
            return this.SelectedItem.Value;
        }

        /// <summary>
        /// Replacing this list through Items also changes what SetSelectedIndexUsingKey indexes
        /// into.
        /// </summary>
        private List<PopupItem> myItems = new List<PopupItem>();
        public List<PopupItem> Items
        {
            get
            {
                return this.myItems;
            }
            set
            {
                this.myItems = value;
                base.OnPropertyChanged("Items");
            }
        }

        private PopupItem mySelectedItem;
        public PopupItem SelectedItem
        {
            get { return this.mySelectedItem; }
            set
            {
                // The item is stored before the edit check, so a refused edit keeps it selected
                // until the queued refresh replaces it. The change notification is raised either
                // way.
                mySelectedItem = value;

                // Make sure they can edit this (could have been autoblanked) before we push it through.
                if (!this.myInCalcs && this.CanBeChanged())
                    PushFinalValue(mySelectedItem.Value);

                OnPropertyChanged("SelectedItem");
            }
        }

        private RelayCommand<object> mySelectedItemChangedCommand;

        public ICommand SelectedItemChangedCommand
        {
            get
            {
                // Created once on first read, and the lambda passes the command parameter straight
                // through.
                if (mySelectedItemChangedCommand == null)
                {
                    mySelectedItemChangedCommand = new RelayCommand<object>
                        (o =>
                        {
                            ExecuteSelectedItemChanged(o);
                        });
                }
                return mySelectedItemChangedCommand;
            }
        }

        private void ExecuteSelectedItemChanged(object param)
        {
            // Parameters that are not a PopupItem are ignored.
            PopupItem poppedUpItem = param as PopupItem;
            if (poppedUpItem != null)
            {
                // Log if necessary
                if (Logger.Instance().IsTraceEnabled())
                    Logger.Instance().Trace(String.Format("Selected Item changed Name: {0} Value: {1} Index: {2}", poppedUpItem.Name, poppedUpItem.Value, poppedUpItem.Index));

                // Reselects by key without suppression, so the choice goes through the edit check
                // and is pushed to the model.
                SetSelectedIndexUsingKey(poppedUpItem.Value);
            }
        }

        private RelayCommand myEstimateCommand;

        public ICommand EstimateCommand
        {
            get
            {
                if (myEstimateCommand == null)
                    myEstimateCommand = new RelayCommand(() => this.ExecuteEstimate(), () => this.CanExecuteEstimate());

                return myEstimateCommand;
            }
        }

        private void ExecuteEstimate()
        {
            this.Execute(Map.Mediator.Commands.EditEstimate);
        }

        private bool CanExecuteEstimate()
        {
            return this.CanExecute(Map.Mediator.Commands.EditEstimate);
        }
        #endregion

        #region WeakEvent handling

        /// <summary>
        /// Acts as a mediator event and receives events on behalf of others
        /// </summary>
        /// <param name="managerType">The weak event manager that is calling us</param>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">The event</param>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only field-value events are handled, and any other manager gets false. The event
            // args are cast directly to FormFieldValueEventArgs.
            if (managerType == typeof(FieldValueChangedEventManager))
            {
                interactionModel_FieldValueChanged(sender, (FormFieldValueEventArgs)e);
                return true; // consider the event handled
            }
            return false; // cannot handle this weak event
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Removes the weak listener registered in the constructor, so this instance stops
            // reacting to field changes.
            FieldValueChangedEventManager.RemoveListener(FormInteractionModel, this);
        }

        #endregion

        public override void RequestValueUpdate()
        {
            // Addresses this field and element and lets the model handle the request. It then runs
            // the change handler directly with the same args, which changes the selection only if
            // they now hold a non-null value that differs from the current key.
            var args = new FormFieldValueEventArgs();
            args.FormAddress = this.FormAddress;
            args.FieldIndex = this.FieldIndex;
            args.ElementIndex = this.ElementIndex;

            this.FormInteractionModel.RequestValueUpdate(args);
            interactionModel_FieldValueChanged(this.FormInteractionModel, args);
        }
    }

    /// <summary>
    /// One drop-down entry: Name is the displayed text, Value is the key pushed to the model, and
    /// Index is the entry's position in the list.
    /// </summary>
    public class PopupItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public int Index { get; set; }
    }
}
