/*
 * Hosts an Awesomium web view in WPF and fits it to the application: it shares one WebSession per
 * cache folder, limits navigation to a configured whitelist, and turns the view's IsLoading and
 * IsNavigating changes, failed frames and crashes into bubbling routed events for progress and
 * navigation UI. Static state (cache path, print folder, whitelist) is read from configuration
 * once in the static constructor, before any instance exists. OnInitialized then creates or reuses
 * the session through a replaceable factory delegate and attaches property-change handlers, which
 * DisposeAwesomiumWebControl later removes. Pop-up windows are handed to the system shell instead
 * of being shown in the control. Printing can go through an external program: OnPrintRequest
 * prints the page to files and stores the dialog's printer choice, and OnPrintComplete sends each
 * file to that printer once per copy. Zoom changes run script in the page and may resize the
 * control to fit the page body.
 */
#region Using Directives

using Awesomium.Core;
using Awesomium.Core.Data;
using Awesomium.Windows.Controls;

using Intuit.Dalvevik.Wte.Service.Entitlement;

using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

using VariantConst = Intuit.Dalvevik.Wte.Service.Entitlement.VariantConst;


#endregion

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    #region AwesomiumWebControl

    public class AwesomiumWebControl : WebControl
    {
        #region Private Variables

        /// <summary>
        /// Section names passed to ConfigManager.GetString by the static constructor and
        /// BuildWhitelist.
        /// </summary>
        private const string WNTA_CONFIGURATION = "WntaConfiguration";
        private const string PRODUCT_ATTRIBUTES = "ProductAttributes";
        private const string PRODUCT_URL_CONFIGURATION = "ProductUrlConfiguration";
        /// <summary>
        /// IsUacException requires both this code and this exact message before a failed
        /// Process.Start is treated as a UAC failure.
        /// </summary>
        private const int uacErrorCode = unchecked((int)0x80004005);
        private const string uacErrorMsg = "This app can't be activated when UAC is disabled";

        /// <summary>
        /// Print settings written by OnPrintRequest from the dialog and read later by
        /// OnPrintComplete and SendToPrinter; copies starts at 1 so a print runs once before any
        /// dialog result is stored.
        /// </summary>
        private string myPrinterName = string.Empty;
        private int myPrintCopies = 1;
        private bool myIsPrintToFile;
        /// <summary>
        /// The handler delegates are kept in fields because RemoveValueChanged needs the same
        /// delegate instances that were added; a newly built lambda would not match them.
        /// </summary>
        private EventHandler myIsLoadingChangedHandler;
        private EventHandler myIsNavigatingChangedHandler;
        /// <summary>
        /// Assigned in the static constructor and shared by every instance; the whitelist is filled
        /// by BuildWhitelist and applied to each native view in OnNativeViewInitialized.
        /// </summary>
        private static readonly string myCacheDataPath = string.Empty;
        private static readonly string myPrintFilePath = string.Empty;
        private static readonly IList<string> myUrlWhiteList = new List<string>();

        /// <summary>
        /// Public and static, so replacing it changes how every control initialized afterwards gets
        /// its session. Its arguments come from OnInitialized in this order: cache folder name,
        /// smooth scrolling, shrink images, custom CSS, data source asset host.
        /// </summary>
        public static Func<string, bool, bool, string, string, WebSession> CreateWebSessionFactoryDelegate = CreateWebSession;

        #endregion

        #region Event Handling
        
        /// <summary>
        /// Raised when IsNavigating turns true; bubbles, so any ancestor element can listen.
        /// </summary>
        public static readonly RoutedEvent NavigatingPageEvent = EventManager.RegisterRoutedEvent("NavigatingPage", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AwesomiumWebControl));
        public event RoutedEventHandler NavigatingPage
        {
            add { AddHandler(NavigatingPageEvent, value); }
            remove { RemoveHandler(NavigatingPageEvent, value); }
        }

        /// <summary>
        /// Raised when IsNavigating turns false, and also after a failed frame or a crash, so
        /// listeners get a navigation end in those cases too.
        /// </summary>
        public static readonly RoutedEvent NavigatedPageEvent = EventManager.RegisterRoutedEvent("NavigatedPage", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AwesomiumWebControl));
        public event RoutedEventHandler NavigatedPage
        {
            add { AddHandler(NavigatedPageEvent, value); }
            remove { RemoveHandler(NavigatedPageEvent, value); }
        }

        /// <summary>
        /// Raised by the IsLoading handler, by OnLoadingFrameFailed and by OnCrashed.
        /// </summary>
        public static readonly RoutedEvent CloseProgressEvent = EventManager.RegisterRoutedEvent("CloseProgress", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AwesomiumWebControl));
        public event RoutedEventHandler CloseProgress
        {
            add { AddHandler(CloseProgressEvent, value); }
            remove { RemoveHandler(CloseProgressEvent, value); }
        }

        /// <summary>
        /// Raised from OnLoadingFrame for frames that are not error pages and load while the
        /// document is not yet ready.
        /// </summary>
        public static readonly RoutedEvent ShowProgressEvent = EventManager.RegisterRoutedEvent("ShowProgress", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AwesomiumWebControl));
        public event RoutedEventHandler ShowProgress
        {
            add { AddHandler(ShowProgressEvent, value); }
            remove { RemoveHandler(ShowProgressEvent, value); }
        }
        #endregion

        /// <summary>
        /// A Win32Exception with the same code but different text returns false and is only logged
        /// by the caller.
        /// </summary>
        private bool IsUacException(Win32Exception ex)
        {
            return ex.ErrorCode == uacErrorCode && ex.Message.Equals(uacErrorMsg);
        }

        /// <summary>
        /// Removes a handler only when one was stored, then clears its field, so a second call (for
        /// example a crash followed by Unloaded) does nothing.
        /// </summary>
        private void RemoveValueChangedHandlers()
        {
            DependencyPropertyDescriptor isLoadingPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(WebControl.IsLoadingProperty, typeof(AwesomiumWebControl));
            if (isLoadingPropertyDescriptor != null && myIsLoadingChangedHandler != null)
            {
                isLoadingPropertyDescriptor.RemoveValueChanged(this, myIsLoadingChangedHandler);
                myIsLoadingChangedHandler = null;
            }

            DependencyPropertyDescriptor isNavigatingPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(WebControl.IsNavigatingProperty, typeof(AwesomiumWebControl));
            if (isNavigatingPropertyDescriptor != null && myIsNavigatingChangedHandler != null)
            {
                isNavigatingPropertyDescriptor.RemoveValueChanged(this, myIsNavigatingChangedHandler);
                myIsNavigatingChangedHandler = null;
            }
        }

        #region Overrides

        /// <summary>
        /// Pages that open a new window do not get an in-app view. After the base call, an absolute
        /// http or https target is passed to Process.Start on the UI thread, which opens it with
        /// the system's default handler.
        /// </summary>
        protected override void OnShowCreatedWebView(ShowCreatedWebViewEventArgs e)
        {
            try
            {
                Logger.Instance().Info("AwesomiumWebControl::OnShowCreatedWebView - Show WebView Created for Window.Open");
                base.OnShowCreatedWebView(e);

                if (e == null || e.TargetURL == null)
                {
                    return;
                }

                // Relative URIs and every scheme other than http and https (for example file or
                // mailto) return here, so only web addresses reach Process.Start.
                if (!e.TargetURL.IsAbsoluteUri ||
                    !(e.TargetURL.Scheme.Equals(Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) ||
                      e.TargetURL.Scheme.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)))
                {
                    Logger.Instance().Info("AwesomiumWebControl::OnShowCreatedWebView - Ignored non-web target URL");
                    return;
                }

                string url = e.TargetURL.AbsoluteUri;

                if (url != null && (!string.IsNullOrEmpty(url)))
                {
                    // Invoke runs the lambda synchronously on the UI thread, where the modal
                    // UacAlert dialog can be shown; errors inside the lambda are caught and logged
                    // there.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        try
                        {
                            Process.Start(url);
                        }
                        catch (Win32Exception ex)
                        {
                            // In the UAC case the dialog is shown first, and the exception is
                            // still logged as an error afterwards.
                            if (IsUacException(ex))
                            {
                                UacAlert uacAlert = new UacAlert();
                                uacAlert.ShowDialog();
                                Logger.Instance().Info("AwesomiumWebControl::OnShowCreatedView - Please enable User Account Control (UAC) on your computer and try again.");
                            }
                            Logger.Instance().Error("AwesomiumWebControl::OnShowCreatedWebView - Error:" + ex);
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance().Error("AwesomiumWebControl::OnShowCreatedWebView - Error:" + ex);
                        }
                        
                    }));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("AwesomiumWebControl::OnShowCreatedWebView - Error:" + ex);
            }
        }

        /// <summary>
        /// Frames that start after the document is ready, and error pages, do not show progress
        /// again.
        /// </summary>
        protected override void OnLoadingFrame(LoadingFrameEventArgs e)
        {
            Logger.Instance().Info("AwesomiumWebControl::OnLoadingFrame - Loading Frame");
            base.OnLoadingFrame(e);

            if (!e.IsErrorPage && !IsDocumentReady && ShowProgressEvent != null)
            {
                base.RaiseEvent(new RoutedEventArgs(ShowProgressEvent, this));
            }
        }

        /// <summary>
        /// The base runs outside the try, so only the zoom step is guarded. Zoom is reapplied after
        /// each main-frame load because a new document starts without the body zoom style; the
        /// checks keep script from running on a view that is not live, is disposed or has crashed.
        /// </summary>
        protected override void OnLoadingFrameComplete(FrameEventArgs e)
        {
            base.OnLoadingFrameComplete(e);

            try
            {
                Logger.Instance().Info("AwesomiumWebControl::OnLoadingFrameComplete - Loading Frame Completed");
                if (IsLive && IsDocumentReady && (!IsDisposed) && (!IsCrashed) && e.IsMainFrame)
                {
                    SetHTMLZoomAndSize(this, this.ZoomLevel);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("AwesomiumWebControl::OnLoadingFrameComplete - Error:" + ex);
            }
        }

        /// <summary>
        /// The event is marked handled after the base call, so the control's own context menu is
        /// not shown.
        /// </summary>
        protected override void OnShowContextMenu(ContextMenuEventArgs e)
        {
            Logger.Instance().Info("AwesomiumWebControl::OnShowContextMenu - Show Context Menu");
            base.OnShowContextMenu(e);
            e.Handled = true;
        }

        /// <summary>
        /// The session is created from property values as they stand here, after base
        /// initialization, so values set as XAML attributes are used; later changes to those
        /// properties do not alter the session. The Unloaded hook is added only if DisposeOnUnload
        /// is true at this point.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            Logger.Instance().Info("AwesomiumWebControl::OnInitialized - Initialized");
            base.OnInitialized(e);
            this.WebSession = CreateWebSessionFactoryDelegate(this.CacheFolderName, this.SmoothScrolling, this.ShrinkStandaloneImagesToFit, this.CustomCSS, this.DataSourceAssetHost);

            if (this.DisposeOnUnload)
            {
                this.Unloaded += new RoutedEventHandler(AwesomiumWebControl_Unloaded);
            }

            // Worked case: a load starts with the document not ready, so nothing is raised; when
            // it finishes IsLoading turns false and CloseProgress is raised.
            DependencyPropertyDescriptor isLoadingPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(WebControl.IsLoadingProperty, typeof(AwesomiumWebControl));
            if (isLoadingPropertyDescriptor != null)
            {
                // AddValueChanged holds a strong reference to this control. The handlers are
                // removed in DisposeAwesomiumWebControl.
                myIsLoadingChangedHandler = (s, arg) =>
                {
                    // A ready document while loading, and a false IsLoading, both raise
                    // CloseProgress. Keep this mapping in step with the handlers that listen for
                    // the events.
                    if (this.IsLoading && this.IsDocumentReady && CloseProgressEvent != null)
                    {
                        base.RaiseEvent(new RoutedEventArgs(CloseProgressEvent, this));
                    }

                    // This second check is separate from the one above; a change of IsLoading to
                    // false always closes progress, whatever the document state.
                    if (!this.IsLoading && CloseProgressEvent != null)
                    {
                        base.RaiseEvent(new RoutedEventArgs(CloseProgressEvent, this));
                    }
                };
                isLoadingPropertyDescriptor.AddValueChanged(this, myIsLoadingChangedHandler);
            }

            // Each IsNavigating change raises exactly one event: true gives NavigatingPage and
            // false gives NavigatedPage.
            DependencyPropertyDescriptor isNavigatingPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(WebControl.IsNavigatingProperty, typeof(AwesomiumWebControl));
            if (isNavigatingPropertyDescriptor != null)
            {
                myIsNavigatingChangedHandler = (s, arg) =>
                {
                    if (this.IsNavigating && NavigatingPageEvent != null)
                    {
                        base.RaiseEvent(new RoutedEventArgs(NavigatingPageEvent, this));
                    }

                    if (!this.IsNavigating && NavigatedPageEvent != null)
                    {
                        base.RaiseEvent(new RoutedEventArgs(NavigatedPageEvent, this));
                    }
                };
                isNavigatingPropertyDescriptor.AddValueChanged(this, myIsNavigatingChangedHandler);
            }
        }

        /// <summary>
        /// With a non-empty whitelist, every destination is blocked by default and each whitelist
        /// entry is added as an Allow rule. With an empty whitelist, or when no interceptor service
        /// is available, no rules are set and navigation stays as the base control leaves it.
        /// </summary>
        protected override void OnNativeViewInitialized(WebViewEventArgs e)
        {
            Logger.Instance().Info("AwesomiumWebControl::OnNativeViewInitialized - Native View Initialized");
            base.OnNativeViewInitialized(e);

            if (myUrlWhiteList != null && myUrlWhiteList.Any())
            {
                INavigationInterceptor navigationInterceptor = this.GetService(typeof(INavigationInterceptor)) as INavigationInterceptor;

                if (navigationInterceptor == null)
                {
                    return;
                }

                navigationInterceptor.ImplicitRule = NavigationRule.Block;

                foreach (string whiteListedDestination in myUrlWhiteList)
                {
                    navigationInterceptor.AddRule(whiteListedDestination, NavigationRule.Allow);
                }
            }
        }

        private static void BuildWhitelist()
        {
            myUrlWhiteList.Clear();

            string domainWhiteList = ConfigManager.GetString(PRODUCT_URL_CONFIGURATION, "Intuit.Dalvevik.Map.UI.Wpf.AwesomiumDomainWhiteList", string.Empty);

            if (!string.IsNullOrEmpty(domainWhiteList))
            {
                string[] providedDomains = domainWhiteList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                if (providedDomains != null)
                {
                    foreach (string url in providedDomains)
                    {
                        myUrlWhiteList.Add(url);
                    }
                }
            }

            string assestWhiteList = ConfigManager.GetString(PRODUCT_URL_CONFIGURATION, "Intuit.Dalvevik.Map.UI.Wpf.AwesomiumLocalAssetWhiteList", string.Empty);

            if (!string.IsNullOrEmpty(assestWhiteList))
            {
                try
                {
                    Uri uri = new Uri(assestWhiteList);
                    myUrlWhiteList.Add(uri.AbsoluteUri);
                }
                catch (Exception)
                {
                }
            }

            string dialogFolderWhiteList = ConfigManager.GetString(PRODUCT_URL_CONFIGURATION, "Intuit.Dalvevik.Map.UI.Wpf.AwesomiumLocalDialogFolder", string.Empty);

            if (!string.IsNullOrEmpty(dialogFolderWhiteList))
            {
                try
                {
                    Uri uri = new Uri(dialogFolderWhiteList);
                    myUrlWhiteList.Add(uri.AbsoluteUri);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// A failed frame closes progress and reports navigation as ended, so the UI does not wait
        /// for a load that will not finish.
        /// </summary>
        protected override void OnLoadingFrameFailed(LoadingFrameFailedEventArgs e)
        {
            Logger.Instance().Info("AwesomiumWebControl::OnLoadingFrameFailed - Loading Frame Failed");
            base.OnLoadingFrameFailed(e);

            if (CloseProgressEvent != null)
            {
                base.RaiseEvent(new RoutedEventArgs(CloseProgressEvent, this));
            }

            if (NavigatedPageEvent != null)
            {
                base.RaiseEvent(new RoutedEventArgs(NavigatedPageEvent, this));
            }
        }

        /// <summary>
        /// The view is hidden and disposed before the events are raised, so listeners receive them
        /// from a control that is already disposed.
        /// </summary>
        protected override void OnCrashed(CrashedEventArgs e)
        {
            Logger.Instance().Info("AwesomiumWebControl::OnCrashed - Crashed event");
            base.OnCrashed(e);
            base.Visibility = Visibility.Hidden;
            DisposeAwesomiumWebControl();

            if (CloseProgressEvent != null)
            {
                base.RaiseEvent(new RoutedEventArgs(CloseProgressEvent, this));
            }

            if (NavigatedPageEvent != null)
            {
                base.RaiseEvent(new RoutedEventArgs(NavigatedPageEvent, this));
            }
        }

        /// <summary>
        /// The cookie is read only when the DOM is ready and IsDocumentReady is true. On any error
        /// it is reset to empty so the property does not keep a value from an earlier page.
        /// </summary>
        protected override void OnDocumentReady(DocumentReadyEventArgs e)
        {
            base.OnDocumentReady(e);

            try
            {
                if (e != null && e.ReadyState == DocumentReadyState.DOMReady && IsDocumentReady)
                {
                    this.DocumentCookie = (string)this.ExecuteJavascriptWithResult(@"document.cookie;");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("AwesomiumWebControl::OnDocumentReady - Error on getting document cookie" + ex);
                this.DocumentCookie = string.Empty;
            }
        }

        /// <summary>
        /// Reads the default value of this executable's App Paths key under HKEY_LOCAL_MACHINE. Any
        /// missing key in the chain throws, and the exception is logged with null returned;
        /// OnPrintRequest treats null as having no external print program.
        /// </summary>
        private string GetAcrobatAddress()
        {
            try
            {
                string acrobatPath =
                Registry.LocalMachine.OpenSubKey("Software").OpenSubKey("Microsoft").OpenSubKey("Windows").OpenSubKey("CurrentVersion")
                    .OpenSubKey("App Paths").OpenSubKey("AcroRd32.exe").GetValue(string.Empty).ToString();

                return acrobatPath;
            }
            catch (Exception ex)
            {
                Logger.Instance().Info("AwesomiumWebControl::GetAcrobatAddress " + ex);
                return null;
            }
        }

        /// <summary>
        /// Embedded quotes are removed before wrapping so the value stays one argument: My "Office"
        /// Printer becomes "My Office Printer", and null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }

        /// <summary>
        /// For file C:\p\a.pdf and printer P the arguments are /s /h /t "C:\p\a.pdf" "P".
        /// WaitForInputIdle blocks until the started process is idle, so repeated copies start one
        /// after another; every failure is logged and not rethrown.
        /// </summary>
        private void SendToPrinter(string fileName)
        {
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(GetAcrobatAddress(),
                                                  "/s /h /t " +
                                                  QuoteArgument(fileName) + " " +
                                                  QuoteArgument(myPrinterName));

                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                Process process = new Process();

                process.StartInfo = processStartInfo;
                process.Start();
                process.WaitForInputIdle();
            }
            catch (ObjectDisposedException objEx)
            {
                Logger.Instance().Info("AwesomiumWebControl::SendToPrinter - The process object has already been disposed." + objEx);
            }
            catch (Exception ex)
            {
                Logger.Instance().Info("AwesomiumWebControl::SendToPrinter:" + ex);
            }
        }

        /// <summary>
        /// In print-to-file mode the base handles the result. Otherwise each non-empty file is sent
        /// myPrintCopies times, e.g. 2 files with 3 copies start the external program 6 times. An
        /// exception hands the event to the base and skips the remaining files.
        /// </summary>
        protected override void OnPrintComplete(PrintCompleteEventArgs e)
        {
            if (myIsPrintToFile)
            {
                base.OnPrintComplete(e);
            }
            else
            {
                try
                {
                    if (e.Files != null)
                    {
                        foreach (string file in e.Files)
                        {
                            if (!string.IsNullOrEmpty(file))
                            {
                                for (int i = 0; i < myPrintCopies; i++)
                                {
                                    SendToPrinter(file);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    base.OnPrintComplete(e);
                    Logger.Instance().Info("AwesomiumWebControl::OnPrintComplete " + ex);
                }
            }
        }

        /// <summary>
        /// With no external print program the base handles the request. Otherwise the print folder
        /// is created if missing and a print dialog is shown. On OK the page is printed to files in
        /// that folder, and the printer name, copies and print-to-file choice are stored for
        /// OnPrintComplete. Print-to-file passes the request to the base without setting Handled,
        /// and a cancelled dialog cancels the request.
        /// </summary>
        protected override void OnPrintRequest(PrintRequestEventArgs e)
        {
            if (GetAcrobatAddress() == null)
            {
                base.OnPrintRequest(e);
            }
            else
            {
                try
                {
                    if (!Directory.Exists(myPrintFilePath))
                    {
                        Directory.CreateDirectory(myPrintFilePath);
                    }

                    PrintDialog printDialog = new PrintDialog();

                    if (printDialog.ShowDialog() == DialogResult.OK)
                    {
                        this.PrintToFile(myPrintFilePath, PrintConfig.Default);
                        if (printDialog.PrinterSettings != null)
                        {
                            myPrinterName = printDialog.PrinterSettings.PrinterName;
                            myPrintCopies = printDialog.PrinterSettings.Copies;
                            myIsPrintToFile = printDialog.PrinterSettings.PrintToFile;
                            if (myIsPrintToFile)
                            {
                                base.OnPrintRequest(e);
                                return;
                            }
                        }
                        e.Handled = true;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance().Info("AwesomiumWebControl::OnPrintRequest " + ex);
                    base.OnPrintRequest(e);
                }
            }
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Readable and bindable from outside, but only OnDocumentReady sets it; defaults to empty.
        /// </summary>
        public static readonly DependencyProperty DocumentCookieProperty = DependencyProperty.Register("DocumentCookie", typeof(string), typeof(AwesomiumWebControl), new PropertyMetadata(string.Empty));
        public string DocumentCookie
        {
            get
            {
                return (string)this.GetValue(DocumentCookieProperty);
            }
            private set
            {
                this.SetValue(DocumentCookieProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true; read in OnInitialized to decide whether to hook Unloaded, and again in
        /// the Unloaded handler.
        /// </summary>
        public static readonly DependencyProperty DisposeOnUnloadProperty = DependencyProperty.Register("DisposeOnUnload", typeof(bool), typeof(AwesomiumWebControl), new PropertyMetadata(true));
        public bool DisposeOnUnload
        {
            get
            {
                return (bool)this.GetValue(DisposeOnUnloadProperty);
            }
            set
            {
                this.SetValue(DisposeOnUnloadProperty, value);
            }
        }

        /// <summary>
        /// Defaults to 1.0 and is written into the page as the body's CSS zoom, so 1.25 shows the
        /// page at 125%; changes go through OnZoomLevelChanged.
        /// </summary>
        public static readonly DependencyProperty ZoomLevelProperty = DependencyProperty.Register("ZoomLevel", typeof(double), typeof(AwesomiumWebControl), new PropertyMetadata(1.0, OnZoomLevelChanged));
        public double ZoomLevel
        {
            get
            {
                return (double)this.GetValue(ZoomLevelProperty);
            }
            set
            {
                this.SetValue(ZoomLevelProperty, value);
            }
        }

        /// <summary>
        /// Combined with the cache data path to form the session key, so controls with the same
        /// value share one WebSession.
        /// </summary>
        public static readonly DependencyProperty CacheFolderNameProperty = DependencyProperty.Register("CacheFolderName", typeof(string), typeof(AwesomiumWebControl), new PropertyMetadata("\\Browser"));
        public string CacheFolderName
        {
            get
            {
                return (string)this.GetValue(CacheFolderNameProperty);
            }
            set
            {
                this.SetValue(CacheFolderNameProperty, value);
            }
        }

        /// <summary>
        /// Passed to WebPreferences only when a session is first created for the cache folder; a
        /// reused session keeps its original value.
        /// </summary>
        public static readonly DependencyProperty CustomCSSProperty = DependencyProperty.Register("CustomCSS", typeof(string), typeof(AwesomiumWebControl), new PropertyMetadata(null));
        public string CustomCSS
        {
            get
            {
                return (string)this.GetValue(CustomCSSProperty);
            }
            set
            {
                this.SetValue(CustomCSSProperty, value);
            }
        }

        /// <summary>
        /// Only the exact strings local and embedded register a resource data source under that
        /// name; any other value is ignored.
        /// </summary>
        public static readonly DependencyProperty DataSourceAssetHostProperty = DependencyProperty.Register("DataSourceAssetHost", typeof(string), typeof(AwesomiumWebControl), new PropertyMetadata(null));
        public string DataSourceAssetHost
        {
            get
            {
                return (string)this.GetValue(DataSourceAssetHostProperty);
            }
            set
            {
                this.SetValue(DataSourceAssetHostProperty, value);
            }
        }

        /// <summary>
        /// Like the other session preferences, this takes effect only when the session for the
        /// cache folder is first created.
        /// </summary>
        public static readonly DependencyProperty SmoothScrollingProperty = DependencyProperty.Register("SmoothScrolling", typeof(bool), typeof(AwesomiumWebControl), new PropertyMetadata(true));
        public bool SmoothScrolling
        {
            get
            {
                return (bool)this.GetValue(SmoothScrollingProperty);
            }
            set
            {
                this.SetValue(SmoothScrollingProperty, value);
            }
        }

        public static readonly DependencyProperty ShrinkStandaloneImagesToFitProperty = DependencyProperty.Register("ShrinkStandaloneImagesToFit", typeof(bool), typeof(AwesomiumWebControl), new PropertyMetadata(false));
        public bool ShrinkStandaloneImagesToFit
        {
            get
            {
                return (bool)this.GetValue(ShrinkStandaloneImagesToFitProperty);
            }
            set
            {
                this.SetValue(ShrinkStandaloneImagesToFitProperty, value);
            }
        }
        
        /// <summary>
        /// When true, SetHTMLZoomAndSize sets Height to the page body's clientHeight after each
        /// zoom, within the bounds checked there.
        /// </summary>
        public static readonly DependencyProperty AdjustHeightAccordingToZoomLevelProperty = DependencyProperty.Register("AdjustHeightAccordingToZoomLevel", typeof(bool), typeof(AwesomiumWebControl), new PropertyMetadata(false));
        public bool AdjustHeightAccordingToZoomLevel
        {
            get
            {
                return (bool)this.GetValue(AdjustHeightAccordingToZoomLevelProperty);
            }
            set
            {
                this.SetValue(AdjustHeightAccordingToZoomLevelProperty, value);
            }
        }

        /// <summary>
        /// When true, SetHTMLZoomAndSize sets Width to the page body's clientWidth, under the same
        /// strict Min/Max bounds as height.
        /// </summary>
        public static readonly DependencyProperty AdjustWidthAccordingToZoomLevelProperty = DependencyProperty.Register("AdjustWidthAccordingToZoomLevel", typeof(bool), typeof(AwesomiumWebControl), new PropertyMetadata(false));
        public bool AdjustWidthAccordingToZoomLevel
        {
            get
            {
                return (bool)this.GetValue(AdjustWidthAccordingToZoomLevelProperty);
            }
            set
            {
                this.SetValue(AdjustWidthAccordingToZoomLevelProperty, value);
            }
        }
        
        #endregion

        #region Static Constructor

        /// <summary>
        /// The cache folder setting and the edition name are joined with no separator, so
        /// "C:\Cache\" and edition Metro give C:\Cache\Metro and a print folder
        /// C:\Cache\Metro\PrintFile. The whitelist is built once here, so later configuration
        /// changes are not picked up.
        /// </summary>
        static AwesomiumWebControl()
        {
            myCacheDataPath = ConfigManager.GetString(WNTA_CONFIGURATION, "Intuit.Dalvevik.Wte.BrowserCacheFolder", string.Empty) + ConfigManager.GetString(PRODUCT_ATTRIBUTES, "Edition", VariantConst.EditionNames.Metro.ToString());
            myPrintFilePath = myCacheDataPath + "\\PrintFile";
            BuildWhitelist();
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// A new delegate for the same method compares equal, so -= removes the subscription added
        /// in OnInitialized before the control is disposed.
        /// </summary>
        private void AwesomiumWebControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Logger.Instance().Info("AwesomiumWebControl::AwesomiumWebControl_Unloaded - Unload event");
            if (DisposeOnUnload)
            {
                this.Unloaded -= new RoutedEventHandler(AwesomiumWebControl_Unloaded);
            }
            DisposeAwesomiumWebControl();
        }
        #endregion

        #region Property Event Handler


        /// <summary>
        /// Returns early for other element types and for unchanged values. When the view is not
        /// live, not ready, disposed or crashed, the new value is only stored and is applied by
        /// OnLoadingFrameComplete after the next main-frame load.
        /// </summary>
        private static void OnZoomLevelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                AwesomiumWebControl webControl = obj as AwesomiumWebControl;

                if (webControl == null)
                {
                    return;
                }

                double oldValue = (double)e.OldValue;
                double newValue = (double)e.NewValue;

                if (oldValue == newValue)
                {
                    return;
                }

                Logger.Instance().Info("AwesomiumWebControl::OnZoomLevelChanged - Zoom Level Changed");

                if (webControl != null && webControl.IsLive && webControl.IsDocumentReady && (!webControl.IsDisposed) && (!webControl.IsCrashed))
                {
                    SetHTMLZoomAndSize(webControl, newValue);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("AwesomiumWebControl::OnZoomLevelChanged - Zoom Level Changed" + ex);
            }
        }

        /// <summary>
        /// The invariant culture keeps the decimal point, so 1.5 is written as 1.5 and not 1,5,
        /// which would break the script. The body is measured after the zoom is set.
        /// </summary>
        private static void SetHTMLZoomAndSize(AwesomiumWebControl webControl, double newValue)
        {
            Logger.Instance().Info("AwesomiumWebControl::SetHTMLZoomAndSize - Set Zoom Level");
            webControl.ExecuteJavascript(@"(function() { document.body.style.zoom = " + newValue.ToString(CultureInfo.InvariantCulture) + ";})();");

            if (webControl.AdjustHeightAccordingToZoomLevel)
            {
                Logger.Instance().Info("AwesomiumWebControl::SetHTMLZoomAndSize - Set Height");
                JSValue height = webControl.ExecuteJavascriptWithResult(@"(function() { return document.body.clientHeight;})();");

                // The bounds are strict: with MinHeight 100 and MaxHeight 800, a body height of
                // 600 sets Height to 600, while 800 or 900 leaves Height unchanged. With WPF's
                // defaults (0 and infinity) any positive height is accepted.
                if (height != JSValue.Null && height.IsNumber && (webControl.MinHeight < (double)height) && ((double)height < webControl.MaxHeight))
                {
                    webControl.Height = (double)height;
                }
            }

            if (webControl.AdjustWidthAccordingToZoomLevel)
            {
                Logger.Instance().Info("AwesomiumWebControl::SetHTMLZoomAndSize - Set Width");
                JSValue width = webControl.ExecuteJavascriptWithResult(@"(function() { return document.body.clientWidth;})();");

                if (width != JSValue.Null && width.IsNumber && (webControl.MinWidth < (double)width) && ((double)width < webControl.MaxWidth))
                {
                    webControl.Width = (double)width;
                }
            }
        }

        /// <summary>
        /// WebCore is started once per process, logging to awesomium_ followed by the current year,
        /// month and day under the cache path. A session already registered under the same path is
        /// returned as is, and the preference and data-source arguments are then ignored, so two
        /// controls with the same CacheFolderName share the settings of the first.
        /// </summary>
        private static WebSession CreateWebSession(string cacheFolderName, bool smoothScrolling, bool shrinkStandaloneImagesToFit, string customCSS, string dataSourceAssetHost)
        {
            if (!WebCore.IsInitialized)
            {
                Logger.Instance().Info("AwesomiumWebControl::CreateWebSession - Initialize WebCore");
                WebCore.Initialize(new WebConfig { LogPath = myCacheDataPath + string.Format("{0}_{1}.{2}", "\\awesomium", DateTime.Now.ToString("yyyy_MM_dd"), "log"), LogLevel = LogLevel.Normal });
                WebCore.Initialized += new CoreStartEventHandler(OnInitialized);
            }

            string session = myCacheDataPath + "\\" + cacheFolderName;

            if (WebCore.Sessions[session] != null)
            {
                Logger.Instance().Info("AwesomiumWebControl::CreateWebSession - Get WebSession");
                return WebCore.Sessions[session];
            }

            Logger.Instance().Info("AwesomiumWebControl::CreateWebSession - Create WebSession");
            WebSession webSession = WebCore.CreateWebSession(session, new WebPreferences()
           {
               SmoothScrolling = smoothScrolling,
               ShrinkStandaloneImagesToFit = shrinkStandaloneImagesToFit,
               CustomCSS = customCSS,
               WebGL = true,
               EnableGPUAcceleration = true
           });

            if (!string.IsNullOrWhiteSpace(dataSourceAssetHost))
            {
                // Comparisons are exact and case-sensitive, so Local is not matched.
                if (dataSourceAssetHost.Equals("local"))
                {
                    webSession.AddDataSource(dataSourceAssetHost, new ResourceDataSource(ResourceType.Packed));
                }

                if (dataSourceAssetHost.Equals("embedded"))
                {
                    webSession.AddDataSource(dataSourceAssetHost, new ResourceDataSource(ResourceType.Embedded));
                }
            }

            return webSession;
        }

        /// <summary>
        /// Runs when WebCore starts and installs AwesomiumResourceInterceptor only if no
        /// interceptor has been set yet.
        /// </summary>
        private static void OnInitialized(object sender, CoreStartEventArgs e)
        {
            try
            {
                if (WebCore.ResourceInterceptor == null)
                {
                    WebCore.ResourceInterceptor = new AwesomiumResourceInterceptor();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("AwesomiumWebControl::OnInitialized: Error on Attempted to set resource interceptor on a Awesomium.Core.WebCore.\n" + ex);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Handlers are removed before the early return, so they are detached even when the control
        /// was never initialized or is already disposed. The loop finds this control among
        /// WebCore.Views from the end, stops it unless it has crashed, disposes it and stops
        /// searching. The final check then disposes the control itself if it is still not disposed
        /// and no longer live. Errors are logged, not rethrown.
        /// </summary>
        public void DisposeAwesomiumWebControl()
        {
            try
            {
                Logger.Instance().Info("AwesomiumWebControl::DisposeAwesomiumWebControl - Unregister Events and Dispose Awesomium");
                RemoveValueChangedHandlers();
                if (!IsInitialized || IsDisposed)
                {
                    Logger.Instance().Info("AwesomiumWebControl::DisposeAwesomiumWebControl - Awesomium is already disposed Or NOT initialized");
                    return;
                }

                if (WebCore.Views != null)
                {
                    for (int i = WebCore.Views.Count - 1; i >= 0; i--)
                    {
                        if (WebCore.Views[i].Equals(this))
                        {
                            Logger.Instance().Info("AwesomiumWebControl::DisposeAwesomiumWebControl - Dispose Awesomium from WebCore");
                            if (!WebCore.Views[i].IsCrashed)
                            {
                                WebCore.Views[i].Stop();
                            }

                            WebCore.Views[i].Dispose();

                            break;
                        }
                    }
                }

                //Dispose this Awesomium instance
                if ((!IsLive) && (!IsDisposed))
                {
                    Logger.Instance().Info("AwesomiumWebControl::DisposeAwesomiumWebControl - Dispose Awesomium");
                    Dispose();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("AwesomiumWebControl::DisposeAwesomiumWebControl: Error WebCore Dispose.\n" + ex);
            }
        }
        #endregion
    }

    #endregion
}
