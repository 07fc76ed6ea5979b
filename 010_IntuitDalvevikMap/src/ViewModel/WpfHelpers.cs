/*
 * Static helpers that set keyboard focus or reset scroll offsets, either at once or queued on the
 * element's dispatcher at Render priority so they run after the current work returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Map.ViewModel
{
    public class WpfHelpers
    {
        public static void DelayedFocus(UIElement uiElement)
        {
            uiElement.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                // Focusable is forced on first, since Focus fails on an element that cannot take
                // focus.
                uiElement.Focusable = true;
                uiElement.Focus();
                Keyboard.Focus(uiElement);
            }));
        }

        public static void DelayedFocusEnableBringIntoView(UIElement uiElement)
        {
            uiElement.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                uiElement.Focusable = true;
                uiElement.Focus();
                Keyboard.Focus(uiElement);
                // After focus is set, false is passed to
                // ScrollingBehavior.SetDisableBringIntoViewStateForElement for the element.
                ScrollingBehavior.SetDisableBringIntoViewStateForElement(uiElement, false);
            }));
        }

        public static void DelayedResetScrollPosition(UIElement uiElement, double offsetX, double offsetY)
        {
            // The ScrollViewer ancestor is found at call time and only the offsets are applied
            // later; an element with no ScrollViewer ancestor is left alone.
            var view = VisualTreeHelpers.GetAncestorByType(uiElement, typeof(ScrollViewer));
            ScrollViewer viewer = view as ScrollViewer;
            if(viewer != null)
            {
                uiElement.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    viewer.ScrollToHorizontalOffset(offsetX);
                    viewer.ScrollToVerticalOffset(offsetY);
                }));
            }
        }

        public static void ResetScrollPosition(UIElement uiElement, double offsetX, double offsetY)
        {
            var view = VisualTreeHelpers.GetAncestorByType(uiElement, typeof(ScrollViewer));
            ScrollViewer viewer = view as ScrollViewer;
            if(viewer != null)
            {
                // Same as the delayed form, but the offsets are applied immediately.
                viewer.ScrollToHorizontalOffset(offsetX);
                viewer.ScrollToVerticalOffset(offsetY);
            }
        }
    }
}
