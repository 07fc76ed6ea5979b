/*
 * A single shared object lets code subscribe to LayoutChanged and raise it, passing itself as the
 * sender.
 */
using System;
namespace Intuit.Dalvevik.Map.Events
{
    public class MainWindowResizeEvent
    {
        private static readonly MainWindowResizeEvent _instance = new MainWindowResizeEvent();
        public event EventHandler<WindowSizeEventArgs> LayoutChanged;

        public void OnLayoutChanged(object sender, WindowSizeEventArgs e)
        {
        }

        public void RaiseLayoutChanged(WindowSizeEventArgs e)
        {
            // The local copy stops an unsubscribe on another thread, between the null check and
            // the call, from invoking null.
            EventHandler<WindowSizeEventArgs> handler = LayoutChanged;
            if (null != handler)
            {
                handler(this, e);
            }
        }

        public static MainWindowResizeEvent Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Private, so Instance is the only way to reach the object.
        /// </summary>
        private MainWindowResizeEvent()
        {
        }
    }
}
