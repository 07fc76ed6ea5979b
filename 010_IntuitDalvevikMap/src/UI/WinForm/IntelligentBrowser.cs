using System;
using System.Windows.Forms.Integration;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    /// <summary>
    /// A CEF browser for WPF windows that opens an address only when its URL filter lets it through.
    /// </summary>
    public class IntelligentBrowser : WindowsFormsHost
    {
        private readonly CefWinWebControl myBrowser = new CefWinWebControl("about:blank");
        private Predicate<string> myUrlFilter;

        public IntelligentBrowser()
        {
            Child = myBrowser;
        }

        /// <summary>
        /// Safe mode: only what the product's URL filter (SafeURLFilter) allows is opened, until another filter is set.
        /// </summary>
        public void EnableSafeMode()
        {
            myUrlFilter = Intuit.Dalvevik.Wte.Service.Security.SafeURLFilter.Filter;
        }

        /// <summary>
        /// A null filter lets every address through.
        /// </summary>
        public void SetUrlFilter(Predicate<string> filter)
        {
            myUrlFilter = filter;
        }

        public void Navigate(string url)
        {
            if (myUrlFilter == null || myUrlFilter(url))
            {
                myBrowser.Load(url);
            }
        }
    }
}
