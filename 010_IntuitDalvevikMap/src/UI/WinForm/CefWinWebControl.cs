using CefSharp;
using CefSharp.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using System.Windows.Interop;


namespace Intuit.Dalvevik.Map.UI.WinForm
{
    [Localizable(false)]
    public class CefWinWebControl : ChromiumWebBrowser, IRequestHandler, ILifeSpanHandler, IContextMenuHandler
    {
        /// <summary>
        /// Set through SetHandlers; OnBeforeResourceLoad and OnRenderProcessTerminated skip it
        /// while it is null, and GetResourceRequestHandler passes it on as it is.
        /// </summary>
        private Intuit.Dalvevik.Map.UI.Wpf.ICefHandlers myHandlers;
        private const string PRODUCT_URL_CONFIGURATION = "ProductUrlConfiguration";
        /// <summary>
        /// Shared by all instances; each constructor clears and refills it from configuration, so
        /// the most recent fill applies to every control.
        /// </summary>
        private static readonly IList<string> myUrlWhiteList = new List<string>();
        /// <summary>
        /// Shared cancel flag: OnBeforeBrowse resets it to true for each checked navigation and
        /// returns it, so true means the navigation is blocked.
        /// </summary>
        private static bool notWhiteListed;

        /// <summary>
        /// One-shot switch for OnResourceResponse: while true, the next response is turned into a
        /// POST to decodedURL carrying UploadBytes and ExtraHeaders, after which the flag,
        /// UploadBytes and ExtraHeaders are cleared.
        /// </summary>
        public static bool interceptionEnabled = false;
        public static string decodedURL = string.Empty;

        private static byte[] uploadBytes = null;
        public static byte[] UploadBytes
        {
            get { return CefWinWebControl.uploadBytes; }
            set { CefWinWebControl.uploadBytes = value; }
        }

        private static Dictionary<string, string> extraHeaders = null;
        public static Dictionary<string, string> ExtraHeaders
        {
            get { return CefWinWebControl.extraHeaders; }
            set { CefWinWebControl.extraHeaders = value; }
        }
        /// <summary>
        /// Set only when the render process reports ProcessCrashed; nothing in this class resets
        /// it.
        /// </summary>
        public static bool IsCrashed = false;
        /// <summary>
        /// Mouse.OverrideCursor as it was at construction, put back by UnregisterEvents.
        /// </summary>
        private System.Windows.Input.Cursor defCursor;

        public void SetHandlers(Intuit.Dalvevik.Map.UI.Wpf.ICefHandlers handlers)
        {
            myHandlers = handlers;
        }

        private bool initialized;
        /// <summary>
        /// Both events bubble and are raised on the WPF main window with this control as source,
        /// when loading starts and when it stops.
        /// </summary>
        public static readonly RoutedEvent CloseProgressEvent = EventManager.RegisterRoutedEvent("CloseProgress", RoutingStrategy.Bubble,
                                                            typeof(RoutedEventHandler), typeof(CefWinWebControl));
        public static readonly RoutedEvent ShowProgressEvent = EventManager.RegisterRoutedEvent("ShowProgress", RoutingStrategy.Bubble,
                                                           typeof(RoutedEventHandler), typeof(CefWinWebControl));
        /// <summary>
        /// When true, OnBeforeBrowse lets every navigation through regardless of the allow-list;
        /// the constructor sets it false.
        /// </summary>
        public bool AllowAll;
        private CefSharp.Internals.IBrowserAdapter managedCefBrowserAdapter;

        /// <summary>
        /// Cef.Initialize must have run before this constructor, otherwise it throws
        /// InvalidOperationException after the allow-list has already been refreshed. The cursor is
        /// captured last so UnregisterEvents can restore it.
        /// </summary>
        public CefWinWebControl(string path) : base(path)
        {
            SetBrowserWhiteList();
            InitializeFieldsAndCefIfRequired();
            AttachPlugins();
            base.IsBrowserInitializedChanged += CefWinWebControl_Initialized;
            this.LoadError += CefWinWebControl_LoadError;
            this.LoadingStateChanged += CefWinWebControl_LoadingStateChanged;
            this.AllowAll = false;
            defCursor = Mouse.OverrideCursor;
        }

        /// <summary>
        /// Runs once per instance: registers the control for disposal at CEF shutdown, supplies
        /// default BrowserSettings when none were set, and creates the browser adapter before
        /// marking the instance initialized.
        /// </summary>
        private void InitializeFieldsAndCefIfRequired()
        {
            if (!initialized)
            {
                // This could happen if an exception is thrown while calling InitializeFromAppConfig
                if (!Cef.IsInitialized)
                {
                    throw new InvalidOperationException("Cef::Initialize() failed");
                }
                Cef.AddDisposable(this);
                if (BrowserSettings == null)
                {
                    BrowserSettings = new BrowserSettings();
                }
                managedCefBrowserAdapter = ManagedCefBrowserAdapter.Create(this, false);
                initialized = true;
            }
        }
        /// <summary>
        /// CefSharp raises this off the WPF thread, so RaiseEvent is marshalled through a
        /// synchronous Dispatcher.Invoke; IsLoading true raises ShowProgress and false raises
        /// CloseProgress. Application.Current and its MainWindow must be non-null.
        /// </summary>
        private void CefWinWebControl_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (e != null)
            {
                if (e.IsLoading)
                {
                    if (ShowProgressEvent != null)
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            System.Windows.Application.Current.MainWindow.RaiseEvent(new RoutedEventArgs(ShowProgressEvent, this));
                        }));
                }
                else
                {
                    if (CloseProgressEvent != null)
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            System.Windows.Application.Current.MainWindow.RaiseEvent(new RoutedEventArgs(CloseProgressEvent, this));
                        }));
                }
            }
        }

        /// <summary>
        /// Handlers are added to the main window rather than to this control, so they receive the
        /// events raised there by every instance and stay attached until removed.
        /// </summary>
        public event RoutedEventHandler CloseProgress
        {
            add { System.Windows.Application.Current.MainWindow.AddHandler(CefWinWebControl.CloseProgressEvent, value); }
            remove { System.Windows.Application.Current.MainWindow.RemoveHandler(CefWinWebControl.CloseProgressEvent, value); }
        }
        public event RoutedEventHandler ShowProgress
        {
            add { System.Windows.Application.Current.MainWindow.AddHandler(CefWinWebControl.ShowProgressEvent, value); }
            remove { System.Windows.Application.Current.MainWindow.RemoveHandler(CefWinWebControl.ShowProgressEvent, value); }
        }

        void CefWinWebControl_LoadError(object sender, CefSharp.LoadErrorEventArgs e)
        {
            // Only main-frame errors reported after the browser has stopped loading are logged;
            // sub-frame failures are ignored.
            if (e.Frame.IsMain && !e.Browser.IsLoading)
            {
                Logger.Instance().Error("Following error came - " + e.ErrorText);
            }
        }

        /// <summary>
        /// Turns on CEF accessibility support once the browser reports it is initialized.
        /// </summary>
        public virtual void CefWinWebControl_Initialized(object sender, EventArgs e)
        {
            this.GetBrowserHost().SetAccessibilityState(CefState.Enabled);
            Logger.Instance().Info("The CEF Browser instance has been initialised");
        }

        /// <summary>
        /// Handlers are unhooked only on explicit disposal; the finalizer path goes straight to the
        /// base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnregisterEvents();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Does nothing when no WPF Application exists; otherwise removes the three handlers and
        /// restores the saved cursor synchronously on the dispatcher thread. It is also called
        /// after the render process terminates, so the control stops reporting progress from then
        /// on.
        /// </summary>
        private void UnregisterEvents()
        {
            if (System.Windows.Application.Current == null)
                return;

            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                base.IsBrowserInitializedChanged -= CefWinWebControl_Initialized;
                this.LoadError -= CefWinWebControl_LoadError;
                this.LoadingStateChanged -= CefWinWebControl_LoadingStateChanged;
                if (System.Windows.Input.Mouse.OverrideCursor != defCursor)
                {
                    Mouse.OverrideCursor = defCursor;
                }
            }));
        }

        private void AttachPlugins()
        {
            RequestHandler = this;
            MenuHandler = this;
            LifeSpanHandler = this;
        }

        /// <summary>
        /// Entries come from one semicolon-separated setting plus several single paths; for example
        /// "a.com;;b.com" yields two entries because empty parts are dropped.
        /// </summary>
        private void SetBrowserWhiteList()
        {
            Logger.Instance().Info("CEF::Custom Control Loaded");
            myUrlWhiteList.Clear();
            string show = ConfigManager.GetString(
                PRODUCT_URL_CONFIGURATION,
                @"Intuit.Dalvevik.Map.UI.Wpf.CEFDomainWhiteList",
                string.Empty);
            if (!string.IsNullOrEmpty(show))
            {
                string[] valsShow = show.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (valsShow != null)
                {
                    foreach (var i in valsShow)
                    {
                        myUrlWhiteList.Add(i);
                    }
                }
            }
            string assetPath = ConfigManager.GetString(PRODUCT_URL_CONFIGURATION,
                @"Intuit.Dalvevik.Map.UI.Wpf.CEFLocalAssetWhiteList",
                string.Empty);
            if (!string.IsNullOrEmpty(assetPath))
            {
                try
                {
                    myUrlWhiteList.Add(assetPath);
                }
                catch (Exception)
                { 
                }
            }
            string dialogFolderPath = ConfigManager.GetString(PRODUCT_URL_CONFIGURATION,
               @"Intuit.Dalvevik.Map.UI.Wpf.CEFLocalDialogFolder",
               string.Empty);
            if (!string.IsNullOrEmpty(dialogFolderPath))
            {
                try
                {
                    // A value that is not a valid absolute URI throws here and is skipped without
                    // logging.
                    Uri dialogFolder = new Uri(dialogFolderPath);
                    myUrlWhiteList.Add(dialogFolder.AbsoluteUri);
                }
                catch (Exception)
                {
                }
            }
            string fuegoHelpFolderPath = ConfigManager.GetString(PRODUCT_URL_CONFIGURATION,
               @"Intuit.Dalvevik.Map.UI.Wpf.CEFLocalFuegoHelpFolder",
               string.Empty);
            if (!string.IsNullOrEmpty(fuegoHelpFolderPath))
            {
                try
                {
                    Uri fuegoHelpFolder = new Uri(fuegoHelpFolderPath);
                    myUrlWhiteList.Add(fuegoHelpFolder.AbsoluteUri);
                }
                catch (Exception)
                {
                    
                }
            }
            // The user's temp folder is allowed whenever it forms a valid URI; this is the only
            // failure that gets logged.
            string tempPath = System.IO.Path.GetTempPath();
            if (!string.IsNullOrEmpty(tempPath))
            {
                try
                {
                    Uri tempDir = new Uri(tempPath);
                    myUrlWhiteList.Add(tempDir.AbsoluteUri);
                }
                catch (Exception)
                {
                    Logger.Instance().Error("Unable to whiteList the URI" + tempPath);
                }
            }

            myUrlWhiteList.Add("mhjfbmdgcfjbbpaeojofohoefgiehjai"); // white listing for PDF JS file URL
            // Because the literal entry was just added, the list is never empty here, so the flag
            // always ends up true.
            if (myUrlWhiteList != null && myUrlWhiteList.Any())
            {
                notWhiteListed = true;
            }
        }

        #region IRequestHandler
        /// <summary>
        /// The decision is delegated to myHandlers through a callback that sets authState; only a
        /// value passed before the handler returns is seen, and true cancels the resource. Without
        /// handlers every resource continues.
        /// </summary>
        public virtual CefReturnValue OnBeforeResourceLoad(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, CefSharp.IRequestCallback callback)
        {
            bool authState = false;
            System.Action<bool> act = (o) => { authState = o; };

            if (myHandlers != null)
            {
                myHandlers.OnBeforeResourceLoad(request, act);
            }

            if (authState)
            {
                return CefReturnValue.Cancel;
            }

            return CefReturnValue.Continue;
        }

        /// <summary>
        /// Returning false cancels the request, so any certificate error stops the load after
        /// logging.
        /// </summary>
        public virtual bool OnCertificateError(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.CefErrorCode errorCode, string requestUrl, CefSharp.ISslInfo sslInfo, CefSharp.IRequestCallback callback)
        {
            Logger.Instance().Error("Certificate error caused internally");
            return false;
        }

        public virtual bool OnOpenUrlFromTab(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, string targetUrl, CefSharp.WindowOpenDisposition targetDisposition, bool userGesture)
        {
            return false;
        }

        public virtual void OnPluginCrashed(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, string pluginPath)
        {
            Logger.Instance().Error("Plugin crash reported");
        }

        public virtual bool OnQuotaRequest(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, string originUrl, long newSize, CefSharp.IRequestCallback callback)
        {
            return true;
        }

        /// <summary>
        /// Each termination status is logged separately, and only ProcessCrashed sets IsCrashed.
        /// The handler is notified before the load events are unhooked.
        /// </summary>
        public virtual void OnRenderProcessTerminated(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.CefTerminationStatus status)
        {
            if (status == CefTerminationStatus.ProcessCrashed)
            {
                IsCrashed = true;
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
            UnregisterEvents();
        }

        public virtual void OnRenderViewReady(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser)
        {
        }

        /// <summary>
        /// In CefSharp, returning true after modifying the request restarts it. So while
        /// interception is on, the response is set aside and the request is re-sent as a POST to
        /// decodedURL.
        /// </summary>
        public virtual bool OnResourceResponse(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, CefSharp.IResponse response)
        {
            // Return whether additional processing should occur for the response
            if (!interceptionEnabled)
                return false;

            // Extra headers are merged by string append. A key missing from the request gets the
            // trimmed value, while an existing value "a" plus "b" becomes "ab" with no separator.
            try
            {
                // Set request method to POST
                request.Method = "POST";

                // Check if PostData has been created
                if (request.PostData == null)
                {
                    // Initialize PostData
                    request.InitializePostData();
                }

                // Create a new PostDataElement
                IPostDataElement newElement = request.PostData.CreatePostDataElement();

                // Check if there are bytes to set as the PostData
                if (UploadBytes != null)
                {
                    // Set the bytes
                    newElement.Bytes = UploadBytes;
                }

                // Add the element
                request.PostData.AddElement(newElement);

                // Check if there are any custom headers to add
                if (ExtraHeaders != null)
                {
                    // Get the headers from the request
                    System.Collections.Specialized.NameValueCollection headers = request.Headers;

                    // Loop though extraHeaders 
                    foreach (KeyValuePair<string, string> header in ExtraHeaders)
                    {
                        // Add the header to the existing header list, do not overwrite existing headers
                        headers[header.Key.Trim()] += header.Value.Trim();
                    }

                    // Write the headers back to the request
                    request.Headers = headers;
                }

                // Set the URL
                request.Url = decodedURL;

                // Reset the static variables
                interceptionEnabled = false;
                // Clearing the body and headers together with the flag limits the interception to
                // one request; decodedURL keeps its value.
                UploadBytes = null;
                ExtraHeaders = null;
            }
            catch (Exception ex)
            {
                // If any step throws, the error is logged, fields not yet reset keep their values,
                // and true is still returned.
                Logger.Instance().Error("The CEF request interception caused exception -  " + ex);
            }
            return true;
        }

        public virtual bool OnSelectClientCertificate(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, bool isProxy, string host, int port, System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates, CefSharp.ISelectClientCertificateCallback callback)
        {
            return false;
        }
        #endregion

        #region ILifeSpanHandler

        public virtual bool OnBeforePopup(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, string targetUrl, string targetFrameName, CefSharp.WindowOpenDisposition targetDisposition, bool userGesture, CefSharp.IPopupFeatures popupFeatures, CefSharp.IWindowInfo windowInfo, CefSharp.IBrowserSettings browserSettings, ref bool noJavascriptAccess, out CefSharp.IWebBrowser newBrowser)
        {
            newBrowser = null;
            Uri popupUri;
            if (Uri.TryCreate(targetUrl, UriKind.Absolute, out popupUri)
                && (popupUri.Scheme == Uri.UriSchemeHttp || popupUri.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(targetUrl);
            }
            return true;
        }
        public virtual void OnAfterCreated(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser)
        {
        }

        public virtual bool DoClose(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser)
        {
            return true;
        }
        public virtual void OnBeforeClose(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser)
        {
        }
        #endregion

        #region IContextMenuHandler
        /// <summary>
        /// Emptying the model means no context menu appears.
        /// </summary>
        public virtual void OnBeforeContextMenu(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IContextMenuParams parameters, CefSharp.IMenuModel model)
        {
            model.Clear();
        }

        public virtual bool OnContextMenuCommand(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IContextMenuParams parameters, CefSharp.CefMenuCommand commandId, CefSharp.CefEventFlags eventFlags)
        {
            return false;
        }

        public virtual void OnContextMenuDismissed(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame)
        {
        }

        public virtual bool RunContextMenu(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IContextMenuParams parameters, CefSharp.IMenuModel model, CefSharp.IRunContextMenuCallback callback)
        {
            return false;
        }
        #endregion

        public virtual bool OnBeforeBrowse(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, bool userGesture, bool isRedirect)
        {
            if (request.Url.Contains(@"asset://"))
            {
                string contents = string.Empty;

                Assembly myAssembly = Assembly.GetEntryAssembly();
                string rname = request.Url.Replace(@"asset://", "");

                using (System.IO.Stream _stream = myAssembly.GetManifestResourceStream(rname))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(_stream))
                {
                    contents = reader.ReadToEnd();
                }
                this.LoadHtml(contents, request.Url);
                return false;
            }

            // Every other URL starts out blocked and is unblocked by the first allow-list match.
            // For file URLs the unescaped URL must contain an unescaped entry; for other schemes
            // the host rules of IsHostWhiteListed apply.
            notWhiteListed = true;
            string url = string.Empty;
            Uri uri = new Uri(request.Url.ToString());
            if (uri.GetLeftPart(UriPartial.Scheme) == "file://")
            {
                url = uri.ToString();
            }
            else
            {
                url = uri.GetLeftPart(UriPartial.Authority).ToString().Replace(uri.GetLeftPart(UriPartial.Scheme), "");
            }
            foreach (var domain in myUrlWhiteList)
            {
                bool matched = uri.GetLeftPart(UriPartial.Scheme) == "file://"
                    ? Uri.UnescapeDataString(url).Contains(Uri.UnescapeDataString(domain))
                    : IsHostWhiteListed(uri, Uri.UnescapeDataString(domain));
                if (matched)
                {
                    notWhiteListed = false;
                    break;
                }
            }

            // AllowAll overrides the result of the allow-list check.
            if(AllowAll)
            {
                notWhiteListed = false;
            }
            return notWhiteListed;
        }

     
        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        private static bool IsHostWhiteListed(Uri uri, string domain)
        {
            string entry = domain.Trim().TrimStart('.');
            if (entry.Length == 0)
            {
                return false;
            }
            return string.Equals(uri.Authority, entry, StringComparison.OrdinalIgnoreCase)
                || string.Equals(uri.Host, entry, StringComparison.OrdinalIgnoreCase)
                || uri.Host.EndsWith("." + entry, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This method is used to attach various resource handlers while loading external urls inside the asset
        /// </summary>     
        public virtual IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, 
            IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, 
            ref bool disableDefaultHandling)
        {
            // Uses a plain substring test on the raw URL against each entry, unlike the host
            // matching in OnBeforeBrowse; returning null leaves the request to CEF's default
            // handling.
            foreach (var domain in myUrlWhiteList)
            {
                if (request.Url.Contains(domain))
                {
                    return new ResourceRequestHandlerHelper(myHandlers);
                }
            }
            return null;
        }

        public virtual bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            return true;
        }
    }
}
