using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.UI.Editing;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using TextBox = System.Windows.Controls.TextBox;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    // --------------------------------------------------------
    // NOTE: The logic here is based on service screens.
    // However, the logic here is not equal to the logic in
    // the behavior classes for the service screens.  This
    // is especially the case for preveted keyboard events,
    // where TextBoxes inside Contrl can behavior differently.
    // --------------------------------------------------------

    public class InterviewEditingBehavior : EditingBehavior
    {
        /// <summary>
        /// Starts true and is cleared only after PrepareForEditingImportedData succeeds, so
        /// imported data is restructured at most once for each behavior instance.
        /// </summary>
        private bool prepareImportedDataForEdit = true;

        public InterviewEditingBehavior()
        {
        }

        public InterviewEditingBehavior(EditType type, string descriptor) : base(type, descriptor)
        {
        }

        /// <summary>
        /// Subscribes to the view model's FormatError only if the DataContext already holds a
        /// TextBoxViewModel at attach time. OnDetaching unsubscribes the same way, so the two must
        /// stay symmetric.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.LostFocus += AssociatedObject_LostFocus;
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.PreviewMouseUp += AssociatedObject_PreviewMouseUp;

            TextBoxViewModel viewModel = GetViewModel(AssociatedObject);

            if (viewModel != null)
            {
                viewModel.FormatError += ViewModel_FormatError;
            }
        }

        /// <summary>
        /// Undoes every subscription made in OnAttached. A handler added there without a matching
        /// removal here keeps this behavior reachable from the control.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.PreviewMouseUp -= AssociatedObject_PreviewMouseUp;

            TextBoxViewModel viewModel = GetViewModel(AssociatedObject);

            if (viewModel != null)
            {
                viewModel.FormatError -= ViewModel_FormatError;
            }
        }

        /// <summary>
        /// Escape is swallowed, and Return moves focus to the next element instead of reaching the
        /// base class. Every other key may first restructure imported data or open itemization
        /// before the base class handles it.
        /// </summary>
        protected override void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Eat the Escape key; default behavior free revert causes problems for
                // itemized edit controls.
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                UIElement element = e.OriginalSource as UIElement;

                if (element != null)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else
            {
                // preventPenDigit starts true, meaning the key passes through to the base handler.
                // Setting it to false marks the key as consumed here, through imported-data
                // preparation or itemization.
                bool bDataPreppedForEditing = false;
                bool preventPenDigit = true;

                // Tab is left alone so focus traversal never triggers imported-data preparation or
                // itemization.
                if (e.Key != Key.Tab)
                {
                    TextBoxViewModel viewModel = GetViewModel(sender);

                    if (viewModel != null)
                    {
                        // At the very least we should be able to edit this value.
                        bool requestItemization = viewModel.TestForItemization();

                        //
                        // If the data within control was imported from a prior year, then we need to restructure 
                        // the data to allow itemized editing and the visibility of the itemization button before
                        // allowing the user to edit the amount.
                        //
                        if (viewModel.HasImportedData && this.prepareImportedDataForEdit && !IsNumberOrChar(e.Key))
                        {
                            preventPenDigit = false;

                            // Prevent PEN edits from restructuring the data for itemization.
                            // Support BACK, DELETE, SPACE
                            if (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Space)
                            {
                                bDataPreppedForEditing = viewModel.PrepareForEditingImportedData();

                                if (bDataPreppedForEditing == true)
                                {
                                    this.prepareImportedDataForEdit = false;
                                    viewModel.ResetForegroundColor();
                                }
                            }
                        }

                        // Itemization opens for Back, Delete and Space, or for any other
                        // non-character key once imported-data handling has run. Digits reaching
                        // this point still go to the base handler.
                        if (requestItemization)
                        {
                            if (!preventPenDigit || e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Space)
                            {
                                viewModel.ItemizeCommand.Execute(null);
                                preventPenDigit = false;
                            }
                        }
                    }
                }

                // The event is marked handled only when this class consumed the key.
                e.Handled = !preventPenDigit;

                // The base handler still runs after a successful preparation, so the first Back,
                // Delete or Space edits the restructured value.
                if (preventPenDigit || bDataPreppedForEditing)
                {
                    base.AssociatedObject_PreviewKeyDown(sender, e);
                }
            }
        }

        /// <summary>
        /// Covers the top-row and numeric-pad digits plus A through Z only. Punctuation, such as a
        /// decimal point or a minus sign, counts as neither.
        /// </summary>
        private bool IsNumberOrChar(Key key)
        {
            // Digit keys.
            if ((key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9))
            {
                return true;
            }

            // A-Z keys.
            return key >= Key.A && key <= Key.Z;
        }

        /// <summary>
        /// bDataPreppedForEditing defaults to true so that text without imported data, or without a
        /// view model, still reaches the base handler when not handled.
        /// </summary>
        protected override void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBoxViewModel viewModel = GetViewModel(sender);
            bool bDataPreppedForEditing = true;

            if (viewModel != null)
            {
                //
                // At the very least we should be able to edit this value.
                //
                bool requestItemization = viewModel.TestForItemization();

                //
                // If the data within control was imported from a prior year, then we need to restructure 
                // the data to allow itemized editing and the visibility of the itemization button.
                //
                if (viewModel.HasImportedData && this.prepareImportedDataForEdit)
                {
                    // On failure the keystroke is blocked only when no itemization is available.
                    // An itemizable field goes on to open its itemized editor below.
                    bDataPreppedForEditing = viewModel.PrepareForEditingImportedData();

                    if (bDataPreppedForEditing == true)
                    {
                        this.prepareImportedDataForEdit = false;
                        viewModel.ResetForegroundColor();
                    }
                    else
                    {
                        // Only prepare the data for itemized editing if there's an itemized edit capability associated with
                        // this textbox.
                        e.Handled = !requestItemization;
                    }
                }

                // Typing into an itemizable field opens the itemized editor and discards the typed
                // character.
                if (requestItemization)
                {
                    viewModel.ItemizeCommand.Execute(null);
                    e.Handled = true;
                }
            }

            // The base handler is skipped when the event was consumed here or preparation of
            // imported data failed.
            if (!e.Handled && bDataPreppedForEditing)
            {
                base.AssociatedObject_PreviewTextInput(sender, e);
            }
        }

        protected override void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
        {
            // Take this from the base class.
            base.AssociatedObject_GotFocus(sender, e);

            TextBoxViewModel viewModel = GetViewModel(sender);

            if (viewModel != null)
            {
                viewModel.GotFocus();
            }
        }

        /// <summary>
        /// A mouse click raises the view model's GotFocus again, even when the box already had
        /// keyboard focus.
        /// </summary>
        private void AssociatedObject_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            TextBoxViewModel viewModel = GetViewModel(sender);

            if (viewModel != null)
            {
                viewModel.GotFocus();
            }
        }

        /// <summary>
        /// The view model is told about the lost focus before the final value is pushed.
        /// </summary>
        protected void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBoxViewModel viewModel = GetViewModel(sender);

            if (viewModel != null)
            {
                viewModel.LostKeyboardFocus();
            }

            LostFocus(sender);
        }

        /// <summary>
        /// Handle "LostFocus" event. When the user tabs out of an in focus TextBox, the 
        /// itemized data pushed to the parent in the case of an itemized control.
        /// </summary>
        /// <param name="sender"></param>
        private static void LostFocus(object sender)
        {
            TextBox textBox = GetTextBox(sender);

            TextBoxViewModel viewModel = GetViewModel(sender);

            // If PushFinalValue returns false, focus is put back into the box after a delay. An
            // immediate Focus call inside a LostFocus handler would be overridden by the focus
            // change still in progress.
            if (viewModel != null && !viewModel.PushFinalValue() && textBox != null)
            {
                // In the case where the itemized data has changed
                // outside of the control  while in focus, push the
                // focus back into the control.
                WpfHelpers.DelayedFocus(textBox);
            }
        }
        
        /// <summary>
        /// The horizontal offset uses ActualWidth, which is only valid once layout has run. For
        /// that reason the offset is set on Loaded and not on attach.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            //
            // Set the tooltip to the middle of the TextBox.
            //
            TextBoxViewModel viewModel = GetViewModel(sender);
            TextBox textBox = GetTextBox(sender);

            if (viewModel != null && textBox != null)
            {
                viewModel.ToolTipControl.PlacementTarget = textBox;
                viewModel.ToolTipControl.VerticalOffset = 1.0;
                viewModel.ToolTipControl.HorizontalOffset = textBox.ActualWidth / 2.0;
            }
        }

        /// <summary>
        /// A paste into an itemizable box is not passed to the base handler. A paste into a
        /// non-itemized box is.
        /// </summary>
        protected override void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            TextBox textBox = GetTextBox(sender);
            TextBoxViewModel viewModel = GetViewModel(sender);

            if (textBox != null && viewModel != null)
            {
                if (viewModel.HasImportedData)
                {
                    // Imported data treated like normal data upon paste.
                    viewModel.ResetForegroundColor();
                }
                
                if (!viewModel.TestForItemization())
                {
                    // Handle non itemized textboxes.
                    base.OnPaste(sender, e);
                }
            }
        }

        private void ViewModel_FormatError(object sender, FormatErrorEventArgs e)
        {
            myFormatter.ShowTooltip(e.ErrorMessage, e.TipWidth);
         }

        /// <summary>
        /// Returns null for any TextBoxBase that is not a TextBox, for example a RichTextBox.
        /// </summary>
        private static TextBox GetTextBox(object sender)
        {
            if (sender is System.Windows.Controls.Primitives.TextBoxBase)
            {
                return sender as TextBox;
            }

            return null;
        }

        /// <summary>
        /// Returns a view model only for a TextBox whose DataContext is a TextBoxViewModel. Any
        /// other sender yields null, and every caller checks for that.
        /// </summary>
        private static TextBoxViewModel GetViewModel(object sender)
        {
            System.Windows.Controls.Primitives.TextBoxBase textBoxBase = sender as System.Windows.Controls.Primitives.TextBoxBase;

            if (textBoxBase != null && textBoxBase.DataContext is TextBoxViewModel)
            {
                TextBox textbox = sender as TextBox;

                if (textbox != null)
                {
                    return textbox.DataContext as TextBoxViewModel;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Both plain and Unknown map to EditType.Unknown. A TextBoxType not listed also falls back
        /// to Unknown.
        /// </summary>
        public static EditType MapEditType(TextBoxType type)
        {
            EditType editType = EditType.Unknown;

            switch (type)
            {
                case TextBoxType.plain:
                case TextBoxType.Unknown:
                    editType = EditType.Unknown;
                    break;
                case TextBoxType.currency:
                    editType = EditType.Currency;
                    break;
                case TextBoxType.number:
                    editType = EditType.Number;
                    break;
                case TextBoxType.ssn:
                    editType = EditType.SSN;
                    break;
                case TextBoxType.date:
                    editType = EditType.Date;
                    break;
            }

            return editType;
        }
    }
}
