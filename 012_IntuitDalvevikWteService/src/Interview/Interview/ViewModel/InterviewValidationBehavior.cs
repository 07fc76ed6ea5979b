/*
 * Turns WPF text boxes into views that a TextBoxViewModel fully controls when the attached
 * InterviewValidation property is set to true. Typing, pasting, Backspace, Delete and Space are
 * cancelled in the text box and passed to the view model together with the current text and
 * selection. Focus loss and Tab commit the value through PushFinalValue, and focus returns to the
 * box when that fails. The shown text comes back through a one-way binding to the view model's
 * Value, which GetTextBox creates the first time a handler needs it. The InsertionPoint property
 * lets a binding move the caret after the view model changes the value.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Controls;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;


namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    public static class InterviewValidationBehavior
    {
        /// <summary>
        /// Attached Int32 with no metadata, so its default is 0. It is only read in
        /// OnTargetUpdated, which runs for bindings that raise TargetUpdated, meaning those with
        /// NotifyOnTargetUpdated set.
        /// </summary>
        public static readonly DependencyProperty InsertionPointProperty =
             DependencyProperty.RegisterAttached(
                "InsertionPoint",
                typeof(Int32),
                typeof(InterviewValidationBehavior));

        public static Int32 GetInsertionPoint(DependencyObject obj)
        {
            return (Int32)obj.GetValue(InsertionPointProperty);
        }

        public static void SetInsertionPoint(DependencyObject obj, Int32 value)
        {
            obj.SetValue(InsertionPointProperty, value);
        }

        /// <summary>
        /// Defaults to false. The change callback is the only place where the event handlers below
        /// are subscribed.
        /// </summary>
        public static readonly DependencyProperty InterviewValidationProperty =
            DependencyProperty.RegisterAttached(
                "InterviewValidation",
                typeof(Boolean),
                typeof(InterviewValidationBehavior),
                new UIPropertyMetadata(false, OnInterviewValidationPropertyChanged));

        public static Boolean GetInterviewValidation(DependencyObject obj)
        {
            return (Boolean)obj.GetValue(InterviewValidationProperty);
        }

        public static void SetInterviewValidation(DependencyObject obj, Boolean value)
        {
            obj.SetValue(InterviewValidationProperty, value);
        }

        /// <summary>
        /// Non-TextBoxBase targets are ignored. Handlers are added only when the new value is true,
        /// and a change back to false leaves them attached. Paste is hooked through DataObject
        /// because pasting does not come through PreviewTextInput.
        /// </summary>
        private static void OnInterviewValidationPropertyChanged(DependencyObject dpo, DependencyPropertyChangedEventArgs args)
        {
            TextBoxBase TextBoxBase = dpo as TextBoxBase;
            if (TextBoxBase != null)
            {
                if ((Boolean)args.NewValue)
                {
                    TextBoxBase.PreviewTextInput += OnPreviewTextInput;
                    TextBoxBase.PreviewKeyDown += OnPreviewKeyDown;
                    TextBoxBase.LostFocus += OnLostFocus;
                    TextBoxBase.LostKeyboardFocus += OnLostKeyboardFocus;
                    TextBoxBase.TargetUpdated += OnTargetUpdated;
                    TextBoxBase.GotFocus += OnGotFocus;
                    TextBoxBase.Loaded += OnLoaded;
                    TextBoxBase.PreviewMouseUp += OnPreviewMouseUp;

                    DataObject.AddPastingHandler(TextBoxBase, OnPaste);
                    TextBoxBase.SelectionChanged += OnSelectionChanged;
                }
            }
        }

        /// <summary>
        /// Runs at Loaded so that ActualWidth has been set by layout. For a box 200 wide, the
        /// tooltip sits 100 in from the left and 1 below its placement origin.
        /// </summary>
        static private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBoxViewModel textBoxViewModel = GetViewModel(sender);
            TextBox tb = GetTextBox(sender);
            if (textBoxViewModel != null && tb != null)
            {
                textBoxViewModel.ToolTipControl.PlacementTarget = tb;

                textBoxViewModel.ToolTipControl.VerticalOffset = (Double)1;
                textBoxViewModel.ToolTipControl.HorizontalOffset = (Double)(tb.ActualWidth / 2);
            }
        }

        static private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            TextBox textBox = GetTextBox(sender);
            TextBoxViewModel viewModel = GetViewModel(sender);

            System.Collections.Generic.ICollection<String> supportedFormats = e.DataObject.GetFormats();
            // Forces the paste to be applied as plain text whatever formats the data object
            // offers.
            e.FormatToApply = System.Windows.DataFormats.Text;

            // autoConvert is true, so text can come from data stored in another convertible
            // format. A null or empty result skips the view model but is still cancelled below.
            String pastedText = e.DataObject.GetData(System.Windows.DataFormats.Text, true) as String;

            if (textBox != null && viewModel != null && !String.IsNullOrEmpty(pastedText))
            {
                // When the view model asks for itemization, the pasted content is dropped and the
                // itemize command runs instead.
                if (viewModel.TestForItemization())
                {
                    viewModel.ItemizeCommand.Execute(null);
                }
                else
                {
                    // The view model builds the new value from the old text, the inserted text,
                    // and the selection that the insertion replaces.
                    viewModel.PushInterimValue(textBox.Text, pastedText, textBox.SelectionStart, textBox.SelectionLength);
                    // A drag-and-drop paste is committed at once with PushFinalValue.
                    if (e.IsDragDrop)
                        viewModel.PushFinalValue(textBox.Text, true);
                }
            }

            // Runs on every path, so WPF never inserts pasted data by itself. Any change to the
            // text comes only from the view model through the Value binding.
            e.CancelCommand();
        }

        static private void OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            TextBox textBox = GetTextBox(sender);
            TextBoxViewModel viewModel = GetViewModel(sender);

            // Copies the selection into the view model on each change, so the view model always
            // holds the box's current selection.
            if (textBox != null && viewModel != null)
            {
                viewModel.SelectionStart = textBox.SelectionStart;
                viewModel.SelectionLength = textBox.SelectionLength;
            }
        }

        /// <summary>
        /// Calls the view model's GotFocus on every mouse-up, even when the box already has focus.
        /// </summary>
        static private void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            TextBoxViewModel viewModel = GetViewModel(sender);
            if (viewModel != null)
                viewModel.GotFocus();
        }

        /// <summary>
        /// Selecting all on focus means the next typed character replaces the whole selection in
        /// the PushInterimValue call.
        /// </summary>
        static private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = GetTextBox(sender);
            if (textBox != null)
                textBox.SelectAll();

            TextBoxViewModel textBoxViewModel = GetViewModel(sender);
            if (textBoxViewModel != null)
                textBoxViewModel.GotFocus();
        }

        /// <summary>
        /// Tells the view model that focus is gone, then commits through LostFocus.
        /// </summary>
        static private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            TextBoxViewModel viewModel = GetViewModel(sender);
            if (viewModel != null)
            {
                viewModel.LostKeyboardFocus();
            }

            LostFocus(sender);
        }

        static private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Shared commit step. PushFinalValue returns false when final validation rejects the text.
        /// </summary>
        static private void LostFocus(object sender)
        {
            TextBox textBox = GetTextBox(sender);
            TextBoxViewModel viewModel = GetViewModel(sender);

            if (textBox != null && viewModel != null
                && !viewModel.PushFinalValue(textBox.Text, true))
            {
                //  If final validation fails
                //      finesse the focus back to the textbox
                WpfHelpers.DelayedFocus(textBox);
            }
        }

        /// <summary>
        /// Keys that are not listed, and Ctrl combinations other than exactly Ctrl+X, C or V, go on
        /// to normal handling. A branch that finds no view model falls through and leaves the key
        /// unhandled.
        /// </summary>
        static private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Backspace and Delete pass the key and the selection to ProcessSpecialKey, which
            // works out the deletion. The text box never deletes by itself.
            if (e.Key == System.Windows.Input.Key.Back)
            {
                TextBox textBox = GetTextBox(sender);
                TextBoxViewModel viewModel = GetViewModel(sender);

                if (textBox != null && viewModel != null)
                {
                    if (viewModel.TestForItemization())
                    {
                        viewModel.ItemizeCommand.Execute(null);
                    }
                    else
                    {
                        viewModel.ProcessSpecialKey(textBox.Text, e.Key, textBox.SelectionStart, textBox.SelectionLength);
                    }
                    // Handled stops the text box's own deletion. This is set only when both the
                    // box and the view model were found.
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == System.Windows.Input.Key.Delete)
            {
                TextBox textBox = GetTextBox(sender);
                TextBoxViewModel viewModel = GetViewModel(sender);

                if (textBox != null && viewModel != null)
                {
                    if (viewModel.TestForItemization())
                    {
                        viewModel.ItemizeCommand.Execute(null);
                    }
                    else
                    {
                        viewModel.ProcessSpecialKey(textBox.Text, e.Key, textBox.SelectionStart, textBox.SelectionLength);
                    }
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Escape is swallowed, so the text box and its ancestors never react to it.
                e.Handled = true;
                return;
            }
            else if (e.Key == System.Windows.Input.Key.Space)
            {
                TextBox textBox = GetTextBox(sender);
                TextBoxViewModel viewModel = GetViewModel(sender);

                if (textBox != null && viewModel != null)
                {
                    if (viewModel.TestForItemization())
                    {
                        viewModel.ItemizeCommand.Execute(null);
                    }
                    else
                    {
                        viewModel.PushInterimValue(textBox.Text, " ", textBox.SelectionStart, textBox.SelectionLength);
                    }

                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == System.Windows.Input.Key.Return)
            {
                // Uses OriginalSource rather than GetTextBox, so Return moves focus even without a
                // view model. The commit then happens in OnLostFocus when focus leaves.
                UIElement textBox = e.OriginalSource as UIElement;
                if (textBox != null)
                {
                    textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == System.Windows.Input.Key.Tab)
            {
                TextBox textBox = GetTextBox(sender);
                TextBoxViewModel viewModel = GetViewModel(sender);

                // Tab commits before focus moves. If the commit fails, Handled cancels the
                // traversal and the box keeps focus. If it succeeds, focus moves and OnLostFocus
                // commits again.
                if (textBox != null && viewModel != null
                    && !viewModel.PushFinalValue(textBox.Text, true))
                {
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == System.Windows.Input.Key.X)
            {
                // The exact comparison means Ctrl+Shift+X is not caught here. Handled is set even
                // when the command cannot run, so the text box's own cut never happens.
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
                {
                    Logger.Instance().Trace("Handle Control-X keystroke");
                    TextBoxViewModel viewModel = GetViewModel(sender);
                    // Cut is sent as a named command string through the view model's CanExecute
                    // and Execute pair. Copy and paste below follow the same pattern.
                    if (viewModel != null && viewModel.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditCut", EventArgs.Empty))
                    {
                        viewModel.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditCut", EventArgs.Empty);
                    }
                    e.Handled = true;
                }
            }
            else if (e.Key == System.Windows.Input.Key.C)
            {
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
                {
                    Logger.Instance().Trace("Handle Control-C keystroke");
                    TextBoxViewModel viewModel = GetViewModel(sender);
                    if (viewModel != null && viewModel.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditCopy", EventArgs.Empty))
                    {
                        viewModel.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditCopy", EventArgs.Empty);
                    }
                    e.Handled = true;
                }
            }
            else if (e.Key == System.Windows.Input.Key.V)
            {
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Control)
                {
                    Logger.Instance().Trace("Handle Control-V keystroke");
                    TextBoxViewModel viewModel = GetViewModel(sender);
                    // Ctrl+V is routed to the mediator command here, so the keystroke does not
                    // trigger the text box's own paste.
                    if (viewModel != null && viewModel.CanExecute("Intuit.Dalvevik.Map.Mediator.Commands.EditPaste", EventArgs.Empty))
                    {
                        viewModel.Execute("Intuit.Dalvevik.Map.Mediator.Commands.EditPaste", EventArgs.Empty);
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// For text "12" with the caret at 2 and nothing selected, typing "3" pushes ("12", "3", 2,
        /// 0). Handled keeps the text box from inserting the character, so the display changes only
        /// through the Value binding.
        /// </summary>
        static private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = GetTextBox(sender);
            TextBoxViewModel viewModel = GetViewModel(sender);

            if (textBox != null && viewModel != null)
            {
                if (viewModel.TestForItemization())
                {
                    viewModel.ItemizeCommand.Execute(null);
                }
                else
                {
                    viewModel.PushInterimValue(textBox.Text, e.Text, textBox.SelectionStart, textBox.SelectionLength);
                }

                e.Handled = true;
            }
        }

        static private void OnTargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Reacts only to updates of InsertionPoint and sets the caret to the new index after
            // the view model changes the value.
            if (e.Property == InsertionPointProperty)
            {
                TextBox textBox = GetTextBox(sender);
                if (textBox != null)
                {
                    textBox.SelectionStart = GetInsertionPoint(textBox);
                }
            }
        }

        /// <summary>
        /// Returns a TextBox only when the sender's DataContext is a TextBoxViewModel. It also
        /// serves as the lazy setup point for the Text binding, since every handler calls it first.
        /// </summary>
        static private TextBox GetTextBox(object sender)
        {
            if (sender is TextBoxBase && (sender as TextBoxBase).DataContext is TextBoxViewModel)
            {
                TextBox textBox = sender as TextBox;
                if (textBox.GetBindingExpression(TextBox.TextProperty) == null)
                {
                    // set source of binding for Value since it will become 
                    // null inside the (PushFinalValue handles)

                    TextBoxViewModel textViewModel = GetViewModel(sender);

                    if (textViewModel != null)
                    {
                        // The binding is OneWay, so edits never flow back through it. Values reach
                        // the view model only through the Push calls.
                        Binding valueBinding = new Binding("Value");
                        valueBinding.Source = textViewModel;
                        valueBinding.Mode = BindingMode.OneWay;
                        textBox.SetBinding(TextBox.TextProperty, valueBinding);
                    }
                }
                return textBox;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the DataContext as a TextBoxViewModel, or null otherwise. Each handler checks
        /// for null before using the result, so boxes with any other DataContext keep their default
        /// behavior, apart from paste, which is always cancelled.
        /// </summary>
        static private TextBoxViewModel GetViewModel(object sender)
        {
            if (sender is TextBoxBase && (sender as TextBoxBase).DataContext is TextBoxViewModel)
            {
                return (sender as TextBoxBase).DataContext as TextBoxViewModel;
            }
            else
                return null;
        }
    }
}
