/*
 * Exposes two script-callable methods that each close the window passed to the constructor,
 * running the close through the application's dispatcher because calls from page script may arrive
 * off the UI thread.
 */
using CefSharp.WinForms;
using System;
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF
{
    public class BoundObj
    {
        private ChromiumWebBrowser browser;
        private Window currentContext = new Window();

        public BoundObj(Window context, ChromiumWebBrowser browserControl)
        {
            currentContext = context;
            browser = browserControl;
        }

        public void ttddone()
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                currentContext.Close();
            }));
        }

        public void ttaxClose()
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                currentContext.Close();
            }));
        }
    }
}
