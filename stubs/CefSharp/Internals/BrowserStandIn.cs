// Stand-in for the engine-side browser behind a ChromiumWebBrowser control: one main frame whose
// address is the control's; scripts are not run, nothing is rendered and its source is empty.
using System;

namespace CefSharp.Internals
{
    public class BrowserStandIn : IBrowser, IBrowserHost
    {
        private readonly FrameStandIn myMainFrame;

        public BrowserStandIn(Func<string> address)
        {
            myMainFrame = new FrameStandIn(address);
        }

        public bool IsDisposed { get; private set; }

        public bool IsPopup { get; set; }

        /// <summary>
        /// Always false in this stub, while CefSharp's IsLoading is true during a navigation.
        /// </summary>
        public bool IsLoading
        {
            get { return false; }
        }

        public IFrame MainFrame
        {
            get { return myMainFrame; }
        }

        public IFrame GetMainFrame()
        {
            return myMainFrame;
        }

        public IBrowserHost GetHost()
        {
            return this;
        }

        public void SetAccessibilityState(CefState accessibilityState)
        {
        }

        public void Dispose()
        {
            IsDisposed = true;
        }

        private class FrameStandIn : IFrame
        {
            private readonly Func<string> myAddress;

            public FrameStandIn(Func<string> address)
            {
                myAddress = address;
            }

            public bool IsMain
            {
                get { return true; }
            }

            public string Url
            {
                get { return myAddress(); }
            }

            public void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1)
            {
            }

            public System.Threading.Tasks.Task<string> GetSourceAsync()
            {
                return System.Threading.Tasks.Task.FromResult(string.Empty);
            }

            /// <summary>
            /// The url is dropped, so Url keeps giving the control's address, while CefSharp's
            /// LoadUrl navigates the frame.
            /// </summary>
            public void LoadUrl(string url)
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
