/*
 * Makes ToggleButtons that share an attached Name act as one radio group, including inside
 * containers that do not manage tab order themselves. Setting Name registers the button in a
 * static map from group name to weak references and attaches its Checked, Unchecked, key, focus
 * and load handlers. Unloading unregisters the button, and a later load registers it again.
 * Checking one member unchecks the others, and each change runs that member's ValueChanged command
 * with true or false. Up and Down cycle the checked member, Tab leaves the group, and focus
 * arriving from outside is sent to the checked member.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.ViewModel
{
    public static class RadioButtonGroupBehavior
    {
        /// <summary>
        /// Command run by CallHandler with true when a button becomes checked and false when it
        /// becomes unchecked; it is read from the button that changed, so each member can carry its
        /// own command.
        /// </summary>
        public static DependencyProperty ValueChangedProperty =
            DependencyProperty.RegisterAttached("ValueChanged", typeof(ICommand), typeof(RadioButtonGroupBehavior));

        public static void SetValueChanged(DependencyObject target, ICommand value)
        {
            target.SetValue(ValueChangedProperty, value);
        }

        /// <summary>
        /// Group key; changing it moves the button between groups through OnNameChanged, and a null
        /// or empty value means no group.
        /// </summary>
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.RegisterAttached(
                "Name",
                typeof(string),
                typeof(RadioButtonGroupBehavior),
                new PropertyMetadata(OnNameChanged));

        public static void SetName(DependencyObject target, string value)
        {
            target.SetValue(NameProperty, value);
        }

        public static string GetName(DependencyObject target)
        {
            return (string)target.GetValue(NameProperty);
        }

        /// <summary>
        /// Created by the first Register; each handler that reads it is attached by Register, so
        /// those lookups find it already created. Weak references let registered buttons be
        /// collected, and dead entries are removed whenever a list is walked.
        /// </summary>
        private static Dictionary<string, List<System.WeakReference>> myGroupNameToElements;
        /// <summary>
        /// True only while a Tab press is being processed, so OnGotKeyboardFocus does not pull
        /// focus back to the checked member as MoveFocus walks out of the group.
        /// </summary>
        private static bool myTabbing;

        private static void OnNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ToggleButton target = obj as ToggleButton;
            string newGroupName = e.NewValue as string;
            string oldGroupName = e.OldValue as string;

            // Any target that is not a ToggleButton or a subclass such as RadioButton throws here.
            if (target == null)
            {
                throw new System.InvalidOperationException(
                    string.Format("RadioButtonGroupBehavior Error; Target Element must be a ToggleButton, but found {0}", obj.GetType().ToString()));
            }

            // Leaving the old group first detaches the handlers, so Register then attaches them
            // only once.
            if (!string.IsNullOrEmpty(oldGroupName))
            {
                Unregister(oldGroupName, target);
            }

            if (!string.IsNullOrEmpty(newGroupName))
            {
                Register(newGroupName, target);
            }
        }

        private static void OnChecked(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            if (toggleButton == null)
            {
                return;
            }

            // Runs this button's command with true, then unchecks the other checked members, whose
            // own Unchecked handlers report false.
            UpdateRadioButtonGroupBehavior(toggleButton, GetName(toggleButton));
            Keyboard.Focus(toggleButton); // HACK: To ensure we give the Checked button focus if someone clicks on it
        }

        private static void OnUnchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            if (toggleButton == null)
            {
                return;
            }

            // Fires both for a direct uncheck and for the unchecking done by
            // UpdateRadioButtonGroupBehavior when another member is checked.
            CallHandler(toggleButton, false);
        }

        private static void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            if (toggleButton == null)
            {
                return;
            }

            // Handlers other than Loaded are detached on unload. If the same button loads
            // again, OnLoaded registers it under its current Name.
            Unregister(GetName(toggleButton), toggleButton);
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            string groupName = toggleButton == null ? null : GetName(toggleButton);
            // The membership test keeps a button that is already registered, such as one whose
            // Name was set before its first load, from being added twice with duplicate handlers.
            if (!string.IsNullOrEmpty(groupName) && !RadioButtonInGroup(toggleButton, groupName))
            {
                Register(groupName, toggleButton);
            }
        }

        /// <summary>
        /// Implementing RadioButton type keyboard navigation functionality if RadioButton is hosted inside NON- tabbable collection container
        /// </summary>
        /// <param name="sender">Source element</param>
        /// <param name="e">Key Event Args</param>
        private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;

            if (toggleButton == null)
            {
                return;
            }

            if (e.Key == Key.Down)
            {
                // "Down" Key press emulates RadioButton type "Next Button selection and focus setting"
                ToggleButton nextToggle = NextRadioButtonInGroup(toggleButton, GetName(toggleButton));
                // Null when the group has one entry or fewer, or when the neighbour's reference
                // has been collected; the key then goes on unhandled.
                if (nextToggle != null)
                {
                    // Checking the neighbour raises its Checked event, so OnChecked clears the
                    // previously checked member and runs the commands.
                    nextToggle.IsChecked = true;
                    Keyboard.Focus(nextToggle);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Up)
            {
                // "Up" Key press emulates RadioButton type "Previous Button selection and focus setting"
                ToggleButton previousToggle = PreviousRadioButtonInGroup(toggleButton, GetName(toggleButton));
                if (previousToggle != null)
                {
                    previousToggle.IsChecked = true;
                    Keyboard.Focus(previousToggle);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Tab)
            {
                // "Tab" Key behavioral logic needs to ensure we get in and out of the RadioButton group
                myTabbing = true;
                // Modifiers must equal Shift exactly; Shift combined with another modifier takes
                // the forward path.
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    MoveToPreviousTabGroup(toggleButton);
                    e.Handled = true;
                }
                else
                {
                    MoveToNextTabGroup(toggleButton);
                    e.Handled = true;
                }

                myTabbing = false;
            }
        }

        /// <summary>
        /// Implementing GotKeyboardFocus behavior if RadioButton is hosted inside NON- tabbable collection container
        /// </summary>
        /// <param name="sender">Source element</param>
        /// <param name="e">Keyboard event args</param>
        private static void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;

            // While Tab is walking focus, arrivals are left where they land.
            if (toggleButton == null || myTabbing)
            {
                return;
            }
            
            ToggleButton checkedRadioButton = FindCheckedRadioButtonInGroup(GetName(toggleButton));
            // The checked member may always keep focus.
            if (toggleButton == checkedRadioButton)
            {
                return;
            }
            
            ToggleButton oldFocus = e.OldFocus as ToggleButton;
            ToggleButton newFocus = e.NewFocus as ToggleButton;

            // Under the circumstance where all levels of keyboard focus are in the RadioButton Group do we want to allow RadioButtons in the same group to keep focus
            if (newFocus != null && checkedRadioButton == oldFocus && RadioButtonInGroup(newFocus, GetName(newFocus)))
            {
                return;
            }
            
            // Any other arrival is redirected to the checked member, so entering the group lands
            // on its current choice.
            Keyboard.Focus(checkedRadioButton);
        }

        /// <summary>
        /// Moves focus backwards one step at a time until it lands on something that is not a
        /// member of tb's group, or MoveFocus reports no move. Example: with members A, B and C in
        /// tab order and focus on C, focus passes through B and A and stops on the element before
        /// A.
        /// </summary>
        private static void MoveToPreviousTabGroup(ToggleButton tb)
        {
            ToggleButton current = tb;
            while (current.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous)))
            {
                current = Keyboard.FocusedElement as ToggleButton;
                if (current == null || (!RadioButtonInGroup(current, GetName(tb))))
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Same walk as MoveToPreviousTabGroup, but forwards; when focus is on a Hyperlink inside
        /// tb's text, focus moves on from that hyperlink once and the walk ends.
        /// </summary>
        private static void MoveToNextTabGroup(ToggleButton tb)
        {
            ToggleButton current = tb;
            
            do
            {
                // Scenario which is currently not considered :hyperlink present inside a radio button and user try to access it using Tab/Shift+Tab
                if (IsFocusOnRadioButtonHyperlink(tb))
                {
                    Hyperlink hyperlink = Keyboard.FocusedElement as Hyperlink;
                    if (hyperlink != null)
                    {
                        hyperlink.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        return;
                    }
                }

                if (!current.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)))
                {
                    break;
                }

                current = Keyboard.FocusedElement as ToggleButton;
                if (current == null || (!RadioButtonInGroup(current, GetName(tb))))
                {
                    break;
                }
            }
            while (true);
        }

        /// <summary>
        /// Figures out if the insetad focus lies on a hyperlink of the RadioButton
        /// </summary>
        /// <param name="tb">Toggle Button</param>
        /// <returns>True/false representing if focus on Radio Button element</returns>
        private static bool IsFocusOnRadioButtonHyperlink(ToggleButton tb)
        {
            if (Keyboard.FocusedElement is Hyperlink)
            {
                Hyperlink hyperlink = Keyboard.FocusedElement as Hyperlink;
                TextBlock textBlock = tb.Content as TextBlock;
                if (textBlock != null)
                {
                    foreach (Inline inline in textBlock.Inlines)
                    {
                        if (inline is Hyperlink && (inline as Hyperlink) == hyperlink)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the button to the named group and attaches the behaviour's handlers. A new list is
        /// created on first use; an existing list is pruned of collected entries first. Loaded is
        /// removed before it is added, so repeated registration keeps one Loaded handler; the other
        /// handlers rely on Unregister to detach them.
        /// </summary>
        private static void Register(string groupName, ToggleButton toggleButton)
        {
            if (myGroupNameToElements == null)
            {
                myGroupNameToElements = new Dictionary<string, List<System.WeakReference>>(1);
            }

            List<System.WeakReference> elementDictionary = null;
            // A missing key and a null list both get a fresh list.
            if (!myGroupNameToElements.TryGetValue(groupName, out elementDictionary) || (elementDictionary == null))
            {
                elementDictionary = new List<System.WeakReference>(1);
                myGroupNameToElements[groupName] = elementDictionary;
            }
            else
            {
                // Purge any expired references.
                PurgeExpiredReferences(elementDictionary, null);
            }

            toggleButton.Checked += OnChecked;
            toggleButton.Unchecked += OnUnchecked;
            toggleButton.PreviewKeyDown += OnPreviewKeyDown;
            toggleButton.Unloaded += OnUnloaded;
            toggleButton.GotKeyboardFocus += OnGotKeyboardFocus;
            toggleButton.Loaded -= OnLoaded;
            toggleButton.Loaded += OnLoaded;

            elementDictionary.Add(new System.WeakReference(toggleButton));
        }

        /// <summary>
        /// Removes the button and any collected entries from the group and detaches its handlers;
        /// an emptied group is dropped from the map, and unknown names are ignored.
        /// </summary>
        private static void Unregister(string groupName, ToggleButton toggleButton)
        {
            if (myGroupNameToElements != null)
            {
                List<System.WeakReference> elementDictionary = null;
                if (myGroupNameToElements.TryGetValue(groupName, out elementDictionary) && (elementDictionary != null))
                {
                    // Purge any expired references and this element
                    PurgeExpiredReferences(elementDictionary, toggleButton);
                    if (elementDictionary.Count == 0)
                    {
                        myGroupNameToElements.Remove(groupName);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the list in place and advances the index only when nothing was removed, so no
        /// entry is skipped. Example: for [dead, X, Y] with elementToRemove X, index 0 drops dead,
        /// index 0 then drops X, and Y stays. Loaded stays attached, so OnLoaded can register the
        /// button again.
        /// </summary>
        private static void PurgeExpiredReferences(List<System.WeakReference> elements, ToggleButton elementToRemove)
        {
            int i = 0;
            while (i < elements.Count)
            {
                object element = elements[i].Target;

                if (null == element)
                {
                    elements.RemoveAt(i);
                }
                else if (element == elementToRemove)
                {
                    // Remove this element and unregister it from the group's events.
                    elementToRemove.Checked -= OnChecked;
                    elementToRemove.Unchecked -= OnUnchecked;
                    elementToRemove.PreviewKeyDown -= OnPreviewKeyDown;
                    elementToRemove.Unloaded -= OnUnloaded;
                    elementToRemove.GotKeyboardFocus -= OnGotKeyboardFocus;
                    elements.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Returns the first live member whose IsChecked is true, dropping collected entries met
        /// before it; returns null if none is checked or the group is unknown.
        /// </summary>
        private static ToggleButton FindCheckedRadioButtonInGroup(string groupName)
        {
            List<System.WeakReference> toggleButtons = null;
            if (!myGroupNameToElements.TryGetValue(groupName, out toggleButtons) || (toggleButtons == null))
            {
                return null;
            }

            int i = 0;
            while (i < toggleButtons.Count)
            {
                ToggleButton element = toggleButtons[i].Target as ToggleButton;

                if (element == null)
                {
                    toggleButtons.RemoveAt(i);
                }
                else if (element.IsChecked == true)
                {
                    return element;
                }
                else
                {
                    i++;
                }
            }

            return null;
        }

        /// <summary>
        /// Same pruning walk as FindCheckedRadioButtonInGroup, answering whether this exact
        /// instance is registered under groupName.
        /// </summary>
        private static bool RadioButtonInGroup(ToggleButton toggleButton, string groupName)
        {
            List<System.WeakReference> toggleButtons = null;
            if (!myGroupNameToElements.TryGetValue(groupName, out toggleButtons) || (toggleButtons == null))
            {
                return false;
            }

            int i = 0;
            while (i < toggleButtons.Count)
            {
                ToggleButton element = toggleButtons[i].Target as ToggleButton;

                if (element == null)
                {
                    toggleButtons.RemoveAt(i);
                }
                else if (element == toggleButton)
                {
                    return true;
                }
                else
                {
                    i++;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the button's position and returns the entry after it, wrapping to index 0 at the
        /// end. Example: in [A, B, C] with C at index 2, i becomes 3, wraps to 0, and A is
        /// returned. The count test runs before pruning, and entries after the button are not
        /// pruned, so the chosen entry's Target can be null.
        /// </summary>
        private static ToggleButton NextRadioButtonInGroup(ToggleButton toggleButton, string groupName)
        {
            List<System.WeakReference> toggleButtons = null;
            if (!myGroupNameToElements.TryGetValue(groupName, out toggleButtons) || (toggleButtons == null))
            {
                return null;
            }

            if (toggleButtons.Count <= 1)
            {
                return null;
            }

            int i = 0;
            while (i < toggleButtons.Count)
            {
                ToggleButton element = toggleButtons[i].Target as ToggleButton;

                if (element == null)
                {
                    toggleButtons.RemoveAt(i);
                }
                else if (element == toggleButton)
                {
                    i++;
                    if (i >= toggleButtons.Count)
                    {
                        i = 0;
                    }

                    return toggleButtons[i].Target as ToggleButton;
                }
                else
                {
                    i++;
                }
            }

            return null;
        }

        /// <summary>
        /// Mirror of NextRadioButtonInGroup that returns the entry before the button, wrapping to
        /// the last index. Example: in [A, B, C] with A at index 0, i becomes -1 and C at index 2
        /// is returned.
        /// </summary>
        private static ToggleButton PreviousRadioButtonInGroup(ToggleButton toggleButton, string groupName)
        {
            List<System.WeakReference> toggleButtons = null;
            if (!myGroupNameToElements.TryGetValue(groupName, out toggleButtons) || (toggleButtons == null))
            {
                return null;
            }

            if (toggleButtons.Count <= 1)
            {
                return null;
            }

            int i = 0;
            while (i < toggleButtons.Count)
            {
                ToggleButton element = toggleButtons[i].Target as ToggleButton;

                if (element == null)
                {
                    toggleButtons.RemoveAt(i);
                }
                else if (element == toggleButton)
                {
                    i--;
                    if (i < 0)
                    {
                        i = toggleButtons.Count - 1;
                    }
                    return toggleButtons[i].Target as ToggleButton;
                }
                else
                {
                    i++;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the checked button's command with true, then sets IsChecked to false on every other
        /// live member that is checked, which raises their Unchecked handlers; collected entries
        /// are pruned along the way.
        /// </summary>
        private static void UpdateRadioButtonGroupBehavior(ToggleButton toggleButton, string groupName)
        {
            CallHandler(toggleButton, true);

            List<System.WeakReference> toggleButtons = null;
            if (!myGroupNameToElements.TryGetValue(groupName, out toggleButtons) || (toggleButtons == null))
            {
                return;
            }

            int i = 0;
            while (i < toggleButtons.Count)
            {
                ToggleButton element = toggleButtons[i].Target as ToggleButton;

                if (element == null)
                {
                    toggleButtons.RemoveAt(i);
                }
                else
                {
                    if (element != toggleButton)
                    {
                        if (element.IsChecked == true)
                        {
                            element.IsChecked = false;
                        }
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// The command parameter is a nullable bool, true for checked and false for unchecked;
        /// buttons with no command are skipped.
        /// </summary>
        private static void CallHandler(UIElement element, bool? value)
        {
            ICommand handler = (ICommand)element.GetValue(ValueChangedProperty);
            if (handler == null)
            {
                return;
            }

            handler.Execute(value);
        }
    }
}
