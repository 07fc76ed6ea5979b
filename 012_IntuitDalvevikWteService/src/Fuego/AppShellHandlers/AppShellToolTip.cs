using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.UI.Editing;
using Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Fuego.AppShellHandlers
{
    /// <summary>
    /// Handles showing and hiding of a tooltip for fuego
    /// </summary>
    public class AppShellToolTip : IToolTip
    {
        private FormatterToolTip FormatterToolTip { get; set; }
        protected Control UIControl;

        /// <summary>
        /// Whether the handlers hiding the tooltip on scroll and window move are attached.
        /// </summary>
        bool myHideToolTipHandlerAttached;

        /// <summary>
        /// Initializes a new instance of the tooltip.
        /// </summary>
        public AppShellToolTip()
        {
            FormatterToolTip = new FormatterToolTip();
            // A one-unit vertical offset places the tooltip just below its placement point.
            FormatterToolTip.VerticalOffset = 1.0;
        }

        /// <summary>
        /// Hides the ToolTip
        /// </summary>
        public void HideTooltip()
        {
            if (FormatterToolTip.IsVisible)
            {
                // Only collapses the tooltip without closing the popup, unlike the scroll and move
                // handlers, which also set IsOpen false.
                FormatterToolTip.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Tells the tooltip to display itself with the given message
        /// </summary>
        /// <param name="Control">the control to layout the tooltip for</param>
        /// <param name="message">the message to be displayed</param>
        /// <param name="width">the max width fo the tooltip</param>
        public void ShowTooltip(Control Control, string message, int width)
        {
            if (FormatterToolTip == null || Control == null)
            {
                return;
            }

            UIControl = Control;

            FormatterToolTip.PlacementTarget = Control;
            // Set to fit to middle of control
            FormatterToolTip.HorizontalOffset = Control.ActualWidth/2.0;
            // An invisible control gets no tooltip, but it still becomes the placement target.
            if( Control.IsVisible )
            {
                AttachToolTipHideHandlers();

                FormatterToolTip.Show(message, width);                
            }
        }

        /// <summary>
        /// AttachToolTipHideHandlers
        /// </summary>
        internal void AttachToolTipHideHandlers()
        {
            // The flag stops repeated Show calls from adding the window and scroll handlers more
            // than once.
            if (!myHideToolTipHandlerAttached)
            {
                myHideToolTipHandlerAttached = true;
                FormatterToolTip.IsVisibleChanged += DetachToolTipHideHandlers;
                // The ScrollViewer ancestors are found again on detach, so if the tree changes in
                // between, some handlers may stay attached.
                Window window = Window.GetWindow(UIControl);
                if (window != null)
                {
                    window.LocationChanged += HideHandler;
                    FindVisualAncestors<ScrollViewer> findVisualAncestors = new FindVisualAncestors<ScrollViewer>();
                    List<ScrollViewer> scrollViewers = findVisualAncestors.Find(UIControl);
                    foreach (var scrollViewer in scrollViewers)
                    {
                        scrollViewer.ScrollChanged += ScrollHideHandler;
                    }
                }
            }
        }

        /// <summary>
        /// DetachToolTipHideHandlers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void DetachToolTipHideHandlers(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Handlers are detached only on a visible-to-hidden change of the tooltip itself.
            if (myHideToolTipHandlerAttached && (bool)e.OldValue && !((bool)e.NewValue))
            {
                myHideToolTipHandlerAttached = false;
                FormatterToolTip.IsVisibleChanged -= DetachToolTipHideHandlers;
                Window window = Window.GetWindow(UIControl);
                if (window != null)
                {
                    window.LocationChanged -= HideHandler;
                    FindVisualAncestors<ScrollViewer> findVisualAncestors = new FindVisualAncestors<ScrollViewer>();
                    List<ScrollViewer> scrollViewers = findVisualAncestors.Find(UIControl);
                    foreach (var scrollViewer in scrollViewers)
                    {
                        scrollViewer.ScrollChanged -= ScrollHideHandler;
                    }
                }
            }
        }

        /// <summary>
        /// HideHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void HideHandler(object sender, System.EventArgs args)
        {
            FormatterToolTip.IsOpen = false;
            FormatterToolTip.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// ScrollHideHandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void ScrollHideHandler(object sender, ScrollChangedEventArgs args)
        {
            // Make sure we are only listening to our own scroller
            if (args.Source.GetType() != args.OriginalSource.GetType())
            {
                return;
            }

            FormatterToolTip.IsOpen = false;
            FormatterToolTip.Visibility = Visibility.Collapsed;
        }
        
    }
}
