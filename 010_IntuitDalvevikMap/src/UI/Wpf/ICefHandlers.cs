/*
 * CefSharp hooks: a check before a resource loads, answered through an Action<bool> callback, and
 * a render-process termination notice.
 */
namespace Intuit.Dalvevik.Map.UI.Wpf
{
    using System;
	using Intuit.Dalvevik.Map;
	using CefSharp;
    using Mediator;

    public interface ICefHandlers
    {
        void OnBeforeResourceLoad(IRequest request, Action<bool> callback);

        void OnRenderProcessTerminated(
            IWebBrowser browserControl,
            IBrowser browser,
            CefTerminationStatus status);
    }
}
