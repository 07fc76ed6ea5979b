// Stand-in for CefSharp.WinForms' ChromiumWebBrowser: a WinForms control that records its
// address and handlers; no page is loaded or shown, and its load events never fire.
using System;
using System.Windows.Forms;
using CefSharp.Internals;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowserInternal
    {
        private readonly BrowserStandIn myBrowser;

        public ChromiumWebBrowser(string address)
        {
            Address = address;
            myBrowser = new BrowserStandIn(() => Address);
        }

        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler IsBrowserInitializedChanged;

        public string Address { get; private set; }

        public IBrowserSettings BrowserSettings { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public IBrowser GetBrowser()
        {
            return myBrowser;
        }

        /// <summary>
        /// Only stores the address; CefSharp also starts navigating the browser to it.
        /// </summary>
        public void Load(string url)
        {
            Address = url;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                myBrowser.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
