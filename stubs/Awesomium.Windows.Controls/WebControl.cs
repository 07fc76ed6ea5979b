// Stand-in for Awesomium.Windows.Controls' WPF WebControl: holds the view state, the session and
// the JavaScript global objects created through it; it loads and shows no pages and runs no scripts.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Awesomium.Core;

namespace Awesomium.Windows.Controls
{
    public class WebControl : Control, IWebView, IServiceProvider
    {
        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(
            "IsLoading", typeof(bool), typeof(WebControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsNavigatingProperty = DependencyProperty.Register(
            "IsNavigating", typeof(bool), typeof(WebControl), new PropertyMetadata(false));

        private readonly Dictionary<string, JSObject> myGlobalObjects = new Dictionary<string, JSObject>();
        private readonly NavigationInterceptor myNavigationInterceptor = new NavigationInterceptor();

        public event LoadingFrameFailedEventHandler LoadingFrameFailed;
        public event CrashedEventHandler Crashed;

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
        }

        public bool IsNavigating
        {
            get { return (bool)GetValue(IsNavigatingProperty); }
        }

        public bool IsDocumentReady { get; private set; }

        public bool IsDisposed { get; private set; }

        public bool IsCrashed { get; private set; }

        public bool IsLive
        {
            get { return IsInitialized && !IsDisposed && !IsCrashed; }
        }

        public WebSession WebSession { get; set; }

        public int SynchronousMessageTimeout { get; set; } = 800;

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(INavigationInterceptor) ? myNavigationInterceptor : null;
        }

        /// <summary>
        /// No script runs here; Awesomium executes the given script in the loaded page.
        /// </summary>
        public void ExecuteJavascript(string javascript)
        {
        }

        /// <summary>
        /// Gives undefined for every script, since none runs; Awesomium returns the value the
        /// script evaluates to.
        /// </summary>
        public JSValue ExecuteJavascriptWithResult(string javascript)
        {
            return JSValue.Undefined;
        }

        public JSValue CreateGlobalJavascriptObject(string objectName)
        {
            JSObject globalObject;
            if (!myGlobalObjects.TryGetValue(objectName, out globalObject))
            {
                globalObject = new JSObject();
                myGlobalObjects.Add(objectName, globalObject);
            }

            return globalObject;
        }

        /// <summary>
        /// Always reports no error; Awesomium reports the error left by the view's last call.
        /// </summary>
        public Error GetLastError()
        {
            return Error.None;
        }

        public int PrintToFile(string outputDirectory, PrintConfig config)
        {
            return 0;
        }

        /// <summary>
        /// Only clears the loading and navigating flags; Awesomium also halts the page load in
        /// progress.
        /// </summary>
        public void Stop()
        {
            SetValue(IsLoadingProperty, false);
            SetValue(IsNavigatingProperty, false);
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                WebCore.UnregisterView(this);
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            WebCore.RegisterView(this);
        }

        protected virtual void OnShowCreatedWebView(ShowCreatedWebViewEventArgs e) { }
        protected virtual void OnLoadingFrame(LoadingFrameEventArgs e) { }
        protected virtual void OnLoadingFrameComplete(FrameEventArgs e) { }
        protected virtual void OnShowContextMenu(Awesomium.Core.ContextMenuEventArgs e) { }
        protected virtual void OnNativeViewInitialized(WebViewEventArgs e) { }
        protected virtual void OnPrintComplete(PrintCompleteEventArgs e) { }
        protected virtual void OnPrintRequest(PrintRequestEventArgs e) { }

        protected virtual void OnDocumentReady(DocumentReadyEventArgs e)
        {
            IsDocumentReady = true;
        }

        protected virtual void OnLoadingFrameFailed(LoadingFrameFailedEventArgs e)
        {
            LoadingFrameFailed?.Invoke(this, e);
        }

        protected virtual void OnCrashed(CrashedEventArgs e)
        {
            IsCrashed = true;
            Crashed?.Invoke(this, e);
        }

        /// <summary>
        /// The navigation rules set on the view, in the order they were added.
        /// </summary>
        private class NavigationInterceptor : INavigationInterceptor
        {
            private readonly List<KeyValuePair<string, NavigationRule>> myRules = new List<KeyValuePair<string, NavigationRule>>();

            public NavigationRule ImplicitRule { get; set; }

            public void AddRule(string pattern, NavigationRule rule)
            {
                myRules.Add(new KeyValuePair<string, NavigationRule>(pattern, rule));
            }
        }
    }
}
