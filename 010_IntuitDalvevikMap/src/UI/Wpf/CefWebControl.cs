/*
 * Hosts a Chromium browser as a WPF control that acts as its own request, life-span and
 * context-menu handler. Each constructor reloads two static lists from configuration.
 * OnBeforeBrowse checks one of them by host or file path before allowing a navigation. The other
 * decides whether OnBeforePopup opens a target in an owned WPF window or hands http/https links to
 * the system. Resource loads are delegated to an injected ICefHandlers, a one-shot static
 * interception state rewrites the next response's request into a POST, and loading state is raised
 * as bubbling progress routed events. Unloading or a render-process termination detaches the
 * handlers and disposes the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Input;
using CefSharp;
using CefSharp.Wpf;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Implementing the three CefSharp handler interfaces here lets AttachPlugins register this
    /// same instance for every callback, so the callbacks below share its fields and the static
    /// lists.
    /// </summary>
    [Localizable(false)]
    public class CefWebControl : ChromiumWebBrowser, IRequestHandler, ILifeSpanHandler, IContextMenuHandler
    {
        /// <summary>
        /// Optional collaborator set through SetHandlers; while it is null, OnBeforeResourceLoad
        /// cancels every request it sees and resource request handlers are built with null.
        /// </summary>
        private ICefHandlers myHandlers;
        /// <summary>
        /// Static, so all instances share one navigation list; every constructor clears and
        /// rebuilds it from configuration.
        /// </summary>
        private static readonly IList<string> myUrlWhiteList = new List<string>();
        /// <summary>
        /// Static popup list, also shared and rebuilt by each constructor; entries are matched as
        /// substrings of the popup URL.
        /// </summary>
        private static readonly IList<string> myPopupWhitelist = new List<string>();
        /// <summary>
        /// When true, the next OnResourceResponse rewrites the request and then clears this flag,
        /// so callers set it together with decodedURL, UploadBytes and ExtraHeaders just before
        /// triggering the load.
        /// </summary>
        public static bool interceptionEnabled = false;
        /// <summary>
        /// Target URL that the intercepted request is redirected to; it is not cleared after use.
        /// </summary>
        public static string decodedURL = String.Empty;
        /// <summary>
        /// Body bytes for the intercepted POST; null leaves the added post element empty. Cleared
        /// after each interception that completes.
        /// </summary>
        private static byte[] uploadBytes = null;
        public static byte[] UploadBytes
        {
            get { return uploadBytes; }
            set
            {
                uploadBytes = value;
            }
        }
        private const string PRODUCT_URL_CONFIGURATION = "ProductUrlConfiguration";
        private Cursor defCursor;
        /// <summary>
        /// Header values appended to the intercepted request, with keys and values trimmed first;
        /// cleared after each interception that completes.
        /// </summary>
        private static Dictionary<string, string> extraHeaders = null;
        public static Dictionary<string, string> ExtraHeaders
        {
            get { return extraHeaders; }
            set
            {
                extraHeaders = value;
            }
        }

        /// <summary>
        /// Handlers set after loading has begun only affect later requests; until they are set,
        /// OnBeforeResourceLoad cancels.
        /// </summary>
        public void SetHandlers(ICefHandlers handlers)
        {
            myHandlers = handlers;
        }
        /// <summary>
        /// Each popup window opened by OnBeforePopup is appended here; nothing in this class
        /// removes them.
        /// </summary>
        public List<UIElement> listOfElementsToMask = new List<UIElement>();
        /// <summary>
        /// Title given to every popup window created by OnBeforePopup.
        /// </summary>
        public string popUpWindowTitle = string.Empty;
        /// <summary>
        /// holds crash indicator
        /// </summary>
        public static bool IsCrashed = false;

        /// <summary>
        /// In the designer nothing is wired up, so the whitelists, handlers and event subscriptions
        /// only exist at run time.
        /// </summary>
        public CefWebControl()
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                SetBrowserWhiteList();
                SetPopupWhiteList();
                AttachPlugins();
                this.BrowserSettings = new BrowserSettings() { };
                UseLayoutRounding = true;
                Initialized += new EventHandler(CefWebControl_Initialized);
                Unloaded += new System.Windows.RoutedEventHandler(CefWebControl_Unloaded);
                LoadError += new EventHandler<LoadErrorEventArgs>(CefWebControl_LoadError);
                LoadingStateChanged += new EventHandler<LoadingStateChangedEventArgs>(CefWebControl_LoadingStateChanged);
                // Captured so UnregisterEvents can put the cursor back if it was overridden while
                // this control was alive.
                defCursor = Mouse.OverrideCursor;
            }
        }

        /// <summary>
        /// Indicates browser start and stop navigation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefWebControl_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (e != null)
            {
                if (e.IsLoading == true)
                {
                    if (ShowProgressEvent != null)
                    {
                        // Raised through the control's Dispatcher so the routed event is sent on
                        // the thread that owns the control; Invoke blocks the caller until
                        // listeners have run.
                        this.Dispatcher.Invoke(() =>
                        {
                            // Fire the progress start routed event to the instance
                            this.RaiseEvent(new RoutedEventArgs(ShowProgressEvent, this));
                        });

                    }
                }
                else
                {
                    if (CloseProgressEvent != null)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            // Fire the progress stop routed event to the instance
                            this.RaiseEvent(new RoutedEventArgs(CloseProgressEvent, this));
                        });
                    }
                }
            }
        }

        public event RoutedEventHandler CloseProgress
        {
            add { AddHandler(CloseProgressEvent, value); }
            remove { RemoveHandler(CloseProgressEvent, value); }
        }

        public event RoutedEventHandler ShowProgress
        {
            add { AddHandler(ShowProgressEvent, value); }
            remove { RemoveHandler(ShowProgressEvent, value); }
        }

        /// <summary>
        /// Whenever browser throws load exception, trap it and log debug message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefWebControl_LoadError(object sender, LoadErrorEventArgs e)
        {
            // Only main-frame errors reported once loading has stopped are logged; sub-frame
            // failures and errors raised while still loading are ignored.
            if ((e.Frame.IsMain == true) && (e.Browser.IsLoading == false))
            {
                Logger.Instance().Error("Following error came - " + e.ErrorText);
            }
        }

        public virtual void CefWebControl_Initialized(object sender, EventArgs e)
        {
            Logger.Instance().Info("The CEF Browser instance has been initialised");
        }

        public virtual void CefWebControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UnregisterEvents();
        }

        /// <summary>
        /// Reached from both Unloaded and OnRenderProcessTerminated, so the work runs on the
        /// application dispatcher. It detaches the constructor's subscriptions (new delegate
        /// instances compare equal to the originals by target and method), restores the cursor and
        /// disposes the browser, so the control is finished once this runs.
        /// </summary>
        private void UnregisterEvents()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                Initialized -= new EventHandler(CefWebControl_Initialized);
                Unloaded -= new System.Windows.RoutedEventHandler(CefWebControl_Unloaded);
                LoadError -= new EventHandler<LoadErrorEventArgs>(CefWebControl_LoadError);

                LoadingStateChanged -= new EventHandler<LoadingStateChangedEventArgs>(CefWebControl_LoadingStateChanged);

                if (Mouse.OverrideCursor != defCursor)
                {
                    Mouse.OverrideCursor = defCursor;
                }
                Dispose();
            });
        }

        private void AttachPlugins()
        {
            // Registers this instance for request, context-menu and life-span callbacks; popup
            // browsers created in OnBeforePopup reuse it for request and life-span handling too.
            RequestHandler = this;
            MenuHandler = this;
            LifeSpanHandler = this;
        }

        private void SetBrowserWhiteList()
        {
            Logger.Instance().Info("CEF::Custom Control Loaded");
            // Clearing first keeps repeated construction from duplicating entries in the shared
            // static list.
            myUrlWhiteList.Clear();
            string myAllUrls = ConfigManager.GetString(PRODUCT_URL_CONFIGURATION, "Intuit.Dalvevik.Map.UI.Wpf.CEFDomainWhiteList", string.Empty);
            if (!string.IsNullOrEmpty(myAllUrls))
            {
                // Entries are separated by semicolons and empty segments are dropped, so
                // "a.com;;b.com;" yields a.com and b.com.
                string[] wlurls = myAllUrls.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (wlurls != null)
                {
                    foreach (string url in wlurls)
                    {
                        myUrlWhiteList.Add(url);
                    }

                }
            }

            string myAssetUrl = ConfigManager.GetString(PRODUCT_URL_CONFIGURATION, "Intuit.Dalvevik.Map.UI.Wpf.CEFLocalAssetWhiteList", string.Empty);

            if (!string.IsNullOrEmpty(myAssetUrl))
            {
                try
                {
                    myUrlWhiteList.Add(myAssetUrl);
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            string myAllLocalDocs = ConfigManager.GetString(PRODUCT_URL_CONFIGURATION, "Intuit.Dalvevik.Map.UI.Wpf.CEFLocalDialogFolder", string.Empty);
            if (!string.IsNullOrEmpty(myAllLocalDocs))
            {
                try
                {
                    System.Uri urlObject = new System.Uri(myAllLocalDocs);
                    myUrlWhiteList.Add(urlObject.AbsoluteUri);
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            //Fix to allow Chromium Viewer extension to load
            myUrlWhiteList.Add("mhjfbmdgcfjbbpaeojofohoefgiehjai");
            // The list always holds at least the fixed entry added just above, so this leaves
            // notWhiteListed true until the next OnBeforeBrowse sets it.
            if (myUrlWhiteList != null && myUrlWhiteList.Any()) notWhiteListed = true;
        }

        private void SetPopupWhiteList()
        {
            myPopupWhitelist.Clear();

            string myAllUrls = ConfigManager.GetString(PRODUCT_URL_CONFIGURATION, "Intuit.Dalvevik.Map.UI.Wpf.CEFPopUpDomainWhiteList", string.Empty);

            if (!string.IsNullOrEmpty(myAllUrls))
            {
                // Same semicolon splitting as the navigation list.
                string[] myPopupWhiteListUrls = myAllUrls.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (myPopupWhiteListUrls != null)
                {
                    foreach (string url in myPopupWhiteListUrls)
                    {
                        myPopupWhitelist.Add(url);

                    }

                }
            }


        }

        /// <summary>
        /// Plain case-sensitive substring test: an entry matches if it occurs anywhere in the URL,
        /// including its path or query, and an empty list allows no popups.
        /// </summary>
        private bool isPopupWhiteListed(string url)
        {
            foreach (String e in myPopupWhitelist)
            {
                if (url.Contains(e))
                {
                    return true;
                }
            }
            return false;
        }

        #region IRequestHandler Members

        public virtual IResponseFilter GetResourceResponseFilter(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return null;
        }

        /// <summary>
        /// Asks the injected handlers whether the request may proceed, with the answer delivered
        /// through authStateResponse. Only a callback invoked with true before the handler call
        /// returns lets the request continue; no handlers, a false answer or a later callback all
        /// yield Cancel.
        /// </summary>
        public virtual CefReturnValue OnBeforeResourceLoad(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            bool authState = false;
            Action<bool> authStateResponse = delegate (bool o)
            {
                authState = o;
            };
            if (myHandlers != null)
            {
                myHandlers.OnBeforeResourceLoad(request, authStateResponse);
            }
            if (authState)
            {
                return CefReturnValue.Continue;
            }
            else
            {
                return CefReturnValue.Cancel;

            }
        }


        public virtual bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            Logger.Instance().Error("Certificate error caused internally");
            return true;

        }

        public virtual bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, String targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            return false;
        }

        public virtual void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, String pluginPath)
        {
            Logger.Instance().Error("Plugin crash reported");
        }

        public virtual bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, String originUrl, long newSize, IRequestCallback callback)
        {
            return true;
        }

        public virtual void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
            if (status == CefTerminationStatus.ProcessCrashed)
            {
                // Static flag set only for a crash; a killed or abnormally ended process is logged
                // but leaves it unchanged, and nothing in this class resets it.
                CefWebControl.IsCrashed = true;
                Logger.Instance().Error("CEF Browser- Browser process was Crashed");
            }

            if (status == CefTerminationStatus.ProcessWasKilled)
            {
                Logger.Instance().Error("CEF Browser- Browser process was killed");
            }

            if (status == CefTerminationStatus.AbnormalTermination)
            {
                Logger.Instance().Error("CEF Browser- Browser process was terminated abnormally");
            }
            if (myHandlers != null)
            {
                myHandlers.OnRenderProcessTerminated(browserControl, browser, status);
            }
            // Whatever the termination status, handlers are told first and then the control
            // detaches and disposes itself.
            UnregisterEvents();
        }

        public virtual void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public virtual bool OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            //Set intercept variable breaks app might need to follow from entry point (only used where required)
            if (!interceptionEnabled)
            {
                return false;
            }
            else
            {
                try
                {
                    // The intercepted request becomes a POST whose body gets one element holding
                    // UploadBytes; post data is created when the request has none.
                    request.Method = "POST";

                    if (request.PostData == null)
                    {
                        request.InitializePostData();
                    }

                    IPostDataElement dataEle = request.PostData.CreatePostDataElement();
                    if (UploadBytes != null)
                    {
                        dataEle.Bytes = UploadBytes;
                    }
                    request.PostData.AddElement(dataEle);

                    if (ExtraHeaders != null)
                    {
                        var headers = request.Headers;
                        foreach (var h in ExtraHeaders)
                        {
                            // Values are appended to any existing header value without a
                            // separator: existing "a" plus extra "b" gives "ab". A missing header
                            // starts from null, so it simply becomes the extra value.
                            headers[h.Key.Trim()] += h.Value.Trim();
                        }
                        request.Headers = headers;
                    }


                    // Point the request at the target URL, then clear the one-shot state so later
                    // responses pass through untouched. If any earlier step throws, these resets
                    // are skipped and the flag stays set for the next response.
                    request.Url = decodedURL;
                    interceptionEnabled = false;
                    UploadBytes = null;
                    ExtraHeaders = null;
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("The CEF request interception caused exception -  " + e);
                }
                // True tells CEF the request was modified and should be retried; it is returned
                // even when the rewrite threw.
                return true;
            }
        }

        public virtual bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Shared by all instances and overwritten on every OnBeforeBrowse call, so its value only
        /// has meaning right after that call.
        /// </summary>
        private static bool notWhiteListed = false;

        #region IRequestHandler Members

        public virtual bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            // With byPass set, every navigation is allowed without whitelist checks or asset
            // handling.
            if (byPass)
                return false;
            if (request.Url.Contains(("asset://")))
            {
                // set resources embedded in the assembly too
                string htmlCode = string.Empty;
                Assembly assembly = Assembly.GetEntryAssembly();
                string path = request.Url.Replace("asset://", "");
                using (System.IO.Stream stream = assembly.GetManifestResourceStream(path))
                using (var reader = new System.IO.StreamReader(stream))
                {
                    htmlCode = reader.ReadToEnd();
                }

                // Load the HTML with a Url that has the same origin as other assets
                // Equivalent to prior behaviour where assets were resolved using
                // asset://[ResourceName] e.g. asset://HelloWorld.Resources.index.html
                this.LoadHtml(htmlCode, request.Url);

                return false;
            }

            // Assume the URL is blocked until a whitelist entry matches.
            notWhiteListed = true;
            string urlSite = string.Empty;
            Uri domainurl = new Uri(request.Url.ToString());

            if (domainurl.GetLeftPart(UriPartial.Scheme) == "file://")
            {
                urlSite = domainurl.ToString();
            }
            else
            {
                urlSite = domainurl.GetLeftPart(UriPartial.Authority).ToString().Replace(domainurl.GetLeftPart(UriPartial.Scheme), "");
            }


            foreach (String url in myUrlWhiteList)
            {
                string site = System.Uri.UnescapeDataString(urlSite);
                string entry = System.Uri.UnescapeDataString(url);
                bool isFile = domainurl.GetLeftPart(UriPartial.Scheme) == "file://";
                if (isFile ? site.Contains(entry) : (IsHostMatch(site, entry) || IsHostMatch(domainurl.Host, entry)))
                {
                    notWhiteListed = false;
                    break;
                }
            }
            // CefSharp treats true as cancel, so a URL with no matching entry is blocked.
            return notWhiteListed;
        }

        private static bool IsHostMatch(string host, string entry)
        {
            if (string.IsNullOrEmpty(entry))
                return false;
            string suffix = entry.StartsWith(".") ? entry : "." + entry;
            return string.Equals(host, entry, StringComparison.OrdinalIgnoreCase) || host.EndsWith(suffix, StringComparison.OrdinalIgnoreCase);
        }

        public virtual void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public virtual IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            bool UseReqHandler = false;
            // Unlike OnBeforeBrowse, this uses a plain substring test on the full URL. Matching
            // requests get a ResourceRequestHandlerHelper built with myHandlers; others get null,
            // which leaves CefSharp's default resource handling in place.
            foreach (String url in myUrlWhiteList)
            {
                if (request.Url.Contains(url))
                {
                    UseReqHandler = true;
                    break;
                }
            }
            if (UseReqHandler)
                return new ResourceRequestHandlerHelper(myHandlers);
            return null;
        }

        public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, String originUrl, bool isProxy, String host, int port, String realm, String scheme, IAuthCallback callback)
        {
            return true;
        }
        #endregion
        #region ILifeSpanHandler Members

        public virtual bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, String targetUrl, String targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            // Whitelisted popups open inside the app only when popUpWindowSupported is set; every
            // other popup takes the external branch.
            if (popUpWindowSupported && isPopupWhiteListed(targetUrl))
            {

                newBrowser = null;
                var chromiumWebBrowser = (ChromiumWebBrowser)browserControl;

                ChromiumWebBrowser chromiumBrowser = null;
                chromiumWebBrowser.Dispatcher.Invoke(new Action(() =>
                {
                    // The control must be hosted in a Window, because the popup copies that
                    // window's position and size and uses it as owner.
                    Window parentWindow = System.Windows.Window.GetWindow(chromiumWebBrowser);
                    chromiumBrowser = new ChromiumWebBrowser()
                    {
                        Address = targetUrl,
                        RequestHandler = this
                    };
                    CefSharp.WebBrowserExtensions.SetAsPopup(chromiumBrowser);
                    chromiumBrowser.LifeSpanHandler = this;
                    System.Windows.Window popupWindow = new System.Windows.Window()
                    {
                        Left = parentWindow.Left,
                        Top = parentWindow.Top,
                        Width = parentWindow.ActualWidth,
                        Height = parentWindow.ActualHeight,
                        Content = chromiumBrowser,
                        Owner = parentWindow,
                        Title = popUpWindowTitle,
                        ResizeMode = ResizeMode.NoResize
                    };
                    System.Windows.Interop.WindowInteropHelper insterop = new System.Windows.Interop.WindowInteropHelper(popupWindow);
                    // EnsureHandle creates the native window without showing it, so CEF can render
                    // into it before OnAfterCreated shows it.
                    var handle = insterop.EnsureHandle();
                    windowInfo.SetAsWindowless(handle);
                    // The popup is recorded for masking, and popUpOpened is raised right after
                    // with null event data.
                    listOfElementsToMask.Add(popupWindow);
                    if (popUpOpened != null)
                    {
                        popUpOpened(this, null);

                    }
                    // On close, listeners are notified and the popup browser is disposed and
                    // detached from the window.
                    popupWindow.Closed += (o, e) =>
                    {
                        if (popUpClosed != null)
                        {
                            popUpClosed(this, null);
                        }
                        System.Windows.Window stopContent = (o as System.Windows.Window);

                        if ((stopContent != null) && (stopContent.Content is CefSharp.IWebBrowser))
                        {
                            (stopContent.Content as CefSharp.IWebBrowser).Dispose();
                            stopContent.Content = null;

                        }
                    };

                }));

                // Handing the prepared browser back lets CEF attach the popup to it instead of
                // creating its own window.
                newBrowser = chromiumBrowser;

                return false; // Return false to kill popup fast !
            }
            else
            {
                newBrowser = null;
                Uri popupUri;
                // Only absolute http or https URLs are passed to the system's default handler and
                // anything else is dropped; returning true cancels the in-browser popup either
                // way.
                if (Uri.TryCreate(targetUrl, UriKind.Absolute, out popupUri) && (popupUri.Scheme == Uri.UriSchemeHttp || popupUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(popupUri.AbsoluteUri);
                }
                return true;
            }
        }

        public virtual void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
            if (popUpWindowSupported)
            {

                // Only popup browsers are handled, and the window is shown only if the browser is
                // its direct content, which is how OnBeforePopup builds it.
                if (!browser.IsDisposed && browser.IsPopup)
                {

                    var chromiumWebBrowser = (ChromiumWebBrowser)browserControl;
                    chromiumWebBrowser.Dispatcher.Invoke(new Action(() =>
                    {
                        var parentWindow = System.Windows.Window.GetWindow(chromiumWebBrowser);
                        if (parentWindow != null && parentWindow.Content == browserControl)
                        {
                            parentWindow.Show();
                        }
                    }));

                }
            }
        }


        public virtual bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            return false;
        }

        public virtual void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {

            if (popUpWindowSupported)
            {
                if (!browser.IsDisposed && browser.IsPopup)
                {
                    var chromiumWebBrowser = (ChromiumWebBrowser)browserControl;
                    try
                    {
                        if (Cef.IsInitialized)
                        {
                            // An empty URL and cookie name delete all cookies in the global store,
                            // not just the popup's; failures are logged and do not stop the window
                            // from closing.
                            Cef.GetGlobalCookieManager(null).DeleteCookies(String.Empty, String.Empty, null);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance().Error("CefWebControl Clear cookies exception " + e);
                    }
                    chromiumWebBrowser.Dispatcher.Invoke(new Action(() =>
                    {
                        var parentWindow = System.Windows.Window.GetWindow(chromiumWebBrowser);
                        // Closing the window triggers the Closed handler from OnBeforePopup, which
                        // disposes the popup browser.
                        if (parentWindow != null && parentWindow.Content == browserControl)
                        {
                            parentWindow.Close();
                        }
                    }));
                }
            }
        }
        #endregion
        #region IContextMenuHandler Members
        public virtual void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            // Emptying the menu model suppresses the context menu entirely.
            model.Clear();
        }

        public virtual bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            return false;
        }

        public virtual void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {

        }

        public virtual bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }
        #endregion
        #region Events

        /// <summary>
        /// Raised for popups created in OnBeforePopup, on the UI thread and with null event
        /// arguments.
        /// </summary>
        public event EventHandler popUpOpened;
        public event EventHandler popUpClosed;

        /// <summary>
        /// Bubbling routed events behind CloseProgress and ShowProgress, raised from
        /// CefWebControl_LoadingStateChanged.
        /// </summary>
        public static readonly RoutedEvent CloseProgressEvent = EventManager.RegisterRoutedEvent("CloseProgress", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CefWebControl));
        public static readonly RoutedEvent ShowProgressEvent = EventManager.RegisterRoutedEvent("ShowProgress", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CefWebControl));

        #endregion

        #region Properties

        /// <summary>
        /// Off by default; while false, every popup is either sent to the system's default handler
        /// or dropped, and OnAfterCreated and OnBeforeClose do nothing.
        /// </summary>
        public bool popUpWindowSupported = false;
        public bool byPass = false;
        #endregion
    }
}
