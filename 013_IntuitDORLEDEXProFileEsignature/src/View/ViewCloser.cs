/*
 * Closes a window when its data context reports Close changed to true, and follows the window
 * through later data context changes.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Intuit.DORLEDEX.ProFile.Esignature.View
{
    /// <summary>
    /// Closes a window when its view model sets Close to true (from any thread).
    /// </summary>
    internal static class ViewCloser
    {
        public static void CloseWhenRequested(Window window)
        {
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                // Close is read by reflection, so the view model needs a bool Close property;
                // BeginInvoke queues the close on the window's dispatcher, whichever thread raised
                // the event.
                if (e.PropertyName == "Close" && (bool) sender.GetType().GetProperty("Close").GetValue(sender))
                    window.Dispatcher.BeginInvoke(new Action(window.Close));
            };
            if (window.DataContext is INotifyPropertyChanged current)
                current.PropertyChanged += handler;
            // Moving the handler from the old context to the new one means only the current view
            // model can close the window.
            window.DataContextChanged += (s, e) =>
            {
                if (e.OldValue is INotifyPropertyChanged old)
                    old.PropertyChanged -= handler;
                if (e.NewValue is INotifyPropertyChanged now)
                    now.PropertyChanged += handler;
            };
        }
    }
}
