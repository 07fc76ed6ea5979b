// Stand-in for CefSharp's IWebBrowser extension methods. Nothing runs scripts: a script's
// response reports failure, and pages load only in the sense that the address is recorded.
using System;
using System.Threading.Tasks;

namespace CefSharp
{
    public static class WebBrowserExtensions
    {
        public static IFrame GetMainFrame(this IWebBrowser browser)
        {
            IBrowser cefBrowser = browser.GetBrowser();
            return cefBrowser == null ? null : cefBrowser.GetMainFrame();
        }

        public static IBrowserHost GetBrowserHost(this IWebBrowser browser)
        {
            IBrowser cefBrowser = browser.GetBrowser();
            return cefBrowser == null ? null : cefBrowser.GetHost();
        }

        public static void ExecuteScriptAsync(this IWebBrowser browser, string script)
        {
            IFrame frame = browser.GetMainFrame();
            if (frame != null)
            {
                frame.ExecuteJavaScriptAsync(script);
            }
        }

        public static Task<JavascriptResponse> EvaluateScriptAsync(this IWebBrowser browser, string script, TimeSpan? timeout = null)
        {
            return Task.FromResult(new JavascriptResponse { Success = false, Message = "No script engine is available to run the script." });
        }

        /// <summary>
        /// The html is dropped and only the url is loaded, while CefSharp's LoadHtml shows that
        /// markup with the url as the address.
        /// </summary>
        public static void LoadHtml(this IWebBrowser browser, string html, string url)
        {
            browser.Load(url);
        }

        public static Task<string> GetSourceAsync(this IWebBrowser browser)
        {
            IFrame frame = browser.GetMainFrame();
            return frame == null ? Task.FromResult(string.Empty) : frame.GetSourceAsync();
        }

        public static void SetAsPopup(this IWebBrowser browser)
        {
        }
    }
}
