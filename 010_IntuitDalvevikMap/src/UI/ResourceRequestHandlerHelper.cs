/*
 * Hooks into CefSharp's per-request pipeline and lets an ICefHandlers implementation decide
 * whether each resource may load. Cookies are always allowed, and responses pass through without a
 * filter or a custom resource handler. The virtual members can be overridden by subclasses, but
 * the load decision in OnBeforeResourceLoad is not virtual.
 */
using CefSharp;
using Intuit.Dalvevik.Map.UI.Wpf;
using System;

namespace Intuit.Dalvevik.Map.UI
{
    public class ResourceRequestHandlerHelper : IResourceRequestHandler, IDisposable
    {
        ICefHandlers myHandlers;

        public void Dispose()
        {
        }

        public virtual ICookieAccessFilter GetCookieAccessFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            // Returns a new filter for each request; that filter lets every cookie be saved and
            // sent.
            return new CustomCookiesHandler();
        }

        public ResourceRequestHandlerHelper(ICefHandlers handler)
        {
            myHandlers = handler;
        }
        public virtual IResourceHandler GetResourceHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            // Null lets CEF fetch the resource itself instead of serving it from a custom handler.
            return null;
        }

        public virtual IResponseFilter GetResourceResponseFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return null;
        }

        /// <summary>
        /// Cancel is the default: a request loads only if the handlers call the supplied action
        /// with true before their OnBeforeResourceLoad returns. With no handlers, or with a handler
        /// that answers later or never, every request is cancelled. If the action is called more
        /// than once, the last value decides. The IRequestCallback is never used, so the decision
        /// cannot be deferred.
        /// </summary>
        public CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            bool authState = false;
            Action<bool> propertyChangeNotify = (o) =>
            {
                authState = o;
            };
            if (myHandlers != null)
            {
                myHandlers.OnBeforeResourceLoad(request, propertyChangeNotify);
            }

            if (authState)
            {
                return CefReturnValue.Continue;
            }
            return CefReturnValue.Cancel;
        }

        public bool OnProtocolExecution(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return true;
        }

        public virtual void OnResourceLoadComplete(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength)
        {
        }

        public virtual void OnResourceRedirect(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl)
        {

        }

        public virtual bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return false;
        }
    }

    public class CustomCookiesHandler : ICookieAccessFilter
    {
        public virtual bool CanSaveCookie(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, Cookie cookie)
        {
            return true;
        }
        public virtual bool CanSendCookie(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, Cookie cookie)
        {
            return true;
        }
    }
}
