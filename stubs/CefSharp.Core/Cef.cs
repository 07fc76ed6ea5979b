// Stand-in for CefSharp.Core's global browser state: always ready, one in-memory cookie store.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    public static class Cef
    {
        private static readonly List<IDisposable> Disposables = new List<IDisposable>();
        private static readonly CookieManager GlobalCookieManager = new CookieManager();

        public static bool IsInitialized
        {
            get { return true; }
        }

        public static void AddDisposable(IDisposable item)
        {
            lock (Disposables)
            {
                Disposables.Add(item);
            }
        }

        public static ICookieManager GetGlobalCookieManager(ICompletionCallback callback = null)
        {
            return GlobalCookieManager;
        }
    }

    /// <summary>
    /// Cookies kept in memory; DeleteCookies with empty url and name removes all of them.
    /// </summary>
    public class CookieManager : ICookieManager
    {
        private readonly List<Cookie> myCookies = new List<Cookie>();

        public bool DeleteCookies(string url = null, string name = null, IDeleteCookiesCallback callback = null)
        {
            lock (myCookies)
            {
                myCookies.RemoveAll(c => (string.IsNullOrEmpty(url) || (c.Domain != null && url.Contains(c.Domain)))
                                         && (string.IsNullOrEmpty(name) || c.Name == name));
            }

            return true;
        }
    }

    public class BrowserSettings : IBrowserSettings
    {
    }

    /// <summary>
    /// The adapter between a browser control and the engine; here it only tracks disposal.
    /// </summary>
    public class ManagedCefBrowserAdapter : Internals.IBrowserAdapter
    {
        public static Internals.IBrowserAdapter Create(Internals.IWebBrowserInternal webBrowserInternal, bool offScreenRendering)
        {
            return new ManagedCefBrowserAdapter();
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
