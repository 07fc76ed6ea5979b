/*
 * Replaces wheel scrolling on an element with a fixed-step vertical scroll of a ScrollViewer found
 * beneath it. Setting the attached flag hooks PreviewMouseWheel. Each wheel event reads the flag
 * again to choose between a factor of 3 and the Windows lines-per-notch setting. It then moves the
 * viewer's vertical offset within its range and marks the event handled.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// Code adapted from the link: http://stackoverflow.com/questions/2900047/wpf-controlling-scrolling-speed-with-scrollviewer-pan-mode
    /// </summary>
    public class ScrollViewHelper
    {
        public static bool GetUseSystemMouseWheelLineSettings(DependencyObject obj)
        {
            return ((bool)(obj.GetValue(UseSystemMouseWheelLineSettingsProperty)));
        }

        public static void SetUseSystemMouseWheelLineSettings(DependencyObject obj, bool value)
        {
            obj.SetValue(UseSystemMouseWheelLineSettingsProperty, value);
        }
        
        // Using a DependencyProperty as the backing store for UseSystemMouseWheelLineSettings.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty UseSystemMouseWheelLineSettingsProperty =
            DependencyProperty.RegisterAttached(
            "UseSystemMouseWheelLineSettings",
            typeof(bool),
            typeof(ScrollViewHelper),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnUseSystemMouseWheelLineSettingsChanged));

        /// <summary>
        /// A handler is added on every change of the value; whether the system setting is used is
        /// decided later, from the current value, inside the handler.
        /// </summary>
        private static void OnUseSystemMouseWheelLineSettingsChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = o as UIElement;
            if (element != null)
            {
                element.PreviewMouseWheel += OnPreviewMouseWheelScrolled;
            }
        }

        [Localizable(false)]
        private static void OnPreviewMouseWheelScrolled(object sender, MouseWheelEventArgs e)
        {
            DependencyObject dependencyParent = sender as DependencyObject;
            bool useSystemScrollLine = false;

            // set default as 3 instead of system replacementvalue(2) because the system value is 
            // too slow and doesnt generate click event slowly
            double factor = 3;

            if (dependencyParent != null)
            {
                useSystemScrollLine = (bool)dependencyParent.GetValue(UseSystemMouseWheelLineSettingsProperty);
            }

            if (useSystemScrollLine)
            {
                // Uses the user's Windows setting for lines scrolled per wheel notch.
                factor = System.Windows.Forms.SystemInformation.MouseWheelScrollLines;
            }
                       
            var scrollViewer = VisualTreeHelpers.GetDescendantByType(dependencyParent, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                // One notch usually has Delta 120, so with factor 3 the offset changes by 120 * 3
                // / 6 = 60, moving up for positive Delta and down for negative. The result is
                // clamped to the range 0 to ExtentHeight below.
                double nextScrollVerticalOffset = scrollViewer.VerticalOffset - ((e.Delta * factor) / 6);
                if (nextScrollVerticalOffset < 0)
                {
                    scrollViewer.ScrollToVerticalOffset(0);
                }
                else if (nextScrollVerticalOffset > scrollViewer.ExtentHeight)
                {
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.ExtentHeight);
                }
                else
                {
                    scrollViewer.ScrollToVerticalOffset(nextScrollVerticalOffset);
                }
                // Handled keeps the viewer's own wheel handling from scrolling a second time.
                e.Handled = true;
            }
            else
            {
                // An element that has the hook but no ScrollViewer beneath it throws on its first
                // wheel event.
                throw new System.NotSupportedException("UseSystemMouseWheelLineSettings Attached Property is not attached to an element containing a ScrollViewer.");
            }
        }
    }
}
