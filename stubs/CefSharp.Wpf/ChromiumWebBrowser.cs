// Stand-in for CefSharp.Wpf's ChromiumWebBrowser: a WPF control that records its address and
// handlers; no page is loaded or shown, and its load events never fire.
using System;
using System.Windows;
using System.Windows.Controls;
using CefSharp.Internals;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowserInternal
    {
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            "Address", typeof(string), typeof(ChromiumWebBrowser), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(ChromiumWebBrowser), new PropertyMetadata(null, (d, e) => ((ChromiumWebBrowser)d).TitleChanged?.Invoke(d, e)));

        private readonly BrowserStandIn myBrowser;

        public ChromiumWebBrowser()
        {
            myBrowser = new BrowserStandIn(() => Address);
        }

        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event DependencyPropertyChangedEventHandler TitleChanged;

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public IBrowserSettings BrowserSettings { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        /// <summary>
        /// No script engine runs here, so the main frame never takes scripts.
        /// </summary>
        public bool CanExecuteJavascriptInMainFrame
        {
            // In CefSharp this turns true once the main frame's script context has been created.
            get { return false; }
        }

        public IBrowser GetBrowser()
        {
            return myBrowser;
        }

        /// <summary>
        /// Only stores the address; CefSharp also starts navigating the browser to the new URL.
        /// </summary>
        public void Load(string url)
        {
            Address = url;
        }

        public void Dispose()
        {
            myBrowser.Dispose();
        }
    }
}
