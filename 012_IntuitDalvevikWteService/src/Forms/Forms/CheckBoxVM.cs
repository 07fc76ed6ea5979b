/*
 * View model for one checkbox field on a form. It listens through a weak event manager for value
 * changes from the form interaction model and keeps only those for its own form address, field
 * index and element index. It then updates its checked state and edit flag, passes the change on
 * to the static edited-event emitter, and raises property changes so the styling refreshes. Values
 * the user enters go back through PushFinalValue. Dispose removes the listener, so each instance
 * must be disposed to stop getting events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms
{
    public class CheckBoxVM : TpsContextVMBase, IWeakEventListener, IDisposable
    {
        private bool myCheckBoxSelected;
        private RelayCommand myEstimateCommand;
        
        public CheckBoxVM
        (
            IFormInteractionModel interactionModel,
            FormsDisplayFieldContext args,
            Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel.CommandViewModelBase commandVM
        ) 
            : base(interactionModel, args, commandVM)
        {
            // Weak registration, so the model does not keep this view model alive. Dispose still
            // unregisters it.
            FieldValueChangedEventManager.AddListener(FormInteractionModel, this);
        }

        #region INotifyPropertyChanged Members
        public bool CheckBoxSelected
		{
			get
			{
				return this.myCheckBoxSelected;
			}
			set
			{
				this.myCheckBoxSelected = value;
				// Raised on every set, even when the value is unchanged.
				OnPropertyChanged("CheckBoxSelected");
			}
		}
        #endregion

        #region private Event Handlers
        private void interactionModel_FieldValueChanged(object sender, FormFieldValueEventArgs e)
        {
            // The model raises one event for all fields. These three checks keep only changes
            // meant for this exact form field element.
            if (e.FieldIndex != this.FieldIndex)
                return;
            if (e.FormAddress.CompareTo(this.FormAddress) != 0)
                return;
            if (e.ElementIndex != this.ElementIndex)
                return;

            // Unboxing cast, so the event's value must be a boxed bool for a checkbox field.
            this.CheckBoxSelected = (bool)e.FieldValue;
            fieldContext.CanEdit = e.FieldCanBeEdited;
            // Passes the change on to static subscribers after the local state has been updated.
            FormFieldValueEditedEventEmitter.NotifyFormFieldValueEdited(this, e);
            // Styling and editability may depend on the new value and edit flag, so the bindings
            // that use them are told to refresh.
            OnPropertyChanged("BackgroundBrush");
            OnPropertyChanged("TextBrush");
            OnPropertyChanged("Style");
            OnPropertyChanged("CanBeEdited");
        }
        #endregion

        #region Public Methods
        public void PushFinalValue(bool finalValue)
        {
            try
            {
				// The model may reject the value with a FormatException. On success the normal
				// tooltip is put back.
				this.FormInteractionModel.PushFinalValue(FormAddress, FieldIndex, ElementIndex, finalValue);
				SetDefaultToolTip();
			}
			catch (System.FormatException ex)
            {
                // Closing and then reopening the tooltip makes it show again with the red error
                // colours and the exception message.
                this.ToolTipControl.IsOpen = false;
				this.ToolTipControl.Background = System.Windows.Media.Brushes.Crimson;
				this.ToolTipControl.Foreground = System.Windows.Media.Brushes.White;
				this.ToolTipControl.Content = ex.Message;
                this.ToolTipControl.Visibility = System.Windows.Visibility.Visible;
                this.ToolTipControl.IsOpen = true;
            }
        }
        #endregion

		#region IWeakEventListener Members
		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (managerType == typeof(Intuit.Dalvevik.Wte.Service.Forms.Forms.FieldValueChangedEventManager))
			{				
                // Passes weak events from the value-changed manager to the same handler that
                // direct updates use. Events from any other manager return false as unhandled.
                interactionModel_FieldValueChanged(sender, (FormFieldValueEventArgs)e);
				return true;
			}

			return false;
		}
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            FieldValueChangedEventManager.RemoveListener(FormInteractionModel, this);
        }
        #endregion
        public override void RequestValueUpdate()
        {
            // Built with this field's own address, field index and element index, so the handler
            // call below passes all three filters.
            FormFieldValueEventArgs updateValueArgs = new FormFieldValueEventArgs();

            updateValueArgs.FormAddress = this.FormAddress;
            updateValueArgs.FieldIndex = FieldIndex;
			updateValueArgs.ElementIndex = ElementIndex;

            // The model is asked to fill in the current value. Then the handler is run directly
            // with the same arguments, so the checkbox updates even if no event is raised.
            FormInteractionModel.RequestValueUpdate(updateValueArgs);
            interactionModel_FieldValueChanged(FormInteractionModel, updateValueArgs);
        }
        public System.Windows.Input.ICommand EstimateCommand
        {
            get
            {
                // Created on first use, so the same command instance is returned every time.
                if (myEstimateCommand == null)
                {
                    myEstimateCommand = new RelayCommand(
                      () => { ExecuteEstimate(); },
                      () => { return CanExecuteEstimate(); }
                      );
                }
                return myEstimateCommand;
            }
        }

        private void ExecuteEstimate()
        {
            // Runs the mediator command named by this string, through the base class.
            Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditEstimate");
        }

        private bool CanExecuteEstimate()
        {
            return CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditEstimate");
        }
    }
}
