/*
 * Attached behaviors that let an editable list grow a new row as the user finishes editing in it.
 * Setting CreateRowCommand on a Selector hooks routed lost-focus, selection-changed and
 * preview-key events that bubble up from the text boxes, check boxes and combo boxes inside it.
 * Each of those calls AddRowsIfNeeded, which hands the list's SelectedIndex to the command. For
 * text boxes, a Tab or Return pressed just before focus left is remembered in a static flag. If a
 * row was then added, FocusOnAddCommand is asked through a TestLastElement whether that box was
 * the last one, and if so focus moves into the newest row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.ViewModel.DltHelperClass
{
   /// <summary>
   /// Passed to FocusOnAddCommand; the command sets LastElement to true to ask for focus to move
   /// into the last row.
   /// </summary>
   public class TestLastElement
   {
      public bool LastElement { get; set; }
      public TextBox TestTextBox { get; set; }
   }

	public class RowBehavior
	{
		public static readonly DependencyProperty CreateRowCommandProperty =
			 DependencyProperty.RegisterAttached("CreateRowCommand",
																					 typeof(ICommand),
																					 typeof(RowBehavior),
				new UIPropertyMetadata(null, OnCommandChanged));

		public static readonly DependencyProperty FocusOnAddCommandProperty =
			 DependencyProperty.RegisterAttached("FocusOnAddCommand",
																					 typeof(ICommand),
																					 typeof(RowBehavior),
				new UIPropertyMetadata());

		public static ICommand GetCreateRowCommand(DependencyObject obj) { return (ICommand)obj.GetValue(CreateRowCommandProperty); }
		public static void SetCreateRowCommand(DependencyObject obj, ICommand value) { obj.SetValue(CreateRowCommandProperty, value); }

		public static ICommand GetFocusOnAddCommand(DependencyObject obj) { return (ICommand)obj.GetValue(FocusOnAddCommandProperty); }
		public static void SetFocusOnAddCommand(DependencyObject obj, ICommand value) { obj.SetValue(FocusOnAddCommandProperty, value); }

		public static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The attached element must be a FrameworkElement, and the handlers below also cast
			// the sender to Selector.
			var element = (FrameworkElement)d;

			// UNSUBSCRIBE from growing list
			if(e.OldValue == null)
			{
				// New delegates over the same static methods compare equal to the ones added
				// below, so these calls remove them.
				element.RemoveHandler(UIElement.LostFocusEvent, new RoutedEventHandler(OnTextLostFocusChanged));
				element.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(OnSelectionChanged));
				element.RemoveHandler(UIElement.LostFocusEvent, new RoutedEventHandler(OnCheckBoxLostFocusChanged));
				element.RemoveHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(OnPreviewTextKeyDown));
				SetAreEventsAttached(d, false);
			}

			// SUBSCRIBE to growing list
			if(e.NewValue != null && GetAreEventsAttached(d) == false)
			{
				// AreEventsAttached keeps a second non-null command from adding a second set of
				// handlers; until it is reset, only the command value changes.
				element.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(OnTextLostFocusChanged));
				element.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(OnSelectionChanged));
				element.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(OnCheckBoxLostFocusChanged));
				element.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(OnPreviewTextKeyDown));
				SetAreEventsAttached(d, true); // only attach events once            
			}
		}

		/// <summary>
		/// Shared by every list using this behavior; set on key-down and cleared at the end of each
		/// text box lost-focus.
		/// </summary>
		static bool myTextTab = false;

		static void OnPreviewTextKeyDown(object sender, KeyEventArgs e)
		{
			TextBox tb = e.OriginalSource as TextBox;
			// && binds tighter than ||, so this means plain Tab with no modifiers, or Return with
			// any modifiers; Shift+Tab does not set the flag.
			if(tb != null && (e.Key == Key.Tab && e.KeyboardDevice.Modifiers == ModifierKeys.None || e.Key == Key.Return))
			{
				myTextTab = true;
			}
		}

      public static void OnCheckBoxLostFocusChanged(object sender, RoutedEventArgs e)
      {
         CheckBox cb = e.OriginalSource as CheckBox;
         if ( cb == null )
            return;
         
         // Lost focus bubbles up to the list, so sender is the element the behavior was attached
         // to and must be a Selector.
         Selector select = (Selector)sender;
         AddRowsIfNeeded( select );
      }

		public static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
         ComboBox cb = e.OriginalSource as ComboBox;
         if ( cb == null )
            return;

         Selector select = (Selector)sender;
			AddRowsIfNeeded(select);
		}

		public static void OnTextLostFocusChanged(object sender, RoutedEventArgs e)
		{
			TextBox tb = e.OriginalSource as TextBox;
			if (tb == null)
				return;

			Selector select = (Selector)sender;
			// Focus moves only when a row was actually created and the box was left by Tab or
			// Return, not by a mouse click.
			if (AddRowsIfNeeded(select))
			{
				if (myTextTab)
				{
					FocusChangeIfNeeded(sender, tb, select);
				}
			}
			// Cleared whether or not a row was added, so a stale key press cannot affect a later
			// focus loss.
			myTextTab = false;
		}

		private static void FocusChangeIfNeeded(object sender, TextBox tb, Selector selectList)
		{
			ICommand focusCmd = GetFocusOnAddCommand(selectList);
			if(focusCmd != null)
			{
				TestLastElement testObject = new TestLastElement();
				testObject.LastElement = false;
				testObject.TestTextBox = tb;
				// The command runs synchronously and reports back through the object it was given.
				focusCmd.Execute(testObject);

				if(testObject.LastElement)
				{
					ListView listView = sender as ListView;
					if(listView != null)
					{
						// The new row is expected at the end of the list; it is scrolled into view
						// so that its container can be looked up.
						int lastIndex = listView.Items.Count - 1;
						listView.ScrollIntoView(listView.Items[lastIndex]);

						ListViewItem item = listView.ItemContainerGenerator.ContainerFromIndex(lastIndex) as ListViewItem;
						
						// A descendant whose name starts with "dlt" is preferred; otherwise the
						// first focusable descendant is used.
						UIElement itemElement = VisualTreeHelpers.GetDescendantStartsWithName(item, "dlt") as UIElement;

						if(itemElement == null)
						{
							itemElement = VisualTreeHelpers.GetFirstFocusableDescendent(item) as UIElement;
						}

						if(itemElement != null)
						{
							// Focus is queued on the dispatcher, so it runs after this handler
							// returns.
							WpfHelpers.DelayedFocus(itemElement);
						}
					}
				}
			}
		}

		public static bool AddRowsIfNeeded(Selector selectList)
		{
			ICommand cmd = GetCreateRowCommand(selectList);
			if(cmd != null)
			{
				// The command receives the current SelectedIndex and decides itself whether a row
				// is needed; the return value reports whether it ran.
				int index = selectList.SelectedIndex;
				if(cmd.CanExecute(index))
				{
					cmd.Execute(index);
					return true;
				}
			}
			return false;
		}

		private static readonly DependencyProperty AreEventsAttachedProperty =
							 DependencyProperty.RegisterAttached("AreEventsAttached",
																							 typeof(bool),
																							 typeof(RowBehavior),
				new UIPropertyMetadata(false));

		private static bool GetAreEventsAttached(DependencyObject obj) { return (bool)obj.GetValue(AreEventsAttachedProperty); }
		private static void SetAreEventsAttached(DependencyObject obj, bool value) { obj.SetValue(AreEventsAttachedProperty, value); }
	}
}
