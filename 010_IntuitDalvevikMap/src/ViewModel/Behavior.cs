/*
 * Attaches WPF behaviours to controls through attached dependency properties, each callback
 * hooking or unhooking static event handlers on the target element. SelectionBehavior sends list
 * selection, left-button release and double-click to ICommands, scrolls the selected item into
 * view on load and swallows right clicks. TextAlignmentBehavior lines up text baselines across
 * controls that share a group Name by rewriting their top margins, keeping every group in one
 * static dictionary of weak references; alignment runs when an element flagged with
 * AlignTextOnLoad loads or one flagged with VisibilityChanged becomes visible. TextBlockBehavior
 * adds a full-text tooltip to trimmed TextBlocks, and ToolbarBehavior closes a toolbar's overflow
 * popup after a button click.
 */
namespace Intuit.Dalvevik.Map.ViewModel
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    #endregion Usings

    /// <summary>
    /// Exposes three ICommand attached properties and two bool attached properties for Selector and
    /// ListBox controls. Each callback throws InvalidOperationException when the target is the
    /// wrong control type. The event handlers read the command from the element each time the event
    /// fires, so replacing one non-null command with another needs no new subscription.
    /// </summary>
    public class SelectionBehavior
    {
        /// <summary>
        /// The command set here runs with the selector's SelectedValue whenever its selection
        /// changes.
        /// </summary>
        public static DependencyProperty SelectionChangedProperty =
            DependencyProperty.RegisterAttached(
                "SelectionChanged",
                typeof(ICommand),
                typeof(SelectionBehavior),
                new UIPropertyMetadata(new PropertyChangedCallback(SelectedItemChanged)));

        public static void SetSelectionChanged(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SelectionChangedProperty, value);
        }

        private static void SelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Selector selector = obj as Selector;

            if (selector == null)
            {
                throw new InvalidOperationException(
                    "This behavior can be attached to Selector item only.");
            }

            // The subscription is added only on a null-to-command change and removed only on a
            // command-to-null change, so the selector never holds more than one OnSelectionChanged
            // handler from this property.
            if (e.NewValue != null && e.OldValue == null)
            {
                selector.SelectionChanged += OnSelectionChanged;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                selector.SelectionChanged -= OnSelectionChanged;
            }
        }

        // Selection Clicked

        public static readonly DependencyProperty SelectionClickedProperty =
            DependencyProperty.RegisterAttached(
                "SelectionClicked",
                typeof(ICommand),
                typeof(SelectionBehavior),
                new UIPropertyMetadata(new PropertyChangedCallback(SelectionClickedChanged)));

        /// <summary>
        /// The command set here runs with the clicked item's content once the left button is
        /// released over a ListBoxItem; see OnPreviewMouseLeftButtonUp.
        /// </summary>
        public static void SetSelectionClicked(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SelectionClickedProperty, value);
        }

        private static void SelectionClickedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ListBox lb = obj as ListBox;

            if (lb == null)
            {
                throw new InvalidOperationException(
                    "This behavior can be attached to a ListBox item only.");
            }

            if (e.NewValue != null && e.OldValue == null)
            {
                lb.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                lb.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            }
        }

        // Selection Double Clicked.

        public static readonly DependencyProperty SelectionDoubleClickedProperty =
            DependencyProperty.RegisterAttached(
                "SelectionDoubleClicked",
                typeof(ICommand),
                typeof(SelectionBehavior),
                new UIPropertyMetadata(new PropertyChangedCallback(SelectionDoubleClickedChanged)));

        /// <summary>
        /// The command set here runs with the double-clicked item's content; see
        /// OnMouseDoubleClick.
        /// </summary>
        public static void SetSelectionDoubleClicked(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SelectionDoubleClickedProperty, value);
        }

        private static void SelectionDoubleClickedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ListBox lb = obj as ListBox;

            if (lb == null)
            {
                throw new InvalidOperationException(
                    "This behavior can be attached to a ListBox item only.");
            }

            if (e.NewValue != null && e.OldValue == null)
            {
                lb.MouseDoubleClick += OnMouseDoubleClick;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                lb.MouseDoubleClick -= OnMouseDoubleClick;
            }
        }

        // EnsureVisibleOnLoad

        public static readonly DependencyProperty EnsureVisibleOnLoadProperty =
            DependencyProperty.RegisterAttached(
                "EnsureVisibleOnLoad",
                typeof(bool),
                typeof(SelectionBehavior),
                new UIPropertyMetadata(new PropertyChangedCallback(EnsureVisibleOnLoadChanged)));

        public static bool GetEnsureVisibleOnLoad(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnsureVisibleOnLoadProperty);
        }

        public static void SetEnsureVisibleOnLoad(DependencyObject obj, bool value)
        {
            obj.SetValue(EnsureVisibleOnLoadProperty, value);
        }

        private static void EnsureVisibleOnLoadChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ListBox listBox = obj as ListBox;

            if (listBox == null)
            {
                throw new InvalidOperationException(
                    "This behavior can be attached to a ListBox item only.");
            }

            // WPF raises this callback only when the value actually changes, so setting true twice
            // subscribes once, and a later false removes that single handler.
            if ((bool)e.NewValue == true)
            {
                listBox.Loaded += OnLoaded;
            }
            else
            {
                listBox.Loaded -= OnLoaded;
            }
        }

        // DisableRightClick

        public static readonly DependencyProperty DisableRightClickProperty =
            DependencyProperty.RegisterAttached(
                "DisableRightClick",
                typeof(bool),
                typeof(SelectionBehavior),
                new UIPropertyMetadata(new PropertyChangedCallback(DisableRightClickChanged)));

        public static bool GetDisableRightClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(DisableRightClickProperty);
        }

        public static void SetDisableRightClick(DependencyObject obj, bool value)
        {
            obj.SetValue(DisableRightClickProperty, value);
        }

        private static void DisableRightClickChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ListBox listBox = obj as ListBox;

            if (listBox == null)
            {
                throw new InvalidOperationException(
                    "This behavior can be attached to a ListBox item only.");
            }

            // As with EnsureVisibleOnLoad, true adds the handler once and a later false removes
            // it.
            if ((bool)e.NewValue == true)
            {
                listBox.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;
            }
            else
            {
                listBox.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;
            }
        }

        /// <summary>
        /// Marking the tunnelling right-button press as handled stops the ListBox and its items
        /// from processing it in their ordinary handlers, so a right click does not change the
        /// selection.
        /// </summary>
        private static void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            ListBox listBox = sender as ListBox;

            if (listBox != null && listBox.SelectedItem != null)
            {
                // ScrollIntoView runs before the container lookup. ContainerFromItem returns null
                // when no container exists for the item, for example one not yet generated under
                // virtualization, hence the null check.
                listBox.ScrollIntoView(listBox.SelectedItem);

                ListBoxItem itm = (ListBoxItem)listBox.ItemContainerGenerator.ContainerFromItem(listBox.SelectedItem);

                if (itm != null && !itm.IsFocused)
                {
                    // Focus is moved only when the container does not already have it.
                    itm.Focus();
                }
            }
        }

        private static void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // MouseDoubleClick is raised for any mouse button, so only a double-click made with
            // the left button goes on.
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            ListBox lb = sender as ListBox;

            if (lb != null)
            {
                // The hit test finds the innermost element under the pointer. The loop then climbs
                // visual parents until it reaches a ListBoxItem or the ListBox itself, so
                // double-clicks on empty space or outside any item do nothing.
                UIElement el = lb.InputHitTest(e.GetPosition(lb)) as UIElement;

                for (; el != null && el != lb; el = VisualTreeHelper.GetParent(el) as UIElement)
                {
                    if (el is ListBoxItem)
                    {
                        // When the items come from ItemsSource, the container's Content is the
                        // data item, so the command receives the bound object.
                        object selectedItem = ((ListBoxItem)el).Content;

                        if (selectedItem != null)
                        {
                            ICommand command =
                                lb.GetValue(SelectionDoubleClickedProperty)
                                    as ICommand;

                            if (command != null)
                            {
                                command.Execute(selectedItem);
                                // The event is marked handled only when a command actually ran,
                                // leaving other double-clicks to later handlers.
                                e.Handled = true;
                            }
                        }

                        // The search stops at the nearest ListBoxItem even when it has no content
                        // or no command is set, so an outer ListBoxItem of a nested list is never
                        // used.
                        break;
                    }
                }
            }
        }

        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release is ignored when no element holds mouse capture at the time of this preview
            // event.
            if (e.MouseDevice.Captured == null)
                return;

            ListBox lb = sender as ListBox;

            if (lb != null)
            {
                UIElement el = lb.InputHitTest(e.GetPosition(lb)) as UIElement;

                for (; el != null && el != lb; el = VisualTreeHelper.GetParent(el) as UIElement)
                {
                    if (el is ListBoxItem)
                    {
                        object selectedItem = ((ListBoxItem)el).Content;

                        if (selectedItem != null)
                        {
                            ICommand command =
                                (ICommand)lb.GetValue(SelectionClickedProperty);

                            if (command != null)
                            {
                                // The command is queued at Background priority rather than called
                                // here, so it runs after the current input event and other
                                // higher-priority dispatcher work finish. The captured
                                // selectedItem is the one found by the hit test.
                                Dispatcher.CurrentDispatcher.BeginInvoke(
                                    DispatcherPriority.Background,
                                    new Action(() => command.Execute(selectedItem)));

                                e.Handled = true;
                            }
                        }

                        break;
                    }
                }
            }
        }

        private static void OnSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            UIElement senderAsUiElement = sender as UIElement;

            if (senderAsUiElement != null)
            {
                ICommand command = senderAsUiElement.GetValue(SelectionChangedProperty) as ICommand;

                if (command != null)
                {
                    Selector selectorSender = sender as Selector;

                    if (selectorSender != null)
                    {
                        // SelectedValue is the value at SelectedValuePath, or the selected item
                        // itself when no path is set. With nothing selected it is null, and the
                        // command still executes with null.
                        command.Execute(selectorSender.SelectedValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Aligns the text baselines of controls that share a group Name. Each control's baseline
    /// offset from its own top edge is estimated by type, and every member's top margin is then set
    /// so that all baselines meet the lowest one. The group map is static and shared by every
    /// window in the process, so one page load realigns every registered group.
    /// </summary>
    public static class TextAlignmentBehavior
    {
        /// <summary>
        /// Group name to weak references of member elements. It is created on the first Register
        /// call and stays null until then, which every reader checks. Weak references let unloaded
        /// controls be collected; dead entries are purged on load and on each Register and
        /// Unregister.
        /// </summary>
        private static Dictionary<string, List<WeakReference>> myGroupNameToElements;

        // BaselineOffset

        public static readonly DependencyProperty BaselineOffsetProperty
            = DependencyProperty.RegisterAttached(
                "BaselineOffset",
                typeof(double),
                typeof(TextAlignmentBehavior),
                new UIPropertyMetadata(null));

        /// <summary>
        /// BaselineOffset is read only for Image targets, where it is taken directly as the
        /// baseline distance from the image's top, in device-independent pixels.
        /// </summary>
        public static double GetBaselineOffset(DependencyObject obj)
        {
            return (double)obj.GetValue(BaselineOffsetProperty);
        }

        public static void SetBaselineOffset(DependencyObject obj, double value)
        {
            obj.SetValue(BaselineOffsetProperty, value);
        }

        // AlignTextOnLoad

        public static readonly DependencyProperty AlignTextOnLoadProperty
            = DependencyProperty.RegisterAttached(
                "AlignTextOnLoad",
                typeof(bool),
                typeof(TextAlignmentBehavior),
                new UIPropertyMetadata(OnAlignTextOnLoadChanged));

        public static bool GetAlignTextOnLoad(DependencyObject obj)
        {
            return (bool)obj.GetValue(AlignTextOnLoadProperty);
        }

        public static void SetAlignTextOnLoad(DependencyObject obj, bool value)
        {
            obj.SetValue(AlignTextOnLoadProperty, value);
        }

        private static void OnAlignTextOnLoadChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var target = obj as FrameworkElement;

            if (target == null)
            {
                throw new InvalidOperationException(
                    $"TextAlignmentBehavior Error; Target Element must be a FrameworkElement, but found {obj.GetType()}");
            }

            // Only a change to true subscribes. The Loaded handler realigns all groups, not just
            // the groups this element belongs to.
            if ((bool)e.NewValue)
            {
                target.Loaded += OnPageLoaded;
            }
        }

        private static void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            // The designer replaces the default of IsInDesignModeProperty's metadata, so
            // IsInDesignMode is true only there and runtime alignment goes on. Dead references are
            // purged first, so AlignGroup sees fewer stale entries.
            if (IsInDesignMode) return;

            // Remove references to controls that have been garbage collected.
            RemoveStaleReferences();

            // For each group of elements
            if (myGroupNameToElements == null) return;

            foreach (KeyValuePair<string, List<WeakReference>> kv in myGroupNameToElements)
            {
                AlignGroup(kv.Key, kv.Value);
            }
        }

        public static void SetName(DependencyObject target, string value)
        {
            target.SetValue(NameProperty, value);
        }

        public static string GetName(DependencyObject target)
        {
            return (string)target.GetValue(NameProperty);
        }

        /// <summary>
        /// Name is the alignment group key. Elements with equal Name strings are aligned together.
        /// A null or empty value means no group.
        /// </summary>
        public static readonly DependencyProperty NameProperty
            = DependencyProperty.RegisterAttached(
                "Name",
                typeof(string),
                typeof(TextAlignmentBehavior),
                new PropertyMetadata(OnNameChanged));

        private static void OnNameChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            var newGroupName = e.NewValue as string;
            var oldGroupName = e.OldValue as string;

            var el = obj as FrameworkElement;

            if (el == null)
            {
                throw new InvalidOperationException(
                    $"TextAlignmentBehavior Error; Target Element must be a FrameworkElement, but found {obj.GetType()}");
            }

            // One of (old, new) may be null (i.e. no value). Accomodate for this.

            if (!string.IsNullOrEmpty(oldGroupName))
            {
                Unregister(oldGroupName, el);
                // Both Unloaded subscriptions, from Register and from below, are removed.
                el.Unloaded -= OnUnloaded;
                el.Unloaded -= OnUnloaded;
            }

            // The old group is left before the new one is joined, so moving an element between
            // groups keeps it in only one list.
            if (!string.IsNullOrEmpty(newGroupName))
            {
                Register(newGroupName, el);
                el.Unloaded += OnUnloaded;
            }
        }

        /// <summary>
        /// When set to true, each later change of the element to visible realigns every group.
        /// </summary>
        public static readonly DependencyProperty VisibilityChangedProperty
            = DependencyProperty.RegisterAttached(
                "VisibilityChanged",
                typeof(bool),
                typeof(TextAlignmentBehavior),
                new PropertyMetadata(OnVisibilityChanged));

        public static bool GetVisibilityChanged(DependencyObject obj)
        {
            return (bool)obj.GetValue(VisibilityChangedProperty);
        }

        public static void SetVisibilityChanged(DependencyObject obj, bool value)
        {
            obj.SetValue(VisibilityChangedProperty, value);
        }

        private static void OnVisibilityChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var target = obj as FrameworkElement;

            if (target == null)
            {
                throw new InvalidOperationException(
                    $"TextAlignmentBehavior Error; Target Element must be a FrameworkElement, but found {obj.GetType()}");
            }

            if ((bool)e.NewValue)
            {
                target.IsVisibleChanged += OnIsVisibleChanged;
            }
        }

        static void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsInDesignMode) return;

            var el = sender as FrameworkElement;

            if (el == null) return;

            // Only a change to visible realigns. Becoming hidden changes nothing.
            if (el.IsVisible)
            {
                // For each group of elements
                if (myGroupNameToElements == null) return;

                foreach (KeyValuePair<string, List<WeakReference>> kv in myGroupNameToElements)
                {
                    AlignGroup(kv.Key, kv.Value);
                }
            }
        }

        /// <summary>
        /// Two passes over a group. The first finds the greatest baseline and the top margin of the
        /// element that owns it. The second sets every member's top margin to that margin plus the
        /// gap between the greatest baseline and its own. None of the baseline helpers read Margin,
        /// so running this again on a later load gives the same margins.
        /// </summary>
        private static void AlignGroup(string groupName, List<WeakReference> elements)
        {
            // The count includes references whose targets have been collected. A group with one
            // live element still runs, but that element's margin is set to its own top margin and
            // does not change.
            if (elements.Count < 2) return;

            double max = 0;
            double margin = 0;

            // locate the reference element to align. This is the element with the greatest y value.
            foreach (WeakReference el in elements)
            {
                var target = el.Target as FrameworkElement;

                if (target == null) continue;

                double baseline = GetTargetBaseline(target);

                // The comparison is strict, so on a tie the first element reaching the greatest
                // baseline supplies the margin. If no baseline exceeds 0, max and margin both stay
                // 0 and each member's top margin becomes the negative of its baseline.
                if (baseline > max)
                {
                    FrameworkElement control = target;

                    margin = control.Margin.Top;

                    max = baseline;
                }
            }

            // For each element, update the control's Y so that the baseline is aligned with the max value
            foreach (WeakReference el in elements)
            {
                var target = el.Target as FrameworkElement;

                if (target == null) continue;

                // Find the control's baseline.
                double baseline = GetTargetBaseline(target);

                // Example: baselines 14 and 10, and the reference element's top margin is 2. The
                // first element gets 14 - 14 + 2 = 2, its old margin. The second gets 14 - 10 + 2
                // = 6, which moves it down 4 so its baseline meets the first.
                double delta = max - baseline + margin;

                // Adjust the control's top margin so that the baseline lines up with the other controls.
                FrameworkElement control = target;
                // Margin returns a Thickness struct, so it is copied, changed and assigned back.
                // Assigning to Margin.Top directly does not compile.
                Thickness controlMargin = control.Margin;
                controlMargin.Top = delta;
                control.Margin = controlMargin;
            }
        }

        /// <summary>
        /// Returns the estimated distance from the element's top edge to its first text baseline.
        /// Derived types match through their base type's check. Null and types not listed give 0.
        /// </summary>
        private static double GetTargetBaseline(FrameworkElement target)
        {
            double result = 0.0;

            if (target != null)
            {
                if (target is TextBlock)
                {
                    result = AlignTextBlock(target);
                    return result;
                }
                if (target is TextBox)
                {
                    return AlignTextBox(target);
                }

                if (target is Image)
                {
                    return AlignImage(target);
                }

                if (target is CheckBox)
                {
                    return AlignCheckBox(target);
                }

                if (target is RadioButton)
                {
                    return AlignRadioButton(target);
                }

                if (target is ComboBox)
                {
                    return AlignComboBox(target);
                }

                if (target is Button)
                {
                    return AlignButton(target);
                }
            }
            return result;
        }

        static double AlignTextBox(FrameworkElement target)
        {
            double result = 0.0;

            var targetAsTextBox = target as TextBox;

            if (targetAsTextBox != null)
            {
                // FontFamily.Baseline is a fraction of the em size, so multiplying by FontSize
                // gives pixels. Example: Baseline 0.9 and FontSize 12 give 10.8. With ActualHeight
                // 23 and ViewportHeight 15, the padding is (23 - 15) / 2 = 4, for a result of
                // 14.8.
                double verticalPadding = (targetAsTextBox.ActualHeight - targetAsTextBox.ViewportHeight) / 2;

                result = (targetAsTextBox.FontFamily.Baseline * targetAsTextBox.FontSize) + verticalPadding;
            }

            return result;
        }

        static double AlignImage(FrameworkElement target)
        {
            return (double)target.GetValue(BaselineOffsetProperty);
        }

        static double AlignButton(FrameworkElement target)
        {
            double result = 0.0;

            var element = target as Button;

            if (element != null)
            {
                double buttonHeight = element.ActualHeight;

                var defaultContent = VisualTreeHelpers.GetDescendentByType(
                    typeof(ContentPresenter), target) as ContentPresenter;

                if (defaultContent != null)
                {
                    double contentHeight = defaultContent.ActualHeight;

                    double verticalPadding = (buttonHeight - contentHeight) / 2;

                    // The text is taken as centred in the button. Example: ActualHeight 24 and a
                    // ContentPresenter 16 high give padding 4. With Baseline 0.9 and FontSize 12
                    // the result is 10.8 + 4 + 1 = 15.8.
                    result = element.FontFamily.Baseline * element.FontSize + verticalPadding + 1;
                }
                else
                {
                    // With no ContentPresenter found, a fixed 4 pixels stands in for the padding.
                    result = element.FontFamily.Baseline * element.FontSize + 4.0;
                }
            }

            return result;
        }

        static double AlignComboBox(FrameworkElement target)
        {
            double result = 0.0;

            var element = target as ComboBox;

            if (element != null)
            {
                double buttonHeight = element.ActualHeight;

                var defaultContent = VisualTreeHelpers.GetDescendentByType(
                    typeof(ContentPresenter), target) as ContentPresenter;

                if (defaultContent != null)
                {
                    double contentHeight = defaultContent.ActualHeight;

                    double verticalPadding = (buttonHeight - contentHeight) / 2;

                    // Same calculation as AlignButton but without the extra 1. The fallback below
                    // adds 3 instead of 4.
                    result = element.FontFamily.Baseline * element.FontSize + verticalPadding;
                }
                else
                {
                    result = element.FontFamily.Baseline * element.FontSize + 3.0;
                }
            }

            return result;
        }

        static double AlignRadioButton(FrameworkElement target)
        {
            double result = 0.0;

            var element = target as RadioButton;

            double textBlockAlignment = 0;

            var radioButtonTextBlock = VisualTreeHelpers.GetDescendentByType(typeof(TextBlock), target) as TextBlock;

            if (radioButtonTextBlock != null)
            {
                textBlockAlignment = AlignTextBlock(radioButtonTextBlock);

                // The descendant TextBlock's baseline is used only when the TextBlock has inlines
                // or non-empty text. Otherwise the control's own font and height are used.
                if (radioButtonTextBlock.Inlines.Count > 0 ||
                    (radioButtonTextBlock.Text != null && !string.IsNullOrEmpty(radioButtonTextBlock.Text)))
                {
                    return textBlockAlignment;
                }
            }

            if (element != null)
            {
                result = element.FontFamily.Baseline * element.FontSize;

                if (result > element.ActualHeight)
                {
                    // When the font baseline lies below the control's bottom, the result is the
                    // height plus the baseline minus the font size. Example: Baseline 0.9,
                    // FontSize 20, ActualHeight 16 gives 18 > 16, so 16 + (18 - 20) = 14.
                    // Otherwise the result is the full ActualHeight.
                    result = element.ActualHeight + (result - element.FontSize);
                }
                else
                {
                    result = element.ActualHeight;
                }
            }

            return result;
        }

        static double AlignCheckBox(FrameworkElement target)
        {
            double result = 0.0;

            var checkboxTextBlock = VisualTreeHelpers.GetDescendentByType(typeof(TextBlock), target) as TextBlock;

            if (checkboxTextBlock != null)
            {
                if (checkboxTextBlock.Inlines.Count > 0 ||
                    (checkboxTextBlock.Text != null && !string.IsNullOrEmpty(checkboxTextBlock.Text)))
                {
                    return AlignTextBlock(checkboxTextBlock);
                }
            }

            var element = target as CheckBox;

            if (element != null)
            {
                // Same rule as AlignRadioButton. In the fallback, a baseline within the height
                // gives ActualHeight - 1 instead of ActualHeight.
                result = element.FontFamily.Baseline * element.FontSize;

                if (result > element.ActualHeight)
                {
                    result = element.ActualHeight + (result - element.FontSize);
                }
                else
                {
                    result = element.ActualHeight - 1;
                }
            }

            return result;
        }

        static double AlignTextBlock(FrameworkElement target)
        {
            double result = 0.0;

            // text is non-null; no inlines; set baseline to font baseline.
            var element = target as TextBlock;

            if (element != null)
            {
                // The result starts at the TextBlock's own font baseline and is raised by any
                // larger run font on the first line. Example: FontSize 12 with Baseline 0.9 gives
                // 10.8. A first-line Run at FontSize 20 gives 18, which becomes the result.
                result = element.FontFamily.Baseline * element.FontSize;

                IContentHost ich = element;

                if (ich != null)
                {
                    var start = element.ContentStart;

                    var runs = ich.HostedElements;

                    if (runs != null)
                    {
                        while (runs.MoveNext())
                        {
                            Run current = runs.Current as Run;

                            if (current == null) continue;

                            if (!string.IsNullOrEmpty(current.Text))
                            {
                                // (If run is on the first line)

                                double top = current.ContentStart.
                                    GetPositionAtOffset(0, LogicalDirection.Forward).
                                    GetCharacterRect(LogicalDirection.Forward).Top;

                                // Only runs whose first character rectangle starts at the top of
                                // the TextBlock (Top under 0.01) count as first-line runs, so a
                                // larger font on a later line does not move the baseline.
                                if (top < 0.01)
                                {
                                    double next = current.FontFamily.Baseline * current.FontSize;

                                    if (next > result)
                                    {
                                        result = next;
                                    }
                                }
                            }

                            // Stop if we are at the end of the 1st line.

                            if (runs.Current is LineBreak) break;
                        }
                    }
                }
            }

            return result;
        }

        static void OnUnloaded(object sender, RoutedEventArgs e)
        {
            var el = sender as FrameworkElement;

            if (el == null) return;

            // The element leaves the group named by its current Name, so it is no longer aligned
            // after it unloads.
            Unregister(GetName(el), el);
        }

        // Control Methods

        private static bool IsInDesignMode =>
            (bool)
            DependencyPropertyDescriptor.FromProperty(
                DesignerProperties.IsInDesignModeProperty, typeof(DependencyObject)).
                Metadata.DefaultValue;

        /// <summary>
        /// Creates the map and the group list on first use, and drops dead references from an
        /// existing list before adding. Registering the same element twice adds two references.
        /// Register also subscribes OnUnloaded, in addition to the subscription OnNameChanged adds.
        /// </summary>
        private static void Register(string groupName, FrameworkElement el)
        {
            if (myGroupNameToElements == null)
            {
                myGroupNameToElements = new Dictionary<string,
                    List<WeakReference>>(1);
            }

            // initialize the list if it does not exist.

            List<WeakReference> list;

            myGroupNameToElements.TryGetValue(groupName, out list);

            if (list == null)
            {
                list = new List<WeakReference>(1);

                myGroupNameToElements[groupName] = list;
            }
            else
            {
                // A null element matches only dead references, since live targets are never null,
                // so this removes nothing else.
                PurgeExpiredReferences(list, null);
            }

            el.Unloaded += OnUnloaded;

            // Add to list.

            list.Add(new WeakReference(el));
        }

        private static void Unregister(string groupName, FrameworkElement el)
        {
            // A null groupName reaching ContainsKey makes Dictionary throw ArgumentNullException.
            if (myGroupNameToElements == null) return;

            // Does group exist in the dictionary of group names?

            if (!myGroupNameToElements.ContainsKey(groupName))
                return;

            // Get mapping from group name to list of elements.

            List<WeakReference> list = myGroupNameToElements[groupName];

            // Remove all weak references to the specified element.

            if (list != null)
            {
                // Removes every reference to el, including duplicates, along with any dead ones.
                PurgeExpiredReferences(list, el);
            }

            // Remove group if necessary.

            if (list != null && list.Count == 0)
            {
                // An empty group is removed from the map, so later passes do not iterate over it.
                myGroupNameToElements.Remove(groupName);
            }
        }

        // Remove stale references to elements that have been garbage collected.

        private static void RemoveStaleReferences()
        {
            if (myGroupNameToElements == null) return;

            if (myGroupNameToElements.Count > 0)
            {
                // Indentify out of date records.

                var garbage = new List<string>();

                // The keys are copied first because Unregister can remove groups, and removing a
                // key while enumerating the dictionary would throw.
                foreach (string key in myGroupNameToElements.Keys)
                {
                    garbage.Add(key);
                }

                // Remove out of date weak references.

                foreach (string key in garbage)
                {
                    // Passing null removes only dead references from each group, and empty groups
                    // are dropped.
                    Unregister(key, null);
                }
            }
        }

        /// <summary>
        /// Removes, in place, every reference whose target has been collected or is el. The index
        /// advances only when nothing is removed, because RemoveAt shifts the next entry into the
        /// current slot. Example: [dead, A, el] with el given ends as [A].
        /// </summary>
        private static void PurgeExpiredReferences(List<WeakReference>
            elements, FrameworkElement el)
        {
            int index = 0;

            while (index < elements.Count)
            {
                var previouslyRegisteredElement = elements[index].Target;

                // If this element has been garbage collectedl, remove from the List.

                if (previouslyRegisteredElement == null)
                    elements.RemoveAt(index);

                // if this elemnent is flagged for removal, remove from the list.
                // The == operator compares by reference in this case.

                else if (previouslyRegisteredElement == el)
                    elements.RemoveAt(index);
                else
                    ++index;
            }
        }
    }

    /// <summary>
    /// Shows the full text as a tooltip whenever a TextBlock using CharacterEllipsis is narrower
    /// than its text. Each width change re-checks, replacing or clearing the tooltip.
    /// </summary>
    public class TextBlockBehavior
    {
        public static readonly DependencyProperty AutomaticToolTipProperty =
        DependencyProperty.RegisterAttached("AutomaticToolTip", typeof(bool),
        typeof(TextBlockBehavior), new UIPropertyMetadata(AutomaticToolTipChanged));

        public static bool GetAutomaticToolTip(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutomaticToolTipProperty);
        }

        public static void SetAutomaticToolTip(DependencyObject obj, bool value)
        {
            obj.SetValue(AutomaticToolTipProperty, value);
        }

        private static void AutomaticToolTipChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            TextBlock textBlock = obj as TextBlock;

            if (textBlock == null)
            {
                throw new InvalidOperationException(
                    "This behavior can be attached to a TextBlock item only.");
            }

            // Only a change to true subscribes, and the check runs on later width changes, not
            // immediately.
            if ((bool)e.NewValue == true)
            {
                textBlock.SizeChanged += OnSizeChanged;
            }
        }

        private static void OnSizeChanged(object sender,
            SizeChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;

            if (textBlock == null) return;

            // In a stack panel, TextWrapping=WrapWithOveflow does not work, because
            // the control is in an unconstrained stack panel. The DrawingContext dictates the wrapping.
            // ASSUMPTION: I assume that this will work with a WrapPanel.

            if (e.WidthChanged &&
                textBlock.TextTrimming == TextTrimming.CharacterEllipsis)
            {
                // http://stackoverflow.com/questions/1639874/how-do-i-determine-if-a-wpf-textblock-has-wrapped-its-text

                if (CalculateIsTextTrimmed(textBlock))
                {
                    // NOTE After the creation of the ToolTip, the TextBlock does not seem to resize, because
                    // it thinks that it is "trimming" the text. 

                    var toolTip = new ToolTip();

                    // A new ToolTip is created on every qualifying width change while the text
                    // stays trimmed. It shows Text, so content held only in inlines is not
                    // reflected.
                    toolTip.Content = textBlock.Text;

                    textBlock.ToolTip = toolTip;
                }
                else
                {
                    // Once the text fits again, the tooltip is removed.
                    textBlock.ToolTip = null;
                }
            }
        }

        private static bool CalculateIsTextTrimmed(TextBlock textBlock)
        {
            // Before arrange is valid, ActualWidth is not reliable, so the text is treated as
            // untrimmed.
            if (textBlock.IsArrangeValid == false) return false;

            // Truncation.

            var typeface = new Typeface(textBlock.FontFamily,
                textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);

            // The text is measured unwrapped on one line with the TextBlock's font, culture, flow
            // direction and DPI scale. A width greater than ActualWidth means the ellipsis is
            // cutting it.
            var formattedText = new FormattedText(textBlock.Text, System.Threading.Thread.CurrentThread.CurrentCulture,
                textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground, VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);

            return (formattedText.Width > textBlock.ActualWidth);
        }
    }

    /// <summary>
    /// Closes a toolbar's overflow popup when a flagged button in it is clicked. CloseToolbarPopup
    /// can also be called directly with any visual inside the overflow panel.
    /// </summary>
    public class ToolbarBehavior
    {
        public static readonly DependencyProperty CloseIfToolbarOverflowProperty =
            DependencyProperty.RegisterAttached("CloseIfToolbarOverflow", typeof(bool),
                typeof(ToolbarBehavior), new UIPropertyMetadata(CloseIfToolbarOverflowChanged));

        public static bool GetCloseIfToolbarOverflow(DependencyObject obj)
        {
            return (bool)obj.GetValue(CloseIfToolbarOverflowProperty);
        }

        public static void SetCloseIfToolbarOverflow(DependencyObject obj, bool value)
        {
            obj.SetValue(CloseIfToolbarOverflowProperty, value);
        }

        private static void CloseIfToolbarOverflowChanged(DependencyObject target,
            DependencyPropertyChangedEventArgs e)
        {
            Button targetAsButton = target as Button;

            if (targetAsButton == null)
            {
                throw new InvalidOperationException(
                    "This behavior can be attached to Button item only.");
            }

            // Only a change to true subscribes. Setting false later leaves the Click handler
            // attached.
            if ((bool)e.NewValue == true)
            {
                targetAsButton.Click += OnClick;
            }
        }

        private static void OnClick(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                // Close the overflow panel.

                CloseToolbarPopup(sender);
            }
        }

        public static void CloseToolbarPopup(object sender)
        {
            // Close the overflow panel.

            Visual visual = sender as Visual;

            // The overflow panel is found through visual parents. A Popup's content sits in a
            // separate visual tree, so the Popup is looked up through the logical tree from the
            // panel.
            var panel =
                VisualTreeHelpers.GetAncestorByType(visual, typeof(ToolBarOverflowPanel))
                    as ToolBarOverflowPanel;

            var popup =
                LogicalTreeHelpers.GetAncestorByType(panel,
                    typeof(Popup)) as Popup;

            if (popup != null)
            {
                // The popup is closed only when one is found.
                popup.IsOpen = false;
            }
        }
    }
}
