/*
 * Attached bool property that, once set to true on a FrameworkElement, moves focus on load to the
 * first focusable element below it. It resets that element's scroll position and hands the focus
 * to WpfHelpers' delayed call.
 */
using System.Windows;
using System.Windows.Media;

namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// Behavior that makes Visual having this property focused when its loaded.
    /// </summary>
    public class FocusOnLoadBehavior
    {
        public static readonly DependencyProperty FocusOnLoadProperty =
            DependencyProperty.RegisterAttached("FocusOnLoad",
                typeof(bool),
                typeof(FocusOnLoadBehavior),
                new UIPropertyMetadata(OnLoadedChanged));

        public static bool GetFocusOnLoad( DependencyObject obj )
        {
            return (bool) obj.GetValue( FocusOnLoadProperty );
        }

        public static void SetFocusOnLoad( DependencyObject obj, bool value )
        {
            obj.SetValue( FocusOnLoadProperty, value );
        }

        private static void OnLoadedChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
        {
            var element = target as FrameworkElement;
            // Anything other than a FrameworkElement is rejected when the property is set, because
            // Loaded is declared on FrameworkElement.
            if( element == null )
                throw new System.InvalidOperationException( "This behavior can be attached to FrameworkElement item only." );
            // Only a true value subscribes to Loaded, and the handler then runs on each Loaded
            // event the element raises.
            if( (bool) e.NewValue )
                element.Loaded += OnLoaded;
        }

        private static void OnLoaded( object sender, RoutedEventArgs e )
        {
            var item = VisualTreeHelpers.GetFirstFocusableDescendent(sender as Visual) as UIElement;
            // If no focusable descendant is found, nothing is changed.
            if (item != null)
            {
                WpfHelpers.ResetScrollPosition(item, 0, 0);
                ScrollingBehavior.SetDisableBringIntoViewStateForElement(sender as UIElement, true);
                WpfHelpers.DelayedFocusEnableBringIntoView(item);
            }
        }
    }
}
