using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI.Editing;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

// In the service's root namespace: the interview's editing behaviors and the forms' display formatter both reach it.
namespace Intuit.Dalvevik.Wte.Service
{
    /// <summary>
    /// The value of one interview text box: read from the interview engine by the control's core
    /// id, edited here while the box has focus, and pushed back to the engine when editing ends.
    /// While focused it is the command target of the edit commands (cut, copy, paste, itemize).
    /// </summary>
    public class TextBoxViewModel : CommandViewModelBase, ICommandTarget
    {
        private static ContextMenu sFieldContextMenu;

        private readonly int myCoreControlId;
        private readonly string myField;
        private readonly TextBoxType myType;
        private readonly string myEditDescriptor;
        private string myValue;
        private bool myCanEditTextBox = true;
        private Brush myFieldForeground = Brushes.Black;
        private RelayCommand myItemizeCommand;
        private readonly FormatterToolTip myToolTipControl = new FormatterToolTip();

        public TextBoxViewModel(int coreControlId, string field, TextBoxType type, string editDescriptor)
        {
            myCoreControlId = coreControlId;
            myField = field;
            myType = type;
            myEditDescriptor = editDescriptor ?? string.Empty;
            IInterview interview = Interview;
            myValue = interview == null ? string.Empty : interview.TextGetValue(coreControlId) ?? string.Empty;
        }

        /// <summary>Shows the cell information in the field's tooltip (debug).</summary>
        public static bool ShowDebugToolTip { get; set; }

        /// <summary>The cut, copy and paste menu every interview text box shares.</summary>
        public static ContextMenu FieldContextMenu
        {
            get
            {
                if (sFieldContextMenu == null)
                {
                    sFieldContextMenu = new ContextMenu();
                    sFieldContextMenu.Items.Add(new MenuItem { Command = ApplicationCommands.Cut });
                    sFieldContextMenu.Items.Add(new MenuItem { Command = ApplicationCommands.Copy });
                    sFieldContextMenu.Items.Add(new MenuItem { Command = ApplicationCommands.Paste });
                }

                return sFieldContextMenu;
            }
        }

        /// <summary>Raised when the engine rejects a value; the editing behavior shows the message.</summary>
        public event EventHandler<FormatErrorEventArgs> FormatError;

        public int CoreControlId
        {
            get { return myCoreControlId; }
        }

        public string Field
        {
            get { return myField; }
        }

        public string Value
        {
            get { return myValue; }
            set
            {
                if (myValue != value)
                {
                    myValue = value ?? string.Empty;
                    OnPropertyChanged("Value");
                }
            }
        }

        public bool CanEditTextBox
        {
            get { return myCanEditTextBox; }
            set
            {
                myCanEditTextBox = value;
                OnPropertyChanged("CanEditTextBox");
            }
        }

        /// <summary>An editable date shows the calendar button.</summary>
        public bool IsDisplayCalendarIcon
        {
            get { return myType == TextBoxType.DATE || myType == TextBoxType.date; }
        }

        public string ToolTipCellInfo
        {
            get { return myToolTipControl.ToolTipCellInfo; }
            set { myToolTipControl.ToolTipCellInfo = ShowDebugToolTip ? value : null; }
        }

        public FormatterToolTip ToolTipControl
        {
            get { return myToolTipControl; }
        }

        public Brush FieldBackground
        {
            get { return CanEditTextBox ? Brushes.White : Brushes.Transparent; }
        }

        /// <summary>Imported values show in blue until they are edited.</summary>
        public Brush FieldForeground
        {
            get { return HasImportedData ? Brushes.Blue : myFieldForeground; }
        }

        /// <summary>The value came from an import and has not been edited yet.</summary>
        public bool HasImportedData { get; set; }

        /// <summary>The value is the sum of an itemization, so it is edited there.</summary>
        public bool IsItemized { get; set; }

        public int SelectionStart { get; set; }

        public int SelectionLength { get; set; }

        public DisplayFormatterData DisplayValueData { get; set; }

        /// <summary>Opens the itemization of the field.</summary>
        public ICommand ItemizeCommand
        {
            get
            {
                if (myItemizeCommand == null)
                {
                    myItemizeCommand = new RelayCommand(() => ServiceMediator.CommandMediator.Publish(Commands.EditItemize, this, EventArgs.Empty));
                }

                return myItemizeCommand;
            }
        }

        public bool TestForItemization()
        {
            return IsItemized;
        }

        /// <summary>Imported data becomes plain data once the user edits it.</summary>
        public bool PrepareForEditingImportedData()
        {
            if (!HasImportedData)
            {
                return false;
            }

            HasImportedData = false;
            return true;
        }

        public void ResetForegroundColor()
        {
            myFieldForeground = Brushes.Black;
            OnPropertyChanged("FieldForeground");
        }

        public void GotFocus()
        {
            CommandTargetManager.CurrentCommandTarget = this;
            IInterview interview = Interview;
            if (interview != null)
            {
                interview.SetActiveContext(myCoreControlId);
            }
        }

        public void LostKeyboardFocus()
        {
            myToolTipControl.Hide();
            if (CommandTargetManager.CurrentCommandTarget == this)
            {
                CommandTargetManager.CurrentCommandTarget = null;
            }
        }

        /// <summary>Replaces the selection of text with the inserted text.</summary>
        public void PushInterimValue(string text, string inserted, int selectionStart, int selectionLength)
        {
            text = text ?? string.Empty;
            selectionStart = Math.Max(0, Math.Min(selectionStart, text.Length));
            selectionLength = Math.Max(0, Math.Min(selectionLength, text.Length - selectionStart));
            Value = text.Remove(selectionStart, selectionLength).Insert(selectionStart, inserted ?? string.Empty);
            SelectionStart = selectionStart + (inserted ?? string.Empty).Length;
            SelectionLength = 0;
        }

        /// <summary>Back deletes the selection or the character before it, Delete the one after.</summary>
        public void ProcessSpecialKey(string text, Key key, int selectionStart, int selectionLength)
        {
            text = text ?? string.Empty;
            if (selectionLength == 0)
            {
                if (key == Key.Back && selectionStart > 0)
                {
                    selectionStart--;
                    selectionLength = 1;
                }
                else if (key == Key.Delete && selectionStart < text.Length)
                {
                    selectionLength = 1;
                }
            }

            PushInterimValue(text, string.Empty, selectionStart, selectionLength);
        }

        public bool PushFinalValue()
        {
            return PushFinalValue(myValue, false);
        }

        /// <summary>
        /// Sends the value to the engine and reads back what it keeps. Returns false, and raises
        /// FormatError, when the engine reports an error for the field.
        /// </summary>
        public bool PushFinalValue(string text, bool force)
        {
            IInterview interview = Interview;
            if (interview == null || !CanEditTextBox)
            {
                return true;
            }

            string engineValue = interview.TextGetValue(myCoreControlId) ?? string.Empty;
            if (!force && engineValue == (text ?? string.Empty))
            {
                return true;
            }

            interview.TextPushFinalValue(myCoreControlId, text ?? string.Empty);
            string error = interview.ErrorTipString(myCoreControlId);
            if (!string.IsNullOrEmpty(error))
            {
                EventHandler<FormatErrorEventArgs> handler = FormatError;
                if (handler != null)
                {
                    handler(this, new FormatErrorEventArgs(error, (int)Math.Max(myToolTipControl.HorizontalOffset * 2, 200)));
                }

                return false;
            }

            Value = interview.TextGetValue(myCoreControlId);
            return true;
        }

        public bool CanExecute(string messageKey, EventArgs args)
        {
            RoutedUICommand command = EditCommand(messageKey);
            if (command != null)
            {
                return command.CanExecute(null, Keyboard.FocusedElement);
            }

            return messageKey == Commands.EditItemize && TestForItemization();
        }

        public bool Execute(string messageKey, EventArgs args)
        {
            if (!CanExecute(messageKey, args))
            {
                return false;
            }

            RoutedUICommand command = EditCommand(messageKey);
            if (command != null)
            {
                command.Execute(null, Keyboard.FocusedElement);
            }
            else
            {
                ItemizeCommand.Execute(null);
            }

            return true;
        }

        private static RoutedUICommand EditCommand(string messageKey)
        {
            switch (messageKey)
            {
                case Commands.EditCut:
                    return ApplicationCommands.Cut;
                case Commands.EditCopy:
                    return ApplicationCommands.Copy;
                case Commands.EditPaste:
                    return ApplicationCommands.Paste;
            }

            return null;
        }

        private static IInterview Interview
        {
            get { return Ioc.TryResolve<IInterview>(); }
        }
    }
}
