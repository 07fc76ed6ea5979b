/*
 * Lets a non-editable ComboBox commit the highlighted drop-down item when Tab is pressed. Setting
 * the attached command hooks the combo's KeyDown. On Tab, the handler finds the focused
 * ComboBoxItem inside the open popup, executes the command with that item's DataContext and closes
 * the drop-down. The handler reads the command from the combo on every key press, so it must stay
 * set for the hook to act.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// Provide behavior to ComboBox item when use Tab key.
    /// Popup's ComboBox item is not focusable by default. It's not able to trigger KeyDown event handler.
    /// </summary> 
    public class PopupTabBehavior
    {
        public static void SetTabBehavior(DependencyObject obj, ICommand value)
        {
            obj.SetValue(TabProperty, value);
        }

        /// <summary>
        /// Registered under the name TabPressed with a change callback; the callback below is what
        /// hooks and unhooks the key handler.
        /// </summary>
        public static DependencyProperty TabProperty =
            DependencyProperty.RegisterAttached("TabPressed", typeof(ICommand), typeof(PopupTabBehavior), new UIPropertyMetadata(TabPressed));

        private static void TabPressed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ComboBox comboBox = obj as ComboBox;
            if (comboBox == null)
            {
                throw new System.InvalidOperationException("This behavior can be attached to ComboBox item only.");
            }

            // Only null-to-value and value-to-null transitions touch the subscription, so swapping
            // one command for another keeps a single KeyDown handler.
            if (e.NewValue != null && e.OldValue == null)
            {
                comboBox.KeyDown += OnTabPressed;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                comboBox.KeyDown -= OnTabPressed;
            }
        }

        [Localizable(false)]
        private static void OnTabPressed(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
            {
                return;
            }

            UIElement element = sender as UIElement;
            if (element == null)
            {
                return;
            }

            ICommand command = element.GetValue(TabProperty) as ICommand;
            if (command == null)
            {
                return;
            }

            // apply Tab behavior only on Popup's ComboBox item.
            ComboBox combo = sender as ComboBox;
            if (combo == null)
            {
                return;
            }

            Popup popup = combo.Template.FindName("PART_Popup", combo) as Popup;
            // Tab is left to normal handling unless the drop-down is open, the combo is not
            // editable and its template contains a Popup named PART_Popup.
            if (combo.IsDropDownOpen == false || combo.IsEditable || popup == null)
            {
                return;
            }

            // The popup's child is used to locate the window whose focused element is read;
            // anything other than a ComboBoxItem there leaves Tab alone.
            var listBoxItem = FocusManager.GetFocusedElement(Window.GetWindow(popup.Child)) as ComboBoxItem;
            if (listBoxItem == null)
            {
                return;
            }

            command.Execute(listBoxItem.DataContext);
            combo.IsDropDownOpen = false;
            // Setting Handled stops further processing of this Tab press, including the usual
            // focus move.
            e.Handled = true;
        }
    }
}
