/*
 * Hosts a sign-in or sign-up web widget for WPF by placing a CefSharp WinForms browser in a
 * WindowsFormsHost and driving it from IntuitAccountWidgetHostViewModel. The constructor reads a
 * config flag, builds the view model and, when the flag is on, the browser. It also works out
 * path-only sign-in and sign-up page URLs, masks the browser host for screen share and subscribes
 * to view-model events. From then on the view model asks the control to navigate. Each browser
 * request passes through OnBeforeResourceLoad, which resizes the placeholder, publishes analytics
 * and spots the auth redirect that completes authentication. View-model results are re-raised as
 * bubbling routed events, and the Unloaded handler tears all of this down once.
 */
using CefSharp;
using CefSharp.JavascriptBinding;
using CefSharp.WinForms;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel.Config;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Analytics.Application;
using Intuit.Dalvevik.Wte.Service.Analytics.Import;
using Intuit.Dalvevik.Wte.Service.Authentication.ViewModel;
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare;
using Intuit.Dalvevik.Wte.Service.OII;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Wte.Service.Authentication.Authentication.WPF
{
    public partial class IntuitAccountWidgetHostWFUC : UserControl, IDisposable, ICefHandlers
    {
        #region Constants

        /// <summary>
        /// Default cache folder name, used both as the CacheFolderName metadata default and as the
        /// value the constructor sets explicitly.
        /// </summary>
        private const string IUX_CACHE_FOLDER_NAME = "IUX";

        #endregion Constants

        #region DependencyProperties

        public static readonly DependencyProperty CacheFolderNameProperty = DependencyProperty.Register(
            "CacheFolderName", typeof(string), typeof(IntuitAccountWidgetHostWFUC),
            new PropertyMetadata(IUX_CACHE_FOLDER_NAME));

        /// <summary>
        /// Passed with ScopeType to the view model each time Reload runs, so a change takes effect
        /// only on the next Reload.
        /// </summary>
        public static readonly DependencyProperty WidgetTypeProperty =
            DependencyProperty.Register("WidgetType", typeof (WidgetType), typeof (IntuitAccountWidgetHostWFUC));

        /// <summary>
        /// Read only once, in the constructor, when BoundObject is created for the browser, so
        /// values set later never reach BoundObject.
        /// </summary>
        public static readonly DependencyProperty UsernameProperty =
            DependencyProperty.Register("Username", typeof (string), typeof (IntuitAccountWidgetHostWFUC));

        public static readonly DependencyProperty ScopeTypeProperty =
            DependencyProperty.Register("ScopeType", typeof(ScopeType), typeof(IntuitAccountWidgetHostWFUC));

        /// <summary>
        /// When true, OnLoaded skips Reload and the owner must call Reload itself to start loading
        /// the widget.
        /// </summary>
        public static readonly DependencyProperty DelayedLoadProperty =
            DependencyProperty.Register("DelayedLoad", typeof(bool), typeof(IntuitAccountWidgetHostWFUC));

        public static readonly RoutedEvent WebWidgetLoadedEvent = EventManager.RegisterRoutedEvent("WebWidgetLoaded",
            RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (IntuitAccountWidgetHostWFUC));

        /// <summary>
        /// Raised from three paths: the view model's failure event, a browser LoadError that isn't
        /// Aborted, and HandleNavigationError.
        /// </summary>
        public static readonly RoutedEvent WebWidgetLoadFailedEvent =
            EventManager.RegisterRoutedEvent("WebWidgetLoadFailed", RoutingStrategy.Bubble,
                typeof (RoutedEventHandler), typeof (IntuitAccountWidgetHostWFUC));

        /// <summary>
        /// The registered routed-event name differs from the CLR wrapper SignInCompleted further
        /// down; handlers attached through either reach the same routed event.
        /// </summary>
        public static readonly RoutedEvent SignInCompletedEvent =
            EventManager.RegisterRoutedEvent("IntuitSignInCompleted", RoutingStrategy.Bubble,
                typeof (RoutedEventHandler),
                typeof (IntuitAccountWidgetHostWFUC));

        public static readonly RoutedEvent SignUpCompletedEvent =
            EventManager.RegisterRoutedEvent("IntuitSignUpCompleted", RoutingStrategy.Bubble,
                typeof (RoutedEventHandler),
                typeof (IntuitAccountWidgetHostWFUC));

        #endregion DependencyProperties

        /// <summary>
        /// Created once in the constructor and also set as DataContext, so XAML bindings and this
        /// code-behind share the same instance.
        /// </summary>
        private readonly IntuitAccountWidgetHostViewModel myVM;
        /// <summary>
        /// Configuration key for turning the browser on; GetBoolean falls back to true when the key
        /// is absent.
        /// </summary>
        private const string cefEnabledKey = "Intuit.Dalvevik.Wte.Service.CefEnabled";
        /// <summary>
        /// Holds only webWindow; the same list is masked at construction and unmasked on unload.
        /// </summary>
        private List<UIElement> listOfElementsToMask = null;
        /// <summary>
        /// Scheme, host and path only, with query and fragment removed, so a request URL that
        /// differs only in query string still matches in OnBeforeResourceLoad.
        /// </summary>
        private string mySignInPageURL;
        private string mySignUpPageURL;
        /// <summary>
        /// Rewritten from configuration on every GetCurrentCEFObject call, not just in the
        /// constructor.
        /// </summary>
        private bool cefEnabled;
        /// <summary>
        /// Override cursor captured before any progress notification, restored by
        /// CEFWebControl_CloseProgress.
        /// </summary>
        private Cursor defaultCursor;
        /// <summary>
        /// Key shared by PerformanceTracking.Start in InitializeWebBrowser and
        /// PerformanceTracking.Stop in OnFrameLoadEnd; both must use the same string.
        /// </summary>
        private string trackingId;
        /// <summary>
        /// Object exposed to page script as "external"; OnBeforeResourceLoad also reads its HostVM.
        /// Assigned only when the browser is built.
        /// </summary>
        private BoundObject myInterop;

        public IntuitAccountWidgetHostWFUC()
        {
            this.CacheFolderName = IUX_CACHE_FOLDER_NAME;
            this.defaultCursor = System.Windows.Input.Mouse.OverrideCursor;
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            cefEnabled = config.GetBoolean(cefEnabledKey, true);

            // Must run before anything touches cefPlaceHolder or webWindow, which
            // InitializeComponent creates from XAML.
            InitializeComponent();

            listOfElementsToMask = new List<UIElement>();

            myVM = new IntuitAccountWidgetHostViewModel();
            DataContext = myVM;
            if (cefEnabled)
            {
                // Needs myVM to exist already, because BoundObject captures it.
                InitializeWebBrowser();
            }

            // new Uri throws if the view model returns a relative or malformed URL, which would
            // fail construction of the control.
            mySignInPageURL = new Uri(myVM.GetHostingPageURL(WidgetType.SignIn)).GetLeftPart(UriPartial.Path);
            mySignUpPageURL = new Uri(myVM.GetHostingPageURL(WidgetType.SignUp)).GetLeftPart(UriPartial.Path);
            listOfElementsToMask.Add(webWindow);
            // Masks the browser region for screen share from construction onward; it is unmasked
            // in the Unloaded path.
            GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
            RegisterEvents();
            // Cleanup is tied to Unloaded rather than to Dispose, whose body is empty.
            Unloaded += OnOIIViewUnloaded;
        }

        public string CacheFolderName
        {
            get { return (string) GetValue(CacheFolderNameProperty); }
            set { SetValue(CacheFolderNameProperty, value); }
        }

        /// <summary>
        /// Returns the live browser, or null when the config flag is off, the placeholder holds no
        /// WindowsFormsHost, the static IsCrashed flag is set, or the host's child isn't a
        /// CefWinWebControl. Every caller must handle null.
        /// </summary>
        private CefWinWebControl GetCurrentCEFObject()
        {
            CefWinWebControl cefWinWebControl = null;
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            cefEnabled = config.GetBoolean(cefEnabledKey, true);

            if (cefEnabled && (cefPlaceHolder.Content != null) && (cefPlaceHolder.Content is WindowsFormsHost) &&
                !CefWinWebControl.IsCrashed)
            {
                WindowsFormsHost host = (WindowsFormsHost) cefPlaceHolder.Content;
                if (host.Child != null && host.Child is CefWinWebControl)
                {
                    cefWinWebControl = (CefWinWebControl) host.Child;
                }
            }

            return cefWinWebControl;
        }

        /// <summary>
        /// Subscribes to the five view-model events; UnregisterEvents removes exactly the same
        /// five.
        /// </summary>
        private void RegisterEvents()
        {
            myVM.RequestNavigateToHostingPage += OnRequestNavigateToHostingPage;
            myVM.WebWidgetLoaded += OnWebWidgetLoaded;
            myVM.WebWidgetLoadFailed += OnWebWidgetLoadFailed;
            myVM.IntuitSignInCompleted += OnIntuitSignInCompleted;
            myVM.IntuitSignUpCompleted += OnIntuitSignUpCompleted;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Also unmasks the screen-share elements, but only when myVM is set.
        /// </summary>
        private void UnregisterEvents()
        {
            if (myVM != null)
            {
                GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
                myVM.RequestNavigateToHostingPage -= OnRequestNavigateToHostingPage;
                myVM.WebWidgetLoaded -= OnWebWidgetLoaded;
                myVM.WebWidgetLoadFailed -= OnWebWidgetLoadFailed;
                myVM.IntuitSignInCompleted -= OnIntuitSignInCompleted;
                myVM.IntuitSignUpCompleted -= OnIntuitSignUpCompleted;
            }
        }

        /// <summary>
        /// Detaches itself first so the teardown runs once even if Unloaded fires again after a
        /// reload of the visual tree.
        /// </summary>
        private void OnOIIViewUnloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= OnOIIViewUnloaded;
            UnregisterEvents();
            // Browser handlers are removed before DisposeCefContentControl, while the browser can
            // still be found in the placeholder; if it has crashed, the lookup returns null and
            // this step is skipped.
            CefWinWebControl browser = GetCurrentCEFObject();
            if (browser != null)
            {
                browser.FrameLoadEnd -= OnFrameLoadEnd;
                browser.ShowProgress -= OnShowProgress;
                browser.CloseProgress -= OnCloseProgress;
                browser.LoadError -= Browser_LoadError;
            }
            CefWinExtensions.DisposeCefContentControl(cefPlaceHolder);
            GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
        }

        /// <summary>
        /// Dispatcher.Invoke raises the routed event on the control's UI thread and blocks the
        /// caller until handlers finish, so the view model may fire this from any thread.
        /// </summary>
        internal void OnWebWidgetLoaded(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() => { RaiseEvent(new RoutedEventArgs(WebWidgetLoadedEvent, this)); });
        }

        internal void OnWebWidgetLoadFailed(object sender, EventArgs eventArgs)
        {
            Dispatcher.Invoke(() => { RaiseEvent(new RoutedEventArgs(WebWidgetLoadFailedEvent, this)); });
        }

        /// <summary>
        /// Builds the browser, hosts it in the placeholder and wires binding and events. Timing
        /// starts here and is read back when the main frame finishes loading.
        /// </summary>
        private void InitializeWebBrowser()
        {
            trackingId = "OII CEF load";
            PerformanceTracking.Start(trackingId);
            // Created with an empty address; content arrives later through
            // OnRequestNavigateToHostingPage.
            var webBrowser = new CefWinWebControl(string.Empty);
            WindowsFormsHost host = new WindowsFormsHost {Child = webBrowser};
            cefPlaceHolder.Content = host;
            if (webBrowser != null)
            {
                // Legacy binding makes registered objects available to page script immediately,
                // without the page first asking to bind them.
                webBrowser.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
                CefSharpSettings.WcfEnabled = true;
                webBrowser.AllowDrop = false;
                // Passes this control as the ICefHandlers implementation; this is how
                // OnBeforeResourceLoad and OnRenderProcessTerminated get called.
                webBrowser.SetHandlers(this);
                myInterop = new BoundObject(Username, webBrowser,myVM);

                // The name of the property on the JavaScript object window, eg window.bound
                webBrowser.JavascriptObjectRepository.NameConverter = null;
                // With NameConverter null, .NET member names are kept as they are, so script calls
                // ExecuteAction with that exact casing; the false argument registers the object
                // for synchronous binding.
                webBrowser.JavascriptObjectRepository.Register("external", myInterop, false, null);

                // Register for FrameLoadEnd to get metrics for CEF
                webBrowser.FrameLoadEnd += OnFrameLoadEnd;
                webBrowser.ShowProgress += OnShowProgress;
                webBrowser.CloseProgress += OnCloseProgress;
                webBrowser.LoadError += Browser_LoadError;
            }
        }

        /// <summary>
        /// Only main-frame completions stop the timer, so subframe loads don't end the measurement.
        /// Any exception is logged and swallowed so it can't escape into the browser's event
        /// callback.
        /// </summary>
        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            try
            {
                if (e == null || e.Frame == null)
                {
                    return;
                }
                if (e.Frame.IsMain)
                {
                    // Stop returns -1 when there is no valid duration, for example after the timer
                    // has already been stopped by an earlier main-frame load.
                    long timeTaken = PerformanceTracking.Stop(trackingId);
                    // continue only if there is a valid duration
                    if (timeTaken != -1)
                    {
                        var metrics = new PerformanceMetrics(trackingId, timeTaken);
                        EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                            null,
                            new ImprovedMetricsAggregatorEventArgs(metrics) { SendToSplunk = true });
                    }
                }
            }
            catch (Exception exception)
            {
                LoggerUtil.CloudLoggingError("OII","Error on OnFrameLoadEnd event triggered" + exception);
            }
        }

        private void OnCloseProgress(object sender, RoutedEventArgs e)
        {
            CEFWebControl_CloseProgress();
        }

        private void OnShowProgress(object sender, RoutedEventArgs e)
        {
            CEFWebControl_ShowProgress();
        }

        /// <summary>
        /// Works on the path-only form of each request URL. A sign-in or sign-up page sets the
        /// placeholder height (660 when the source is IDO, with an analytics step published, else
        /// 405). The auth redirect URL completes authentication. Independently, URL keywords
        /// publish help or forgot-password analytics.
        /// </summary>
        public async void OnBeforeResourceLoad(IRequest request, Action<bool> callback)
        {
            string navigatingUrl = new Uri(request.Url).GetLeftPart(UriPartial.Path);
            if (string.Compare(navigatingUrl, mySignInPageURL, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Resource callbacks arrive off the UI thread, so resizing and setting
                // OIIUC.OIIType are marshalled through the dispatcher.
                await Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // HostVM is the same view model as myVM, handed to BoundObject at
                    // construction.
                    if (myInterop.HostVM.Source == WidgetSource.IDO)
                    {
                        cefPlaceHolder.Height = 660;
                        OIIUC.OIIType = Convert.ToString(OIIStep.SignIn);
                        var OIIModel = new Analytics.Import.OII()
                        {
                            Step = Convert.ToString(OIIStep.SignIn)
                        };
                        EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                        null,
                        new ImprovedMetricsAggregatorEventArgs(OIIModel) { SendToSplunk = true });
                    }
                    else
                    {
                        cefPlaceHolder.Height = 405;
                    }
                }));
            }
            else 
            if (string.Compare(navigatingUrl, mySignUpPageURL, StringComparison.OrdinalIgnoreCase) == 0)
            {
                await Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (myInterop.HostVM.Source == WidgetSource.IDO)
                    {
                        cefPlaceHolder.Height = 660;
                        OIIUC.OIIType = Convert.ToString(OIIStep.SignUp);
                        var OIIModel = new Analytics.Import.OII()
                        {
                            Step = Convert.ToString(OIIStep.SignUp)
                        };
                        EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                        null,
                        new ImprovedMetricsAggregatorEventArgs(OIIModel) { SendToSplunk = true });
                    }
                    else
                    {
                        cefPlaceHolder.Height = 405;
                    }
                }));
            }
            else
            if (string.Compare(navigatingUrl, myVM.AuthRedirectURL, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Only this branch invokes the callback; sign-in, sign-up and other requests
                // return without calling it.
                if (callback != null)
                    callback(true);
                // Authentication completes on the UI thread with the full redirect URL, query
                // included, unlike the path-only form used for matching.
                await Dispatcher.InvokeAsync(() => myVM.CompleteAuthenticationAsync(new Uri(request.Url)));
            }
            // These checks run for every request, including the pages matched above; the text is
            // compared in lower case.
            if (!string.IsNullOrEmpty(request.Url))
            {
                // Checked before "support", so a URL containing both publishes only the
                // forgot-password event.
                if (request.Url.ToLower().Contains("account-recovery-url-clicked"))
                {
                    var OIIModel = new Analytics.Import.OII()
                    {
                        Step = Convert.ToString(OIIStep.SignIn),
                        Action = Convert.ToString(OIIAction.ForgotPassword)
                    };
                    EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                        null,
                        new ImprovedMetricsAggregatorEventArgs(OIIModel) { SendToSplunk = true });
                }
                else if (request.Url.ToLower().Contains("support"))
                {
                    var OIIModel = new Analytics.Import.OII()
                    {
                        Step = Convert.ToString(OIIStep.Help)
                    };
                    EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                        null,
                        new ImprovedMetricsAggregatorEventArgs(OIIModel) { SendToSplunk = true });
                }
            }
        }

        /// <summary>
        /// Logs the termination status every time, and adds an info entry when the static IsCrashed
        /// flag is already set.
        /// </summary>
        public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
            if (CefWinWebControl.IsCrashed)
            {
                Logger.Instance().Info("IntuitAccountWidgetHostWFUC::OnRenderProcessTerminated - CEF View Crashed");
            }
            var Message = status.ToString();
            Logger.Instance().Error(string.Format("IntuitAccountWidgetHostWFUC::OnRenderProcessTerminated: Failed with Termination Status: {0}", Message));
        }
        /// <summary>
        /// Publishes the same forgot-password event as OnBeforeResourceLoad when the WPF browser's
        /// address contains "recovery" in any case.
        /// </summary>
        void Browser_RequestBringIntoView(Object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            var webBrowser = e.TargetObject as CefSharp.Wpf.ChromiumWebBrowser;
            if (!String.IsNullOrEmpty(webBrowser.Address) && webBrowser.Address.ToLower().Contains("recovery"))
            {
                var OIIModel = new Analytics.Import.OII()
                {
                    Step = Convert.ToString(OIIStep.SignIn),
                    Action = Convert.ToString(OIIAction.ForgotPassword)
                };
                EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent",
                    null,
                    new ImprovedMetricsAggregatorEventArgs(OIIModel) { SendToSplunk = true });

            }
        }
        /// <summary>
        /// Aborted loads return early without raising failure; in CEF they typically mean a
        /// navigation was cancelled or replaced. Anything thrown here, including by new Uri, is
        /// logged and swallowed.
        /// </summary>
        private void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
            try
            {
                if (e.ErrorCode == CefErrorCode.Aborted)
                {
                    return;
                }

                //Log the failed navigation
                String sourceUrl = String.Empty;
                var uri = new Uri(e.FailedUrl);
                // Only the path-only form of the URL goes to the log, so its query string is not
                // logged.
                sourceUrl = uri.GetLeftPart(UriPartial.Path);

                Logger.Instance().Error(string.Format("CFPSync::IntuitAccountWidgetHostWFUC::OnAccountWidgetHostBrowserNavigateError: Failed to load the widget. URL: {0}, Error Code: {1}", sourceUrl, e.ErrorCode));

                this.Dispatcher.Invoke(() =>
                {
                    RaiseEvent(new RoutedEventArgs(WebWidgetLoadFailedEvent, this));
                });
            }
            catch (Exception exc)
            {
                Logger.Instance().Error("The Browser_LoadError encountered exception with details : " + exc);
            }
        }

        /// <summary>
        /// Args of any other type log an empty URL with status -1. The event is raised directly,
        /// without Dispatcher.Invoke, so this runs on the caller's thread.
        /// </summary>
        internal void HandleNavigationError(EventArgs args)
        {
            String sourceUrl = String.Empty;
            int statusCode = -1;

            if ((args) is NavigateErrorEventArgs)
            {
                var NavigateErrorArgs = (args as NavigateErrorEventArgs);

                var uri = new Uri(NavigateErrorArgs.Url);
                sourceUrl = uri.GetLeftPart(UriPartial.Path);

                statusCode = NavigateErrorArgs.StatusCode;
            }

            Logger.Instance().Error(string.Format("CFPSync::IntuitAccountWidgetHostWFUC::OnAccountWidgetHostBrowserNavigateError: Failed to load the widget. URL: {0}. StatusCode: {1}", sourceUrl, statusCode));
            RaiseEvent(new RoutedEventArgs(WebWidgetLoadFailedEvent, this));
        }

        public WidgetType WidgetType
        {
            get { return (WidgetType) this.GetValue(WidgetTypeProperty); }
            set { this.SetValue(WidgetTypeProperty, value); }
        }

        public string Username
        {
            get { return (string) this.GetValue(UsernameProperty); }
            set { this.SetValue(UsernameProperty, value); }
        }

        public ScopeType ScopeType
        {
            get { return (ScopeType)this.GetValue(ScopeTypeProperty); }
            set { this.SetValue(ScopeTypeProperty, value); }
        }

        public bool DelayedLoad
        {
            get { return (bool)this.GetValue(DelayedLoadProperty); }
            set { this.SetValue(DelayedLoadProperty, value); }
        }

        /// <summary>
        /// The placeholder height goes back to 660 on every Loaded; OnBeforeResourceLoad may later
        /// change it to 405.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            cefPlaceHolder.Height = 660;
            if (!DelayedLoad)
            {
                Reload();
            }
        }

        public void Reload()
        {
            // The view model answers by raising RequestNavigateToHostingPage, which loads the page
            // into the browser.
            myVM.ReloadAccountWidget(WidgetType, this.ScopeType);
        }

        private void OnRequestNavigateToHostingPage(object sender, EventArgsGeneric<string> eventArgs)
        {
            // Uses the application dispatcher; when no usable browser exists, the request is
            // dropped silently.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var webBrowser = GetCurrentCEFObject();
                if (webBrowser == null)
                {
                    return;
                }
                webBrowser.Load(eventArgs.Data);
            });
        }

        /// <summary>
        /// The view-model args object itself is retargeted and raised as a routed event, so
        /// listeners receive the original sign-in data with this control as Source. Null args are
        /// ignored.
        /// </summary>
        private void OnIntuitSignInCompleted(object sender, IntuitSignInCompletedEventArgs intuitSignInArgs)
        {
            if (intuitSignInArgs != null)
            {
                intuitSignInArgs.RoutedEvent = SignInCompletedEvent;
                intuitSignInArgs.Source = this;
                RaiseEvent(intuitSignInArgs);

                LoggerUtil.CloudLoggingInfo("OII","IntuitAccountWidgetHostWFUC::IntuitSinginCompleted");
            }
        }

        private void OnIntuitSignUpCompleted(object sender, IntuitSignUpCompletedEventArgs intuitSignUpArgs)
        {
            if (intuitSignUpArgs != null)
            {
                intuitSignUpArgs.RoutedEvent = SignUpCompletedEvent;
                intuitSignUpArgs.Source = this;
                RaiseEvent(intuitSignUpArgs);

                LoggerUtil.CloudLoggingInfo("OII","IntuitAccountWidgetHostWFUC::IntuitSingUpCompleted");
            }
        }

        public event RoutedEventHandler WebWidgetLoaded
        {
            add { AddHandler(WebWidgetLoadedEvent, value); }
            remove { RemoveHandler(WebWidgetLoadedEvent, value); }
        }

        public event RoutedEventHandler WebWidgetLoadFailed
        {
            add { AddHandler(WebWidgetLoadFailedEvent, value); }
            remove { RemoveHandler(WebWidgetLoadFailedEvent, value); }
        }

        public event RoutedEventHandler SignInCompleted
        {
            add { AddHandler(SignInCompletedEvent, value); }
            remove { RemoveHandler(SignInCompletedEvent, value); }
        }

        public event RoutedEventHandler SignUpCompleted
        {
            add { AddHandler(SignUpCompletedEvent, value); }
            remove { RemoveHandler(SignUpCompletedEvent, value); }
        }

        #region Native view

        /// <summary>
        /// Read-only to bindings and styles through the key, but the public setter below writes
        /// through the key, so code can still assign it; the default is IntPtr.Zero.
        /// </summary>
        private static readonly DependencyPropertyKey NativeViewPropertyKey =
            DependencyProperty.RegisterReadOnly("NativeView", typeof(IntPtr), typeof(IntuitAccountWidgetHostWFUC),
                new FrameworkPropertyMetadata(IntPtr.Zero));

        public static readonly DependencyProperty NativeViewProperty = NativeViewPropertyKey.DependencyProperty;

        public IntPtr NativeView
        {
            get { return (IntPtr)GetValue(NativeViewProperty); }
            set
            {
                SetValue(NativeViewPropertyKey, value);
            }
        }

        #endregion Native view

        /// <summary>
        /// Mouse.OverrideCursor applies to the whole application, so the wait cursor shows over
        /// every window until CloseProgress runs.
        /// </summary>
        private void CEFWebControl_ShowProgress()
        {
            this.Dispatcher.Invoke(() =>
            {
                 System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            });
        }

        /// <summary>
        /// Restores the cursor captured in the constructor, not whatever was in place when
        /// ShowProgress ran.
        /// </summary>
        private void CEFWebControl_CloseProgress()
        {
            this.Dispatcher.Invoke(() =>
            {
                System.Windows.Input.Mouse.OverrideCursor = defaultCursor;
            });
        }

        /// <summary>
        /// Registered as "external" for page script. ExecuteAction forwards its two strings
        /// unchanged to the view model, and HostVM lets OnBeforeResourceLoad read the widget
        /// source.
        /// </summary>
        private class BoundObject
        {
            private string user;
            private IntuitAccountWidgetHostViewModel _hostVM;
            CefSharp.WinForms.ChromiumWebBrowser Browser;
            internal IntuitAccountWidgetHostViewModel HostVM {  get { return _hostVM; } }
            public BoundObject(string Username, CefSharp.WinForms.ChromiumWebBrowser web,IntuitAccountWidgetHostViewModel VM)
            {
                user = Username;
                _hostVM = VM;
                Browser = web;
            }

            public void ExecuteAction(string param1, string param2)
            {
                _hostVM.ExecuteAction(param1,param2);
            }
        }
    }
}
