/*
 * Raises a bubbling Search routed event either on every text change or after a pause timed by one
 * DispatcherTimer, whose Interval is also the value of SearchEventTimeDelay. Enter raises it at
 * once in either mode. Every raise goes through RaiseSearchEvent, which stops the timer first, so
 * a delayed search still pending is dropped once a search has already been raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// A text box that raises Search when its text changes (Instant), or once typing has stopped
    /// for SearchEventTimeDelay (Delayed), and at once on Enter.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent(
            "Search", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        private readonly DispatcherTimer myDelay = new DispatcherTimer();

        public SearchTextBox()
        {
            SearchEventTimeDelay = TimeSpan.FromMilliseconds(500);
            // The timer only fires after Start in Delayed mode, and the raise stops it again, so
            // each pause in typing gives one search, not one per interval.
            myDelay.Tick += (sender, e) => RaiseSearchEvent();
        }

        public event RoutedEventHandler Search
        {
            add { AddHandler(SearchEvent, value); }
            remove { RemoveHandler(SearchEvent, value); }
        }

        public SearchMode SearchMode { get; set; }

        public TimeSpan SearchEventTimeDelay
        {
            get { return myDelay.Interval; }
            set { myDelay.Interval = value; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (SearchMode == SearchMode.Instant)
            {
                RaiseSearchEvent();
            }
            else
            {
                // Stop then Start restarts the countdown: with the 500 ms default, keys typed at
                // 0, 300 and 600 ms give a single search near 1100 ms.
                myDelay.Stop();
                myDelay.Start();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
            {
                RaiseSearchEvent();
            }
        }

        private void RaiseSearchEvent()
        {
            myDelay.Stop();
            RaiseEvent(new RoutedEventArgs(SearchEvent));
        }
    }
}
