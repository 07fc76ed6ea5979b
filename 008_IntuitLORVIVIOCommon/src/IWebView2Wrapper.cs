/*
 * Contract for a WebView2 browser host. Callers load either a string or a URL, listen for
 * initialization, navigation and DOM-loaded events, close the browser, and check whether the
 * WebView2 runtime is installed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.Reactive;
using LiveLabs.Logging;


namespace Intuit.LORVIVIO.Common
{
    public interface IWebView2Wrapper
    {
        event EventHandler OnBrowserInitialized;
        event EventHandler OnNavigationStarting;
        event EventHandler OnNavigationCompleted;
        event EventHandler OnDOMContentLoaded;

        void LoadString(string message);
        void LoadUrl(string url);
        void CloseBrowser();
        Boolean CheckWebview2RuntimeInstalledVersion();
    }
}
