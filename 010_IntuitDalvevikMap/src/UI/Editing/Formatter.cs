namespace Intuit.Dalvevik.Map.UI.Editing
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using Intuit.Dalvevik.Common;
	using Intuit.Dalvevik.Map.Resources;

	/// <content><strong>To developers:</strong> Please do not change exception type or text without supervision</content>
 	/// <summary>This is a pure vritual class which provides data input format validation</summary>
	public abstract class Formatter
	{
		/// <content>Attaches to Locaton/ScrollChanged events once foiter is shown
		/// to ensure formatter is hidden if TB window is scrolled</content>
		private bool myHideToolTipHandlerAttached = false;

		/// <content>TextBox formatettr is attached to</content>
		protected TextBox myTextBox;

		/// <content>Individual character descriptor for every char in TB</content>
		protected List<string> myDescriptorArray;

		/// <summary>Gets or sets formatter tool tip</summary>
		private FormatterToolTip FormatterToolTip { get; set; }

		/// <summary>Gets or sets whether UI element is itemized</summary>
		public bool IsItemized { get; set; }

		/// <summary>Creates a formatter of appropriate type</summary>
		/// <param name="tb">TextBox to create formatter for</param>
		/// <param name="type">Type of formatter to create</param>
		/// <param name="descriptor">Format descriptor</param>
		/// <returns>Formatter of necessary type</returns>
		public static Formatter CreateFormatter(TextBox tb, EditType type, string descriptor)
		{
			Formatter retVal = null;
			switch (type)
			{
			case EditType.Numeric:
			case EditType.Currency:
			case EditType.Number:
				retVal = new NumericFormatter(tb, descriptor);
				break;
			case EditType.SimpleMask:
			case EditType.SSN:
				retVal = new SimpleMaskFormatter(tb, descriptor);
				break;
			case EditType.Date:
				retVal = new DateFormatter(tb, descriptor);
				break;
			case EditType.CreditCard:
				retVal = new CreditCardFormatter(tb, descriptor);
				break;
			case EditType.SimpleText:
			default:
				retVal = new SimpleStringFormatter(tb, descriptor);
				break;
			}

			return retVal;
		}

		/// <summary>Initializes a new instance of the Formatter class.</summary>
		/// <param name="tb">TextBox to attach to</param>
		/// <param name="descriptor">Data format</param>
 		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "Intuit.Dalvevik.Map.UI.Editing.Formatter..ctor(System.Windows.Controls.TextBox,System.String)", Justification = "RSDK00167841")]
		public Formatter(TextBox tb, string descriptor)
		{
			myTextBox = tb;
			FormatterToolTip = new FormatterToolTip();
			FormatterToolTip.PlacementTarget = myTextBox;
			FormatterToolTip.VerticalOffset = 1;
			// The hint is placed half the text box width to the right, using the width the box has
			// when the formatter is built; a box not yet laid out gives zero.
			FormatterToolTip.HorizontalOffset = myTextBox.ActualWidth / 2;
 
			// A text box with no data context and no Text binding gets its own FormatterVM bound
			// two-way to "Value", so text set here has a binding source to travel to.
			if (tb.DataContext == null)
			{
				BindingExpression bindingExpression = tb.GetBindingExpression(TextBox.TextProperty);
				if (bindingExpression == null)
				{
					tb.DataContext = new FormatterVM();
					Binding binding = new Binding("Value");
					binding.Source = tb.DataContext;
					binding.Mode = BindingMode.TwoWay;
 					tb.SetBinding(TextBox.TextProperty, binding);
				}
			}

			// A MaxLength of zero means no limit in WPF, so it becomes 256 here; any other value
			// is kept because ParseDescriptor sizes the per-character descriptor list from it.
			myTextBox.MaxLength = (myTextBox.MaxLength == 0) ? 256 : myTextBox.MaxLength;

			// maxlength has been typically set in metadef; do NOT overwrite it

			ParseDescriptor((descriptor == null) ? string.Empty : descriptor);
		}

		/// <summary>Gets a value indicating whether TextBox can be edited</summary>
		private bool CanBeEdited
		{
			get { return myTextBox.IsEnabled && !myTextBox.IsReadOnly; }
		}

		#region Events

		/// <summary>_OnPaste event</summary>
		/// <param name="sender">Event generator</param>
		/// <param name="e">Event arguments</param>
		public void _OnPaste(object sender, DataObjectPastingEventArgs e)
		{
			if (!CanBeEdited)
			{
				e.CancelCommand();
				return;
			}

			var formats = e.DataObject.GetFormats();
			// Only plain text is ever applied, whatever formats the clipboard offers.
			e.FormatToApply = DataFormats.Text;

			try
			{
				// Empty or non-text clipboard content cancels the paste without a hint.
				string text = e.DataObject.GetData(DataFormats.Text, true) as string;
				if (!string.IsNullOrEmpty(text))
				{
					bool canPaste = CanPaste(text);
					if (!canPaste)
					{
						ShowTooltip(GetValidationErrorString(EditValidationResult.kEVRCantRepresent), 0);
						e.CancelCommand();
					}
					else
					{
						// The paste is done by HandlePaste one character at a time and the command
						// is then cancelled, so the default paste never also inserts the text.
						HandlePaste(text);

						e.CancelCommand();
						e.Handled = true;
					}
				}
				else
				{
					e.CancelCommand();
				}
			}
			catch (Exception ex)
			{
				// Any paste failure is logged with its inner message and stack, reported to the
				// user as a hint, and swallowed so the paste cannot throw out of the event.
				StringBuilder sb = new StringBuilder("Intuit.Dalvevik.Map.UI.Editing.Formatter: Exception caught in _OnPaste. ");
				sb.Append(ex.Message);
				if (ex.InnerException != null)
				{
					sb.Append("; ");
					sb.Append(ex.InnerException.Message);
				}

				Intuit.Dalvevik.Map.Logger.Instance().Info(sb);
				Intuit.Dalvevik.Map.Logger.Instance().Info(ex.StackTrace);

				ShowTooltip(Intuit.Dalvevik.Map.Resources.CS_Resource.TurboTax_was_not_able_to_perform_the_requested_paste, 0);
				e.CancelCommand();
				// Intentionally not rethrowing the exception.
			}
		}

		/// <summary>Handles paste.</summary>
		/// <param name="pastedText">Pasted text</param>
		public virtual void HandlePaste(string pastedText)
		{
			// Characters are checked against the caret position after each insert, so a mask or
			// position rule applies to every pasted character; the first rejected one stops the
			// paste and leaves the earlier ones in place.
			foreach (char c in pastedText.ToCharArray())
			{
				string charText = new string(c, 1);
				if (ProcessText(ref charText))
				{
					AddText(charText);
				}
				else
				{
					// Currently if a paste has an invalid character we only process up to that character.
					ShowTooltip(GetValidationErrorString(EditValidationResult.kEVRCantRepresent), 0);
					return;
				}
			}
		}

		/// <summary>PreviewKeyDown event</summary>
		/// <param name="sender">Event generator</param>
		/// <param name="e">Event arguments</param>
		[Localizable(false)] 
		//// Note that this must be Localizable(false); otherwise the Delete key doesn't work
		public void _PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (CanBeEdited)
			{
				//// If the window looses focus, e.g. Alt+Tab, lose the tool tip
				if (FormatterToolTip.IsVisible)
				{
					FormatterToolTip.Visibility = Visibility.Hidden;
				}

				//// Space key will not produce a preview text input event so handle it here
				if (e.Key == Key.Space)
				{
					string space = " ";
					// The string overload is used, so the space goes through the same check,
					// insert and tool-tip path as typed text.
					ProcessText(space);
					e.Handled = true;
					return;
				}

				//// Delete and Back keys will not produce a preview text input event so handle it here
				if (e.Key == Key.Delete || e.Key == Key.Back)
				{
					if (myTextBox.SelectionLength > 0)
					{
						ClearSelectedText();

						//// Since the backspace key is handled by our formatter, we need to maintain control of the caret.
						myTextBox.CaretIndex = myTextBox.SelectionStart;
					}
					else
					{
						int caretPos = myTextBox.CaretIndex;
						// Back needs a character before the caret and Delete needs one after it;
						// with the caret at 3 in "12345", Back removes "3" and leaves the caret at
						// 2, Delete removes "4" and leaves it at 3.
						bool isBackAndValid=(caretPos > PhiCommon.Empty)&&(e.Key == Key.Back);
						bool isDeleteAndValid=(caretPos >= PhiCommon.Empty) && (e.Key == Key.Delete) && (caretPos < myTextBox.Text.Length);
						if (isBackAndValid || isDeleteAndValid)
						{
							// Removing through Text.Remove sets Text directly, so the
							// per-character checks in ProcessText are not run for the text that
							// shifts into new positions.
							myTextBox.Text = myTextBox.Text.Remove((e.Key == Key.Back) ? caretPos - PhiCommon.CountSingle : caretPos, PhiCommon.CountSingle);
							//// Since the backspace key is handled by our formatter, we need to maintain control of the caret.
							myTextBox.CaretIndex = (e.Key == Key.Back) ? caretPos - PhiCommon.CountSingle : (caretPos <= myTextBox.Text.Length) ? caretPos : myTextBox.Text.Length;
						}
					}

					// Delete and Back are always marked handled here, even when nothing was
					// removed, so the TextBox never runs its own delete.
					e.Handled = true;
					return;
				}

				ProcessKey(e);
			}
		}

		/// <summary>PreviewTextInput event</summary>
		/// <param name="sender">Event generator</param>
		/// <param name="e">Event arguments</param>
		[Localizable(false)]
		//// Note that this must be Localizable(false); otherwise the Delete key doesn't work
		public void _PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Text))
			{
				// A tab is let through as focus movement rather than inserted, but it is still
				// marked handled so the TextBox does not insert it.
				if (CanBeEdited && e.Text != "\t")
				{
					ProcessText(e.Text);
				}

				// Input is marked handled even when it was rejected or the box is read-only, so
				// text only reaches the box through AddText.
				e.Handled = true;
			}
		}

		/// <summary>PreviewLostKeyboardFocus event</summary>
		/// <param name="sender">Event generator</param>
		/// <param name="e">Event arguments</param>
		public void _PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			//// If the window looses focus, e.g. Alt+Tab, lose the tool tip
			if (FormatterToolTip.IsVisible)
			{
				FormatterToolTip.Visibility = Visibility.Hidden;
			}

			if (CanBeEdited)
			{
				// A failed check shows the hint and marks the event handled, which keeps keyboard
				// focus in the box until the entry validates.
				EditValidationResult result = ValidateEntry();
				if (result != EditValidationResult.kEVRValid)
				{
					ShowTooltip(GetValidationErrorString(result), 0);
					e.Handled = true;
				}
			}
		}

		/// <summary>GotFocus event</summary>
		/// <param name="sender">Event generator</param>
		/// <param name="e">Event arguments</param>
		public void _GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			// Selecting all on focus lets the next keystroke replace the whole value; an empty box
			// is left alone.
			if(myTextBox.Text.Length > 0)
			{
				myTextBox.SelectAll();
			}

			GotFocus();
		}

		#endregion Events

 		/// <summary>Refreshes descriptor</summary>
		/// <param name="descriptor">New descriptor</param>
		public void RefreshDescriptor(string descriptor)
		{
			ParseDescriptor(descriptor);
		}

		/// <summary>Verifies that this string can be Pasted into the TextBox</summary>
		/// <param name="s">String we're trying to paste</param>
		/// <returns>True if we can paste it in, false otherwise</returns>
		protected virtual bool CanPaste(string s)
		{
			return true;
		}

		/// <summary>Parses descriptor</summary>
		/// <param name="descriptor">Descriptor</param>
		[Localizable(false)] // Because we're passing literals as exception messages, which shouldn't be localized
		protected virtual void ParseDescriptor(string descriptor)
		{
			myDescriptorArray = new List<string>();
			for (int i = 0; i < myTextBox.MaxLength; i++)
			{
				// Each position accepts one printable ASCII character, space through tilde.
				myDescriptorArray.Add(@"[\x20-\x7E]");
			}
		}

		/// <summary>Processes text input</summary>
		/// <param name="textInput">Input text</param>
		/// <returns>True if success, false otherwise</returns>
		protected virtual bool ProcessText(ref string textInput)
		{
			// The caret index picks the pattern from the per-character list; the list has
			// MaxLength entries, so this relies on the caret staying below MaxLength.
			if (Regex.IsMatch(textInput, myDescriptorArray[myTextBox.CaretIndex]))
			{
				return true;
			}

			return false;
		}

		/// <summary>Process key</summary>
		/// <param name="e">Event arguments</param>
		protected virtual void ProcessKey(KeyEventArgs e)
		{
			// Implement in child classes if you need to process other key events besides text input
		}

		/// <summary>Gets validation error string</summary>
		/// <param name="evResult">Validation result</param>
		/// <returns>String contining validation error string</returns>
		protected virtual string GetValidationErrorString(EditValidationResult evResult)
		{
			return string.Empty;
		}
 
		/// <summary>Validates entry and provides error ID in case of failure</summary>
		/// <returns>True is entry is valid, false otherwise</returns>
		protected virtual EditValidationResult ValidateEntry()
		{
			return EditValidationResult.kEVRValid;
		}

		/// <summary>Perform the display of the formatter info after a get focus
		/// does nothing but may be overidden bny the inherited formatter</summary>
		protected virtual void GotFocus()
		{
		}

		/// <summary>Processes text input</summary>
		/// <param name="text">String to input</param>
		protected void ProcessText(string text)
		{
			if (!CanBeEdited)
			{
				return;
			}

			if (ProcessText(ref text))
			{
				AddText(text);
			}
			else
			{
				ShowTooltip(GetValidationErrorString(EditValidationResult.kEVRCantRepresent), 0);
			}
		}

		/// <summary>Adds specified text at specified position</summary>
		/// <param name="text">String to add</param>
		/// <param name="position">Position to add text at</param>
		protected void AddText(string text, int position)
		{
			// The caret ends at the old caret plus the text length, not at position plus length,
			// so it moves as though the text were inserted where the caret was.
			int caretPos = myTextBox.CaretIndex;
			myTextBox.CaretIndex = position;
			AddText(text);
			myTextBox.CaretIndex = caretPos + text.Length;
		}

		/// <summary>Adds specified text to text box</summary>
		/// <param name="text">String to add</param>
		protected void AddText(string text)
		{
			if (text.Length == 0)
			{
				return;
			}

			// A selection is removed first, so typing over selected text replaces it.
			ClearSelectedText();

			int caretPos = myTextBox.CaretIndex;
			myTextBox.Text = myTextBox.Text.Insert(caretPos, text);
			myTextBox.CaretIndex = caretPos + text.Length;
		}

		/// <summary>Clears text currently selected</summary>
		private void ClearSelectedText()
		{
			if (myTextBox.SelectionLength > 0)
			{
				int selectionLength = myTextBox.SelectionLength;
				// Both branches give SelectionStart, so the conditional never changes the value.
				int selectionStart = (myTextBox.SelectionStart == 0) ?
					0 : myTextBox.SelectionStart;

				// The removal is skipped when the selection would run past the end of the text.
				if (myTextBox.Text.Length >= (selectionStart + selectionLength))
				{
					myTextBox.Text = myTextBox.Text.Remove(selectionStart, selectionLength);
				}

				myTextBox.SelectionStart = myTextBox.SelectionStart = selectionStart;
			}
		}

		/// <summary>Attaches to all events that could result in formatter movement in relation to text box</summary>
		private void AttachToolTipHideHandlers()
		{
			// The flag stops a second show from adding the same handlers again; they are removed
			// when the tool tip goes from visible to hidden.
			if (!myHideToolTipHandlerAttached)
			{
				myHideToolTipHandlerAttached = true;
				FormatterToolTip.IsVisibleChanged += DetachToolTipHideHandlers;

				Window win = System.Windows.Window.GetWindow(myTextBox);
				if (win != null)
				{
					// Moving the window or scrolling any enclosing ScrollViewer hides the hint,
					// since it would otherwise stay where it was while the text box moves.
					win.LocationChanged += HideHandler;

					ViewModel.FindVisualAncestors<ScrollViewer> visAnc = new ViewModel.FindVisualAncestors<ScrollViewer>();
					foreach (ScrollViewer scrView in visAnc.Find(myTextBox))
					{
						scrView.ScrollChanged += ScrollHideHandler;
					}
				}
			}
		}

		/// <summary>Detaches from all events that could result in formatter movement in relation to text box</summary>
		/// <param name="sender">Event generator</param>
		/// <param name="e">Event arguments</param>
		private void DetachToolTipHideHandlers(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Only a visible-to-hidden change detaches, and only when handlers are attached, so
			// each attach is matched by one detach.
			if (myHideToolTipHandlerAttached && (bool)e.OldValue && !(bool)e.NewValue)
			{
				myHideToolTipHandlerAttached = false;
				FormatterToolTip.IsVisibleChanged -= DetachToolTipHideHandlers;

				Window win =System.Windows.Window.GetWindow(myTextBox);
				if (win != null)
				{
					win.LocationChanged -= HideHandler;

					ViewModel.FindVisualAncestors<ScrollViewer> visAnc = new ViewModel.FindVisualAncestors<ScrollViewer>();
					foreach (ScrollViewer scrView in visAnc.Find(myTextBox))
					{
						scrView.ScrollChanged -= ScrollHideHandler;
					}
				}
			}
		}

		/// <summary>Hides formatter</summary>
		/// <param name="sender">Event generator</param>
		/// <param name="args">Event arguments</param>
		private void HideHandler(object sender, EventArgs args)
		{
			FormatterToolTip.IsOpen = false;
			FormatterToolTip.Visibility = Visibility.Hidden;
		}

		/// <summary>Hides formatter</summary>
		/// <param name="sender">Event generator</param>
		/// <param name="args">Event arguments</param>
		private void ScrollHideHandler(object sender, ScrollChangedEventArgs args)
		{
			// Scroll events whose source and original source differ in type are ignored, so
			// scrolling inside a nested element does not hide the hint.
			if (args.Source.GetType() != args.OriginalSource.GetType())
			{
				return;
			}

			FormatterToolTip.IsOpen = false;
			FormatterToolTip.Visibility = Visibility.Hidden;
		}

		/// <summary>Shows tool tip</summary>
		/// <param name="message">Message to show</param>
		/// <param name="width">Tool tip width</param>
		public void ShowTooltip(string message, int width)
		{
			// A hidden text box gets no hint and no handlers.
			if (myTextBox.IsVisible)
			{
				AttachToolTipHideHandlers();
				FormatterToolTip.Show(message, width);
			}
		}
	}
}

namespace Intuit.Dalvevik.Map.UI.Editing
{
	using System.ComponentModel;
	using System.Globalization;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Intuit.Dalvevik.Common;
	using Intuit.Dalvevik.Map.Resources;
    /// <content>Use this formatter for all numeric values. It is intelligent about thousands, ten thousands,
	///				decimal places, and negative numbers (can use a text box or a combo box).
	///				Descriptor Format: NumberOfDecimalPlaces:options:numberOfDigits</content>
	public class NumericFormatter : Formatter
	{
 		/// <content>Backing store for formatter info provider</content>
		private static NumberFormatInfo myNumberFormatInfo = new NumberFormatInfo();

		/// <content>Backing store for NumberOfDecimalPlaces property</content>
		private int myNumberOfDecimalPlaces;

		/// <content>Backing store for ExcludeDecimalPoint property</content>
		private bool myExcludeDecimalPoint;

		/// <summary>Initializes a new instance of the NumericFormatter class.</summary>
		/// <param name="tb">The TextBox to add formatting too</param>
		/// <param name="descriptor">The edit control type</param>
		public NumericFormatter(TextBox tb, string descriptor) :
			base(tb, descriptor)
		{
		}

		/// <summary>Gets or sets number of decimal places</summary>
		public int NumberOfDecimalPlaces
		{
			get { return myNumberOfDecimalPlaces; }
			set 
			{
				// Decimal places are clamped to 0 through 8; descriptor "12" gives 8, "-3" gives
				// 0.
				myNumberOfDecimalPlaces = value > 8 ? 8 : value < 0 ? 0 : value;

				// NumberOfDecimal places might be set by 2010 metadefs
				if (myNumberOfDecimalPlaces > 0)
				{
					// Asking for decimal places turns the decimal point back on, so the later of
					// the two settings wins.
					myExcludeDecimalPoint = false;
				}
			}
		}

		/// <summary>Gets or sets maximum number of digits</summary>
		public int MaxDigits { get; set; }

		/// <summary>Gets or sets a value indicating whether to exclude commas</summary>
		public bool ExcludeCommas { get; set; }

		/// <summary>Gets or sets a value indicating whether to exclude decimal points</summary>
		public bool ExcludeDecimalPoint 
		{
			get { return myExcludeDecimalPoint; }
			set 
			{
				myExcludeDecimalPoint = value;

				// Excluding the decimal should force us to change the NumberOfDecimalPlaces to zero.
				if (myExcludeDecimalPoint)
				{
					// Excluding the decimal point forces zero decimal places through the property,
					// keeping both settings consistent.
					NumberOfDecimalPlaces = PhiCommon.Empty;
				}
			}
		}

		/// <summary>Gets or sets a value indicating whether to show preceeding zero in .# - useful for states
		/// where only one digit is required for a percent</summary>
		public bool ShowPreceedingZero { get; set; }

		/// <summary>Parses descriptor</summary>
		/// <param name="descriptor">Descriptor</param>
		[Localizable(false)] // Because we're passing numbers and literals as parameters to string.Format
		protected override void ParseDescriptor(string descriptor)
		{
			// Defaults are reset on every parse, so RefreshDescriptor does not keep flags from an
			// earlier descriptor.
			ExcludeDecimalPoint = false;
			ExcludeCommas = false;
			ShowPreceedingZero = true;
			NumberOfDecimalPlaces = 0;
			MaxDigits = 14;

			if (string.IsNullOrEmpty(descriptor))
			{
				return;
			}

			// Descriptor "2:,0:9" gives 2 decimal places, no commas, no leading zero before the
			// point, and at most 9 digits; fields that are empty or do not parse keep their
			// defaults.
			string[] descriptors = descriptor.Split(':');
			if (descriptors.Length >= PhiCommon.CountSingle && !string.IsNullOrEmpty(descriptors[PhiCommon.Empty]))
			{
				int numDecimalPlaces = PhiCommon.Empty;
				if (int.TryParse(descriptors[PhiCommon.Empty], out numDecimalPlaces))
				{
					NumberOfDecimalPlaces = numDecimalPlaces;
				}
			}

			if (descriptors.Length >= PhiCommon.CountDouble && !string.IsNullOrEmpty(descriptors[PhiCommon.CountSingle]))
			{
				for (int i = 0; i < descriptors[PhiCommon.CountSingle].Length; i++)
				{
					switch (descriptors[PhiCommon.CountSingle][i])
					{
					// Other option characters are ignored.
					case ',':
						ExcludeCommas = true;
						break;
					case '.':
						ExcludeDecimalPoint = true;
						break;
					case '0':
						ShowPreceedingZero = false;
						break;
					}
				}
			}

			if (descriptors.Length >= PhiCommon.CountTriple && !string.IsNullOrEmpty(descriptors[PhiCommon.CountDouble]))
			{
				int numDigits = PhiCommon.Empty;
				if (int.TryParse(descriptors[PhiCommon.CountDouble], out numDigits))
				{
					MaxDigits = numDigits;
				}
			}
		}

		/// <summary>Gets validation error string</summary>
		/// <param name="evResult">Validation result</param>
		/// <returns>String containing validation result</returns>
		protected override string GetValidationErrorString(EditValidationResult evResult)
		{
			string retVal = string.Empty;
			if (evResult == EditValidationResult.kEVRCantRepresent)
			{
				retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Type_in_a_number;
			}
			else if (evResult == EditValidationResult.kEVRTooBig)
			{
				retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Value_Too_Large;
			}

			return retVal;
		}

		/// <summary>Validates entry</summary>
		/// <returns>Validation result</returns>
		protected override EditValidationResult ValidateEntry()
		{
			//// Re-format because certain cases cannot be handled while editing. Ex: String of '.'s
			ApplyFormat();

			// Only digits count toward the limit; minus signs, commas and points are stripped, so
			// "-1,234.56" counts as 6 digits.
			string tempStr = Regex.Replace(myTextBox.Text,
					"[-,.]",
					string.Empty);

			//// Until Metadef changes get validated, force all itemized to conform to OYTF 
			if (IsItemized)
			{
				// Itemized entries are held to 9 digits whatever the descriptor said, and this
				// overwrites MaxDigits itself.
				MaxDigits = 9;
			}

			if (tempStr.Length > MaxDigits)
			{
				return EditValidationResult.kEVRTooBig;
			}

			return EditValidationResult.kEVRValid;
		}

		/// <summary>Processes text input</summary>
		/// <param name="textInput">Input text</param>
		/// <returns>True if success, false otherwise</returns>
		[Localizable(false)]	//// Because they are literals
		protected override bool ProcessText(ref string textInput)
		{
			//// Return the correct error string if we can't process the input
			if (!Regex.IsMatch(textInput, @"^[0-9.,\-]"))
			{
				return false;
			}

			//// Don't Process if the user has entered the maximum number of characters
			if (MaximumNumberOfDigits() && myTextBox.SelectionLength == PhiCommon.Empty)
			{
				return false;
			}

			//// Special case because numeric strings use commas
			if (textInput == ",")
			{
				if (ExcludeCommas)
				{
					return false;
				}
				else if (myTextBox.CaretIndex == PhiCommon.Empty)
				{
					return false;
				}
				else if (myTextBox.Text.Contains(".") &&
					(myTextBox.CaretIndex > myTextBox.Text.IndexOf('.')))
				{
					return false;
				}
			}
			
			//// Special case because numeric strings use dots
			if (textInput == ".")
			{
				//// If there is a selection of text, and it didn't include a '.' then we don't want to
				//// return false, because we're just over-writing any existing '.'s like we should be
				bool isValidDelete = (myTextBox.SelectionLength > PhiCommon.Empty) && myTextBox.SelectedText.Contains(".");
				if (myTextBox.Text.Contains(".") && !isValidDelete)
				{
					return false;
				}
				else
				{
					return true;
				}
			}

			//// Allow negative signs in the beginning
			if (textInput == "-")
			{
				if (myTextBox.Text.Contains("-"))
				{
					return false;
				}
				else if (myTextBox.CaretIndex > PhiCommon.Empty)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>Checks whether we reached the maximum number of allowed digits</summary>
		/// <returns>True if reached, false otherwise</returns>
		protected bool MaximumNumberOfDigits()
		{
			string tempStr = myTextBox.Text;

			//// Until Metadef changes get validated, force all itemized to conform to OYTF 
			if (IsItemized)
			{
				MaxDigits = 9;
			}

			tempStr = Regex.Replace(tempStr,
				"[-,.]",
				string.Empty);

			return (tempStr.Length >= MaxDigits);
		}

		/// <summary>Apply formatting to string - useful for following specifications</summary>
		[Localizable(false)] // Applying data format here
		protected void ApplyFormat()
		{
			string curString = myTextBox.Text;

			if (curString.Length == PhiCommon.Empty)
			{
				return;
			}

			//// Strip out thousand separators so that we can determine if we will be fine with just
			//// the number of characters that were entered in the textbox
			curString = Regex.Replace(curString, 
				"[,]",
				string.Empty);

			//// Insert thousand separators
			string format = "#";
			// With defaults and 2 places the format is "#,0.00", so 1234.5 shows as "1,234.50" and
			// 0.5 as "0.50"; with zero places and the point allowed, "'.'" adds a quoted literal
			// point.
			format += (ExcludeCommas ? string.Empty : ",");
			format += (!ShowPreceedingZero ? "#" : "0");
			format += (ExcludeDecimalPoint ? string.Empty : ".");
			format += (NumberOfDecimalPlaces == PhiCommon.Empty && !ExcludeDecimalPoint ? "'.'" : string.Empty);
	
			//// Insert correct decimal places depending on user parameter
			for (int i = PhiCommon.Empty; i < NumberOfDecimalPlaces; i++)
			{
				format += "0";
			}

			double parsedValue = 0.0;
			// Text that does not parse, such as a lone "-", is left as typed.
			if (double.TryParse(curString, out parsedValue))
			{
				// A freshly constructed NumberFormatInfo is used, so the output uses
				// invariant-style separators, not the user's culture.
				myTextBox.Text = parsedValue.ToString(format, myNumberFormatInfo);
			}
		}
	} //// class NumericFormatter
}
 
namespace Intuit.Dalvevik.Map.UI.Editing
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Intuit.Dalvevik.Common;
	using Intuit.Dalvevik.Map.Resources;

	/// <content>General simple formatter with masks.
	/// Descriptor format: '~' before the mask to enable tainted text; 'XXXXX-XXXXXX' mask format</content>
	public class SimpleMaskFormatter : Formatter
	{
		/// <summary>Form processing type</summary>
		private enum FormatterMaskType : int
		{
			/// <content>One of the typical types of processing.</content>
			other = 0,

			/// <content>SSN - Social Secure Number.</content>
			ssn = 1,

			/// <content>EIN - Employee Identification Number.</content>
			ein = 2,

			/// <content>Phone Number.</content>
			phone = 3,

			/// <content>Zip code.</content>
			zip = 4,

			/// <content>Year.</content>
			year = 5
		}

		/// <summary>Initializes a new instance of the SimpleMaskFormatter class.</summary>
		/// <param name="tb">The TextBox to attach to</param>
		/// <param name="descriptor">The edit control descriptor</param>
		public SimpleMaskFormatter(TextBox tb, string descriptor) :
		    base(tb, descriptor)
		{
		}

		/// <summary>Gets or sets type of mask</summary>
		private FormatterMaskType MaskType { get; set; }

		/// <summary>Gets or sets expression to use in parsing input</summary>
		protected string Expression { get; set; }

		/// <summary>Gets or sets simple mask string</summary>
		protected string SimpleMask { get; set; }

		/// <summary>Gets or sets a value indicating whether to allow tainted input</summary>
		protected bool Taintable { get; set; }

		/// <summary>Gets or sets the maximum number of input characters</summary>
		/// <remarks>Either mask length, if not tainted or 11, if tainted</remarks>
		protected int MaxCharacters { get; set; }

		/// <summary>Parses descriptor</summary>
		/// <param name="descriptor">Descriptor</param>
		[Localizable(false)] // Because we're passing literals as exception messages, which shouldn't be localized
		protected override void ParseDescriptor(string descriptor)
		{
			Taintable = false;
			SimpleMask = string.Empty;
			Expression = string.Empty;

			if (descriptor.Length == PhiCommon.Empty)
			{
				return;
			}

			// A leading '~' allows text that breaks the mask and is then removed, so
			// "~###-##-####" is an SSN mask that accepts other text.
			if (descriptor[PhiCommon.Empty] == '~')
			{
				Taintable = true;
				descriptor = descriptor.Remove(PhiCommon.Empty, PhiCommon.CountSingle);
			}

			//// Convert to a reg ex
			StringBuilder strb = new StringBuilder("[");

			////Allow any numeric digits '#'
			if (descriptor.Contains("#"))
			{
				strb.Append("0-9");
			}

			//// Allow any valid characters the user might need for a tainted string
			string charString = Regex.Replace(descriptor, "[#]", string.Empty);
			string appendedString = string.Empty;
			for (int i = 0; i < charString.Length; i++)
			{
				// Literal characters go into the class unescaped, so a mask literal such as ']' or
				// '\' changes the pattern's meaning.
				if (!appendedString.Contains(charString[i].ToString()))
				{
					appendedString += charString[i].ToString();
				}
			}

			if (appendedString.Length > PhiCommon.Empty)
			{
				strb.Append(appendedString);
			}
			strb.Append("]");

			Expression = strb.ToString();
			SimpleMask = descriptor;
			// Mask text may be up to 11 characters; otherwise input is limited to the mask length.
			MaxCharacters = Taintable ? 11 : SimpleMask.Length;

			//// Set up the mask type for the UI paste bug
			if (SimpleMask == "###-##-####" ||
				SimpleMask == "###/##/####" ||
				SimpleMask == "### ## ####")
			{
				MaskType = FormatterMaskType.ssn;
			}
			else if (SimpleMask == "##-#######" ||
					 SimpleMask == "##/#######" ||
					 SimpleMask == "## #######")
			{
				MaskType = FormatterMaskType.ein;
			}
			else if (SimpleMask == "#####-####")
			{
				MaskType = FormatterMaskType.zip;
			}
			else if (SimpleMask.IndexOf("(###)") != -1)
			{
				MaskType = FormatterMaskType.phone;
			}
			else if (SimpleMask == "####")
			{
				MaskType = FormatterMaskType.year;
			}
			else
			{
				MaskType = FormatterMaskType.other;
			}
		}

		/// <summary>Gets validation error string</summary>
		/// <param name="evResult">Validation result</param>
		/// <returns>String containing validation error string</returns>
		protected override string GetValidationErrorString(EditValidationResult evResult)
		{
			string retVal = string.Empty;
			if (evResult == EditValidationResult.kEVRBadEIN)
			{
				retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Invalid_EIN;
			}
			else if (evResult == EditValidationResult.kEVRBadSSN)
			{
				retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Invalid_SSN;
			}
			else if (evResult == EditValidationResult.kEVRCantRepresent)
			{
				if (MaskType == FormatterMaskType.ssn)
				{
					retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Type_in_a_SSN;
				}
				else if (MaskType == FormatterMaskType.ein)
				{
					retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Type_in_an_EIN;
				}
				else if (MaskType == FormatterMaskType.phone)
				{
					retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Type_in_a_phone_number;
				}
				else if (MaskType == FormatterMaskType.zip)
				{
					retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Type_in_a_zip_code;
				}
				else if (MaskType == FormatterMaskType.year)
				{
					retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Type_in_a_year;
				}
				else if (MaskType == FormatterMaskType.other)
				{
					retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Type_in_a_valid_value;
				}
 
			}

			return retVal;
		}

		/// <summary>Validates entry</summary>
		/// <returns>Validation error</returns>
		protected override EditValidationResult ValidateEntry()
		{
			if (myTextBox.Text.Length == 0)
			{
				return EditValidationResult.kEVRValid;
			}

			// An untainted field must match the mask character by character up to its current
			// length; a partial entry passes except for SSN and EIN.
			if (!Taintable)
			{
				//// Check for too many characters
				if (myTextBox.Text.Length > SimpleMask.Length)
				{
					return EditValidationResult.kEVRCantRepresent;
				}

				//// Check the mask
				for (int i = 0; i < myTextBox.Text.Length; i++)
				{
					// In mask '#'s can represent any digit
					if ((SimpleMask[i] == '#' &&
						 !char.IsDigit(myTextBox.Text[i])) ||
						(SimpleMask[i] != '#' &&
						 SimpleMask[i] != myTextBox.Text[i]))
					{
						return EditValidationResult.kEVRCantRepresent;
					}
				}

				//// Check for EIN or SSN
				if ((MaskType == FormatterMaskType.ssn || MaskType == FormatterMaskType.ein) &&
					myTextBox.Text.Length < SimpleMask.Length)
				{
					return (MaskType == FormatterMaskType.ein) ?
						EditValidationResult.kEVRBadEIN : EditValidationResult.kEVRBadSSN;
				}
			}
			else if (myTextBox.Text.Length > MaxCharacters)
			{
				return EditValidationResult.kEVRCantRepresent;
			}

			return EditValidationResult.kEVRValid;
		}

		/// <summary>Processes text input</summary>
		/// <param name="textInput">Input text</param>
		/// <returns>True if success, false otherwise</returns>
		[Localizable(false)] // Because we're using specifics from masks - literals
		protected override bool ProcessText(ref string textInput)
		{
			//// Make sure the string is only characters we can accept
			bool isMatched = Regex.IsMatch(textInput, Expression);
			// Taintable fields accept characters outside the mask's class as well.
			if (!Taintable && !isMatched)
			{
				return false;
			}

			//// Don't allow the user to enter too many characters
			if (myTextBox.Text.Length == MaxCharacters && myTextBox.SelectionLength == PhiCommon.Empty)
			{
				return false;
			}

			//// Always allow for tainted input.
			if (Tainted)
			{
				return true;
			}

			//// Don't allow the user to enter an untainted field after their data is full
			if (myTextBox.Text.Length == SimpleMask.Length && myTextBox.SelectionLength == PhiCommon.Empty)
			{
				return false;
			}
			
			int caretPos = myTextBox.CaretIndex;
			//// Handle masks
			if (caretPos < SimpleMask.Length)
			{
				if (SimpleMask[caretPos] == '#')
				{
					if (Regex.IsMatch(textInput, "[0-9]"))
					{
						return true;
					}
				}
				else
				{
					//// Deal with a skipped '-'
					if (SimpleMask[caretPos] == textInput[PhiCommon.Empty])
					{
						return true;
					}
				}

				//// If the mask requires a character to be entered, try inputing it
				string addedText = SimpleMask[caretPos].ToString();
				if (addedText != "#")
				{
					AddText(addedText);
					// The recursion ends because each step moves the caret forward and the mask is
					// finite; a failed retry still leaves the inserted literal in the text.
					if (ProcessText(ref textInput))
					{
						return true;
					}
				}
				
				//// All the other exit clauses failed and we have another character to process, if it makes
				//// our data tainted then let it go through
				if (Taintable)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>Gets a value indicating whether Taintable is selected and data matches mask in such a way that
		/// characters added outside the mask will taint it</summary>
		protected bool Tainted
		{
			get
			{
				//// We're not allowing tainted text masks
				if (!Taintable)
				{
					return false;
				}

				//// We haven't entered anything yet.
				if (myTextBox.Text.Length == 0)
				{
					return false;
				}
				
				//// The user has selected all of the text, and is going to enter
				//// new untainted text over it
				if (myTextBox.SelectionLength == myTextBox.Text.Length)
				{
					return false;
				}

				//// We've already tainted the string
				if (myTextBox.Text.Length > SimpleMask.Length)
				{
					return true;
				}

				//// See if the mask is still valid
				bool retVal = false;
				// Text is tainted once any character breaks the mask; the earlier length check
				// keeps the index inside the mask.
				for (int i = 0; i < myTextBox.Text.Length; i++)
				{
					// In mask '#'s can represent any digit
					if ((SimpleMask[i] == '#' &&
						 !char.IsDigit(myTextBox.Text[i])) ||
						(SimpleMask[i] != '#' &&
						 SimpleMask[i] != myTextBox.Text[i]))
					{
						retVal = true;
						break;
					}
				}

				return retVal;
			}
		}
	} //// class SimpleMaskFormatter
}
 
namespace Intuit.Dalvevik.Map.UI.Editing
{
	using System.ComponentModel;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Intuit.Dalvevik.Common;
	using Intuit.Dalvevik.Map.Resources;

	/// <content>General simple formatter. Uses Reg Ex descriptors.</content>
	public class SimpleStringFormatter : Formatter
	{
		/// <summary>Initializes a new instance of the SimpleStringFormatter class.</summary>
		/// <param name="tb">The TextBox to attach to</param>
		/// <param name="descriptor">The edit control type</param>
		public SimpleStringFormatter(TextBox tb, string descriptor) :
		    base(tb, descriptor)
		{
		}

		/// <summary>Gets or sets expression to use in parsing input</summary>
		protected string Expression { get; set; }

		/// <summary>Parses descriptor</summary>
		/// <param name="descriptor">Descriptor</param>
		[Localizable(false)] // Because we're passing literals as exception messages, which shouldn't be localized
		protected override void ParseDescriptor(string descriptor)
		{
			StringBuilder builder = new StringBuilder();
			// An empty descriptor allows any printable ASCII character.
			if (descriptor.Length == PhiCommon.Empty)
			{
				builder.Append("[");
				builder.Append(@"\x20-\x7E");
				builder.Append("]");
			}
			else
			{
				// Brackets are added only when missing, so "A-Z0-9" and "[A-Z0-9]" both become
				// "[A-Z0-9]"; the result is matched per character, without anchors.
				if (descriptor[PhiCommon.Empty] != '[')
				{
					builder.Append("["); 
				}

				for (int i = PhiCommon.Empty; i < descriptor.Length; i++)
				{
					builder.Append(descriptor[i]);

				}

				if (descriptor[descriptor.Length - PhiCommon.CountSingle] != ']')
				{
					builder.Append("]");
				}
			}

			Expression = builder.ToString();
		}

		/// <summary>Gets validation error string</summary>
		/// <param name="evResult">Validation result</param>
		/// <returns>String containing validation error string</returns>
		protected override string GetValidationErrorString(EditValidationResult evResult)
		{
			string retVal = string.Empty;
			if (evResult == EditValidationResult.kEVRCantRepresent)
			{
				retVal = Intuit.Dalvevik.Map.Resources.CS_Resource.Invalid_character_or_too_many_characters;
			}
			return retVal;
		}

		/// <summary>Verifies that this string can be pasted into the text box</summary>
		/// <param name="s">Input string</param>
		/// <returns>True if success, false otherwise</returns>
		protected override bool CanPaste(string s)
		{
			bool retVal = true;
			// Every character must match and the combined length must fit MaxLength; selected text
			// is not subtracted, so replacing a selection can still be refused.
			for (int i = PhiCommon.Empty; i < s.Length && retVal; i++)
			{
				retVal = Regex.IsMatch(s[i].ToString(), Expression);
			}

			if (retVal)
			{
				retVal = (s.Length + myTextBox.Text.Length) <= myTextBox.MaxLength;
			}

			return retVal;
		}

		/// <summary>Processes text input</summary>
		/// <param name="textInput">Input text</param>
		/// <returns>True if success, false otherwise</returns>
		protected override bool ProcessText(ref string textInput)
		{
			//// Don't allow the user to enter in more characters after they've already filled the entry
			if (myTextBox.Text.Length == myTextBox.MaxLength && myTextBox.SelectionLength == PhiCommon.Empty)
			{
				return false;
			}

			//// Return the correct error string if we can't process the input
			bool retVal = Regex.IsMatch(textInput, Expression);
			if (!retVal)
			{
				//// Some of our metadefs must be deficient as it seems that if you don't say a-zA-Z it won't match A-Z
				//// both upper and lower case. Therefore convert all text to upper, reg exp will never match lower case we discovered.
				textInput = textInput.ToUpper();
				retVal = Regex.IsMatch(textInput, Expression);
			}

			return retVal;
		}
	} //// class SimpleStringFormatter
}
