/*
 * Lets data entry forms suppress bring-into-view scrolling per named scope, and keep inner
 * ScrollViewers from taking the mouse wheel. A static map holds one suppression flag per scope
 * name. Setting DisableBringIntoViewScope on an element adds its scope with the flag off and hooks
 * RequestBringIntoView; SetDisableBringIntoViewState or SetDisableBringIntoViewStateForElement
 * later switch the flag. Setting DisableScrollWheel to true waits for the element to load, then
 * hooks the ScrollViewers found beneath it so each wheel event is passed to the viewer's parent
 * instead.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// Provides behaviors for data entry scrolling scenarios; specifically bring into view and scroll wheel events.
    /// </summary>
    public class ScrollingBehavior
    {
        /// <summary>
        /// Maps a scope name to whether bring-into-view is suppressed; it is static, so all
        /// elements with the same scope name share one flag.
        /// </summary>
        private static Dictionary<string, bool> myBringIntoViewScopes = new Dictionary<string, bool>();

        /// <summary>
        /// Looks upward from element for a ContentControl ancestor and switches the flag for that
        /// ancestor's scope; nothing happens if there is no such ancestor or it has no scope.
        /// </summary>
        public static void SetDisableBringIntoViewStateForElement(UIElement element, bool state)
        {
            DependencyObject ancestor = VisualTreeHelpers.GetAncestorByType(element, typeof(ContentControl));
            if (ancestor == null)
            {
                return;
            }

            ContentControl container = ancestor as ContentControl;
            if (container == null)
            {
                return;
            }

            string dataEntryScope = GetDisableBringIntoViewScope(container);
            if (!string.IsNullOrEmpty(dataEntryScope))
            {
                SetDisableBringIntoViewState(dataEntryScope, state);
            }
        }

        public static void SetDisableBringIntoViewState(string group, bool state)
        {
            // Only scopes already added by OnDisableBringIntoViewScopeChanged can be switched;
            // unknown names are ignored.
            if (myBringIntoViewScopes.ContainsKey(group))
            {
                myBringIntoViewScopes[group] = state;
            }
        }

        public static readonly DependencyProperty DisableBringIntoViewScopeProperty =
            DependencyProperty.RegisterAttached(
                "DisableBringIntoViewScope",
                typeof(string),
                typeof(ScrollingBehavior),
                new PropertyMetadata(OnDisableBringIntoViewScopeChanged));

        public static string GetDisableBringIntoViewScope(DependencyObject obj)
        {
            return (string)obj.GetValue(DisableBringIntoViewScopeProperty);
        }

        public static void SetDisableBringIntoViewScope(DependencyObject obj, string value)
        {
            obj.SetValue(DisableBringIntoViewScopeProperty, value);
        }

        private static void OnDisableBringIntoViewScopeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement target = obj as FrameworkElement;
            if (target == null)
            {
                return;
            }

            string newGroup = e.NewValue as string;
            string oldGroup = e.OldValue as string;

            // Scopes are keyed by name alone, so moving one element off a scope removes the entry
            // for every other element sharing that name.
            if (!string.IsNullOrEmpty(oldGroup) && myBringIntoViewScopes.ContainsKey(oldGroup))
            {
                myBringIntoViewScopes.Remove(oldGroup);
            }

            // A new scope starts with the flag off; an existing scope keeps its current flag.
            if (!string.IsNullOrEmpty(newGroup) && !myBringIntoViewScopes.ContainsKey(newGroup))
            {
                myBringIntoViewScopes.Add(newGroup, false);
            }

            target.RequestBringIntoView += OnRequestBringIntoView;
        }

        private static void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                string group = GetDisableBringIntoViewScope(element);
                // Handling the bubbling request at the scope element keeps handlers further up the
                // tree, such as an enclosing ScrollViewer's, from acting on it while the flag is
                // on.
                if (!string.IsNullOrEmpty(group) && myBringIntoViewScopes.ContainsKey(group) && myBringIntoViewScopes[group])
                {
                    e.Handled = true;
                }
            }
        }

        public static readonly DependencyProperty DisableScrollWheelProperty =
            DependencyProperty.RegisterAttached(
                "DisableScrollWheel",
                typeof(bool),
                typeof(ScrollingBehavior),
                new PropertyMetadata(OnDisableScrollWheelChanged));

        public static bool GetDisableScrollWheel(DependencyObject obj)
        {
            return (bool)obj.GetValue(DisableScrollWheelProperty);
        }

        public static void SetDisableScrollWheel(DependencyObject obj, bool value)
        {
            obj.SetValue(DisableScrollWheelProperty, value);
        }

        private static void OnDisableScrollWheelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement target = obj as FrameworkElement;
            if (target == null)
            {
                return;
            }

            // Only a change to true does anything; the hook waits for Loaded, because that is when
            // the ScrollViewers beneath the element are looked up.
            if ((bool)e.NewValue)
            {
                target.Loaded += OnLoaded;
            }
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                // Unsubscribing first makes this a one-time hookup, so later reloads do not add
                // the wheel handler again.
                element.Loaded -= OnLoaded;
                FindVisualDescendents<ScrollViewer> helper = new FindVisualDescendents<ScrollViewer>();
                foreach (ScrollViewer tempScroll in helper.Find(sender as System.Windows.Media.Visual))
                {
                    tempScroll.PreviewMouseWheel += OnPreviewMouseWheel;
                }
            }
        }

        private static void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Events already handled by another handler are left alone.
            if (sender is ScrollViewer && !e.Handled)
            {
                // The preview is handled so the inner ScrollViewer never scrolls. A copy is raised
                // as a bubbling MouseWheel on the logical parent, or on the visual parent of a
                // templated viewer, so that the outer container scrolls instead.
                e.Handled = true;
                MouseWheelEventArgs eventargs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventargs.RoutedEvent = UIElement.MouseWheelEvent;
                eventargs.Source = sender;
                UIElement parentElement = ((sender as ScrollViewer).Parent ?? System.Windows.Media.VisualTreeHelper.GetParent(sender as ScrollViewer)) as UIElement;
                // If the viewer has neither a logical nor a visual parent, the wheel event is
                // consumed and nothing scrolls.
                if (parentElement != null)
                {
                    parentElement.RaiseEvent(eventargs);
                }
            }
        }
    }
}
