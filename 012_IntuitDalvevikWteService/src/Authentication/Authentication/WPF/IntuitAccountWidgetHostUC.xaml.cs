namespace Intuit.Dalvevik.Wte.Service.Authentication.Authentication.WPF
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using CefSharp;
    using CefSharp.JavascriptBinding;
    using CefSharp.Wpf;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Base.Config;
    using Intuit.Dalvevik.Map.UI.Wpf;
    using Intuit.Dalvevik.Map.UI.WinForm;
    using Intuit.Dalvevik.Wte.Kernel.Config;
    using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
    using Intuit.Dalvevik.Wte.Service.Analytics.Import;
    using Intuit.Dalvevik.Wte.Service.Authentication.ViewModel;
    using Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare;
    using Intuit.Dalvevik.Wte.Service.OII;

    using Newtonsoft.Json;

    /// <summary>
    ///     Interaction logic for IntuitAccountWidgetHostUC.xaml
    /// </summary>
    public partial class IntuitAccountWidgetHostUC : UserControl, IDisposable, ICefHandlers
    {
        public static readonly DependencyProperty CacheFolderNameProperty = DependencyProperty.Register("CacheFolderName", typeof(string), typeof(IntuitAccountWidgetHostUC), new PropertyMetadata("IUX"));

        public static readonly DependencyProperty WidgetTypeProperty = DependencyProperty.Register(
            "WidgetType", typeof(WidgetType), typeof(IntuitAccountWidgetHostUC));

        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register(
            "Username", typeof(string), typeof(IntuitAccountWidgetHostUC));

        public static readonly DependencyProperty ScopeTypeProperty = DependencyProperty.Register(
            "ScopeType", typeof(ScopeType), typeof(IntuitAccountWidgetHostUC));

        public static readonly DependencyProperty DelayedLoadProperty = DependencyProperty.Register(
            "DelayedLoad", typeof(bool), typeof(IntuitAccountWidgetHostUC));

        private readonly IntuitAccountWidgetHostViewModel myVM;
        private const string cefEnabledKey = "Intuit.Dalvevik.Wte.Service.CefEnabled";
        private const string IUX_CACHE_FOLDER_NAME = "IUX";

        /// <summary>
        ///     List of UI elements, which need to be masked during Glance Screen share.
        ///     Purpose is unmasking the these UI Elements when the view is closed
        /// </summary>
        private List<UIElement> listOfElementsToMask;

        /// <summary>
        ///     Raised when the web widget has been loaded.
        /// </summary>
        public static readonly RoutedEvent WebWidgetLoadedEvent = EventManager.RegisterRoutedEvent(
            "WebWidgetLoaded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(IntuitAccountWidgetHostUC));

        public static readonly RoutedEvent WebWidgetLoadFailedEvent = EventManager.RegisterRoutedEvent(
            "WebWidgetLoadFailed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(IntuitAccountWidgetHostUC));

        public static readonly RoutedEvent SignInCompletedEvent = EventManager.RegisterRoutedEvent(
            "IntuitSignInCompleted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(IntuitAccountWidgetHostUC));

        public static readonly RoutedEvent SignUpCompletedEvent = EventManager.RegisterRoutedEvent(
            "IntuitSignUpCompleted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(IntuitAccountWidgetHostUC));

        /// <summary>
        /// Browser content for CEF
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(IntuitAccountWidgetHostUC), new FrameworkPropertyMetadata());

        /// <summary>
        ///     IntPtr for NativeView (CEF window)
        /// </summary>
        private static readonly DependencyPropertyKey NativeViewPropertyKey = DependencyProperty.RegisterReadOnly(
            "NativeView",
            typeof(IntPtr),
            typeof(IntuitAccountWidgetHostUC),
            new FrameworkPropertyMetadata(IntPtr.Zero));

        public static readonly DependencyProperty NativeViewProperty = NativeViewPropertyKey.DependencyProperty;
        private BoundObject myInterop;
        private string mySignInPageURL;
        private string mySignUpPageURL;
        private bool cefEnabled;

        /// <summary>
        ///     Initializes a new instance of the IntuitAccountWidgetHostUC class.
        /// </summary>
        public IntuitAccountWidgetHostUC()
        {
            // This assigns the same value as the property's registered default, making it a local
            // value rather than a default.
            CacheFolderName = IUX_CACHE_FOLDER_NAME;
            // The override cursor in effect at construction is remembered so CloseProgress can
            // restore it after the wait cursor.
            this.defaultCursor = Mouse.OverrideCursor;
            IBaseConfiguration cfg = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // The setting defaults to true when the key is absent from the configuration.
            this.cefEnabled = cfg.GetBoolean(cefEnabledKey, true);

            this.InitializeComponent();
            this.listOfElementsToMask = new List<UIElement>();
            this.myVM = new IntuitAccountWidgetHostViewModel();
            this.DataContext = this.myVM;
            
            // When CEF is disabled by config, no browser is created and myInterop stays null.
            if (this.cefEnabled)
            {
                this.InitializeWebBrowser();
            }

            this.mySignInPageURL = new Uri(this.myVM.GetHostingPageURL(WidgetType.SignIn)).GetLeftPart(UriPartial.Path);
            this.mySignUpPageURL = new Uri(this.myVM.GetHostingPageURL(WidgetType.SignUp)).GetLeftPart(UriPartial.Path);

            // The whole control is masked during screen share, not just the browser area.
            this.listOfElementsToMask.Add(this.webWindow);
            // Masking starts at construction. It is undone on Unloaded or Dispose, whichever runs.
            GlanceFieldMasker.Instance.MaskElements(this.listOfElementsToMask);
            this.RegisterEvents();

            // Unregister event when the view is unloaded to flush the memory
            this.Unloaded += new RoutedEventHandler(this.OnOIIViewUnloaded);
        }

        public string CacheFolderName
        {
            get => (string)GetValue(CacheFolderNameProperty);
            set => SetValue(CacheFolderNameProperty, value);
        }

        private void RegisterEvents()
        {
            this.myVM.RequestNavigateToHostingPage += this.OnRequestNavigateToHostingPage;
            this.myVM.WebWidgetLoaded += this.OnWebWidgetLoaded;
            this.myVM.WebWidgetLoadFailed += this.OnWebWidgetLoadFailed;
            this.myVM.IntuitSignInCompleted += this.OnIntuitSignInCompleted;
            this.myVM.IntuitSignUpCompleted += this.OnIntuitSignUpCompleted;
        }

        public void Dispose()
        {
            this.UnregisterEvents();
        }
    
        private void UnregisterEvents()
        {
            // myVM is assigned in the constructor. The guard only matters if unregistering runs on
            // a partly built instance.
            if (this.myVM != null)
            {
                GlanceFieldMasker.Instance.UnMaskElements(this.listOfElementsToMask);
                this.myVM.RequestNavigateToHostingPage -= this.OnRequestNavigateToHostingPage;
                this.myVM.WebWidgetLoaded -= this.OnWebWidgetLoaded;
                this.myVM.WebWidgetLoadFailed -= this.OnWebWidgetLoadFailed;
                this.myVM.IntuitSignInCompleted -= this.OnIntuitSignInCompleted;
                this.myVM.IntuitSignUpCompleted -= this.OnIntuitSignUpCompleted;
            }
        }

        /// <summary>
        ///     De-register the specified events.
        /// </summary>
        private void OnOIIViewUnloaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so unmasking runs at most once through this path.
            // Dispose can still unmask again.
            this.Unloaded -= new RoutedEventHandler(this.OnOIIViewUnloaded);
            GlanceFieldMasker.Instance.UnMaskElements(this.listOfElementsToMask);
        }

        /// <summary>
        ///     Handles the WebWidgetLoaded event of the myVM control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        internal void OnWebWidgetLoaded(object sender, EventArgs e)
        {
            // The view model may raise this from a non-UI thread. Invoke blocks that thread until
            // the routed event has been handled.
            this.Dispatcher.Invoke(() => this.RaiseEvent(new RoutedEventArgs(WebWidgetLoadedEvent, this)));
        }

        /// <summary>
        ///     Handles the WebWidgetLoadFailed event of the myVM control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
        internal void OnWebWidgetLoadFailed(object sender, EventArgs eventArgs)
        {
            this.Dispatcher.Invoke(() => this.RaiseEvent(new RoutedEventArgs(WebWidgetLoadFailedEvent, this)));
        }

        private void InitializeWebBrowser()
        {
            CefWebControl webControl = new CefWebControl();

            Binding binding = new Binding
            {
                Path = new PropertyPath("Source"),
                ElementName = "webWindow",
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            // Address is bound to this control's Source (webWindow is the control's own x:Name).
            // Setting Source, as OnRequestNavigateToHostingPage does, is what navigates the
            // browser.
            BindingOperations.SetBinding(webControl, ChromiumWebBrowser.AddressProperty, binding);

            this.cefPlaceHolder.Content = webControl;

            if (webControl != null)
            {
                // Legacy binding exposes "external" to page script without an explicit bind call.
                // With NameConverter null, methods keep their C# names, so the page calls
                // ExecuteAction, not executeAction. With isAsync false, calls return synchronously
                // to script.
                webControl.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
                CefSharpSettings.WcfEnabled = true;
                webControl.AllowDrop = false;
                webControl.SetHandlers(this);

                // Create the object
                this.myInterop = new BoundObject(this.Username, webControl, myVM); 
                webControl.JavascriptObjectRepository.NameConverter = null;
                webControl.JavascriptObjectRepository.Register("external", this.myInterop, isAsync:false, options:null);
                webControl.ShowProgress += new RoutedEventHandler(this.OnShowProgress);
                webControl.CloseProgress += new RoutedEventHandler(this.OnCloseProgress);
                webControl.LoadError += this.Browser_LoadError;
            }
        }

        /// <summary>
        ///     Calls the CEF Control's Close Progress method, which triggers the close
        ///     of the UI element showing the progress indicator (like the loading spinner).
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Routed event arguments.</param>
        private void OnCloseProgress(object sender, RoutedEventArgs e)
        {
            this.CEFWebControl_CloseProgress();
        }

        /// <summary>
        ///     Calls the CEF Control's Show Progress method, which triggers the display
        ///     of the UI element showing the progress indicator (like the loading spinner).
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Routed event arguments.</param>
        private void OnShowProgress(object sender, RoutedEventArgs e)
        {
            this.CEFWebControl_ShowProgress();
        }

        /// <summary>
        ///     Inspects a resource request before it is loaded.
        /// </summary>
        /// <param name="request">The request being loaded.</param>
        /// <param name="callback">Callback invoked when the authentication redirect is reached.</param>
        public async void OnBeforeResourceLoad(IRequest request, Action<bool> callback)
        {
            // This is normalized the same way as the stored sign-in and sign-up URLs, so query
            // strings on the request don't stop a match. Comparisons below ignore case.
            var navigatingUrl = new Uri(request.Url).GetLeftPart(UriPartial.Path);

            if (string.Compare(navigatingUrl, this.mySignInPageURL, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // CefSharp calls resource handlers on its own threads, not the WPF UI thread.
                // Resizing cefPlaceHolder and publishing must be marshalled to the dispatcher.
                await this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    if (this.myInterop.HostVM.Source == WidgetSource.IDO)
                    {
                        // The IDO flow gets a taller area (660) than the default flow (430). This
                        // replaces the initial 400 set in OnLoaded once the page is known.
                        this.cefPlaceHolder.Height = 660;
                        // OIIType is set before publishing, so listeners see the step that matches
                        // the event.
                        OIIUC.OIIType = OIIStep.SignIn.ToString();
                        OII eventDataSignIn = new OII { Step = OIIStep.SignIn.ToString() };
                        EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(eventDataSignIn) { SendToSplunk = true });
                    }
                    else
                    {
                        this.cefPlaceHolder.Height = 430;
                    }
                }));
            }
            else if (string.Compare(navigatingUrl, this.mySignUpPageURL, StringComparison.OrdinalIgnoreCase) == 0)
            {
                await this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    if (this.myInterop.HostVM.Source == WidgetSource.IDO)
                    {
                        this.cefPlaceHolder.Height = 660;
                        OIIUC.OIIType = OIIStep.SignUp.ToString();
                        OII eventDataSignIn = new OII { Step = OIIStep.SignUp.ToString() };
                        EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(eventDataSignIn) { SendToSplunk = true });
                    }
                    else
                    {
                        this.cefPlaceHolder.Height = 430;
                    }
                }));
            }
            else if (string.Compare(navigatingUrl, this.myVM.AuthRedirectURL, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The callback is acknowledged before authentication completes, so the caller is
                // released even though the completion is still pending.
                if (callback != null)
                {
                    callback(true);
                }

                // CompleteAuthenticationAsync gets the full request URL, including its query, not
                // the path-only form used for matching.
                await this.Dispatcher.InvokeAsync(() => this.myVM.CompleteAuthenticationAsync(new Uri(request.Url)));
            }

            // This check runs for every request, whichever branch above matched. The checks are
            // lowercase substring tests, so any URL containing "support" anywhere counts as a Help
            // step. The recovery check comes first and wins when both substrings are present.
            if (!string.IsNullOrEmpty(request.Url))
            {
                if (request.Url.ToLower().Contains("account-recovery-url-clicked"))
                {
                    OII eventData = new OII { Step = OIIStep.SignIn.ToString(), Action = OIIAction.ForgotPassword.ToString() };
                    EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(eventData) { SendToSplunk = true });
                }else if (request.Url.ToLower().Contains("support"))
                {
                    OII eventData = new OII { Step = OIIStep.Help.ToString()};
                    EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(eventData) { SendToSplunk = true });
                }
            }
        }

        public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser,CefTerminationStatus status)
        {
            // IsCrashed is static, so it reflects shared CefWebControl state, not only this
            // instance. The termination is logged as an error either way.
            if(CefWebControl.IsCrashed)
            {
                Logger.Instance().Info("IntuitAccountWidgetHostUC::OnRenderProcessTerminated - CEF View Crashed");
            }

            string statusMessage = status.ToString();
            Logger.Instance().Error($"IntuitAccountWidgetHostUC::OnRenderProcessTerminated: Failed with Termination Status: {statusMessage}");

        }

        private void Browser_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // This assumes the target is a ChromiumWebBrowser. Any other target leaves browser
            // null.
            ChromiumWebBrowser browser = e.TargetObject as ChromiumWebBrowser;

            string url = browser.Address;
            if (!string.IsNullOrEmpty(browser.Address))
            {
                // This is a broader substring than the "account-recovery-url-clicked" check in
                // OnBeforeResourceLoad, and it is tested on the current address.
                if (browser.Address.ToLower().Contains("recovery"))
                {
                    OII eventData = new OII { Step = OIIStep.SignIn.ToString(), Action = OIIAction.ForgotPassword.ToString() };
                    EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(eventData) { SendToSplunk = true });
                }
            }
        }

        private void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
            try
            {
                // Aborted is reported when a navigation is cancelled, for example by a new
                // navigation, so it is not treated as a widget failure.
                if (e.ErrorCode == CefErrorCode.Aborted)
                {
                    return;
                }

                string url = string.Empty;
                // A malformed FailedUrl makes the Uri constructor throw. That case lands in the
                // catch and no failure event is raised.
                url = new Uri(e.FailedUrl).GetLeftPart(UriPartial.Path);
                Logger.Instance().Error(string.Format("CFPSync::IntuitAccountWidgetHostUC::OnAccountWidgetHostBrowserNavigateError: Failed to load the widget. URL: {0}, Error Code: {1}", url, e.ErrorCode));
                this.Dispatcher.Invoke(() => this.RaiseEvent(new RoutedEventArgs(WebWidgetLoadFailedEvent, this)));
            }
            catch (Exception exp)
            {
                Logger.Instance().Error("The Browser_LoadError encountered exception with details : " + exp);
            }

        }

        /// <summary>
        ///     Handles the Navigate Error of AccountWidget Host internal browsers.
        /// </summary>
        /// <param name="args">The args.</param>
        internal void HandleNavigationError(EventArgs args)
        {
            string url = string.Empty;
            int statusCode = -1;
            // Any other args type is logged with an empty URL and status -1, and the failure event
            // is still raised.
            if (args is NavigateErrorEventArgs)
            {
                NavigateErrorEventArgs navigationErrorEventArgs = args as NavigateErrorEventArgs;
                url = new Uri(navigationErrorEventArgs.Url).GetLeftPart(UriPartial.Path);
                statusCode = navigationErrorEventArgs.StatusCode;
            }

            Logger.Instance().Error(string.Format("CFPSync::IntuitAccountWidgetHostUC::OnAccountWidgetHostBrowserNavigateError: Failed to load the widget. URL: {0}. StatusCode: {1}", url, statusCode));
            // This is raised directly, not through the dispatcher, so callers must already be on
            // the UI thread.
            this.RaiseEvent(new RoutedEventArgs(WebWidgetLoadFailedEvent, this));
        }

        /// <summary>
        ///     Gets or sets the type of the widget.
        /// </summary>
        /// <value>The type of the widget.</value>
        public WidgetType WidgetType
        {
            get => (WidgetType)GetValue(WidgetTypeProperty);
            set => SetValue(WidgetTypeProperty, value);
        }

        /// <summary>
        ///     Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username
        {
            get => (string)this.GetValue(UsernameProperty);
            set => this.SetValue(UsernameProperty, value);
        }

        /// <summary>
        ///     Gets or sets the type of the scope.
        /// </summary>
        /// <value>The type of the scope.</value>
        public ScopeType ScopeType
        {
            get => (ScopeType)this.GetValue(ScopeTypeProperty);
            set => this.SetValue(ScopeTypeProperty, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the load of the sign-in page should be delayed until unspecified user action
        ///     is performed.  An example of such action is pressing the Sign-In button.
        /// </summary>
        /// <value>The delayed load.</value>
        public bool DelayedLoad
        {
            get => (bool)this.GetValue(DelayedLoadProperty);
            set => this.SetValue(DelayedLoadProperty, value);
        }

        /// <summary>
        ///     Called when [loaded].
        /// </summary>
        /// <param name="sender">
        ///     The source of the event.
        /// </param>
        /// <param name="e">
        ///     The <see cref="RoutedEventArgs" /> instance containing the event data.
        /// </param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // This is the starting height until a sign-in or sign-up request sets 660 or 430.
            this.cefPlaceHolder.Height = 400;
            // With DelayedLoad set, nothing loads until a caller invokes Reload itself.
            if (!this.DelayedLoad)
            {
                this.Reload();
            }
        }

        /// <summary>
        ///     Reloads the account widget.
        /// </summary>
        public void Reload()
        {
            // WidgetType and ScopeType are read at call time, so setting them before Reload
            // changes what loads.
            if (this.myInterop != null)
            {
                this.myInterop.User = this.Username;
            }

            this.myVM.ReloadAccountWidget(this.WidgetType, this.ScopeType);
        }

        /// <summary>
        ///     Called when [request navigate to hosting page].
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The <see cref="EventArgsGeneric{T}" /> instance containing the event data.</param>
        private void OnRequestNavigateToHostingPage(object sender, EventArgsGeneric<string> eventArgs)
        {
            // Data must be an absolute URI. A relative or malformed string makes the constructor
            // throw.
            Uri uri = new Uri(eventArgs.Data);
            this.Source = uri;
        }

        /// <summary>
        ///     Called when [intuit sign in completed].
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="intuitSignInArgs">The <see cref="IntuitSignInCompletedEventArgs" /> instance containing the event data.</param>
        private void OnIntuitSignInCompleted(object sender, IntuitSignInCompletedEventArgs intuitSignInArgs)
        {
            if (intuitSignInArgs != null)
            {
                // The view model's args object is reused as the routed event args. RoutedEvent and
                // Source are overwritten before raising.
                intuitSignInArgs.RoutedEvent = SignInCompletedEvent;
                intuitSignInArgs.Source = this;
                this.RaiseEvent(intuitSignInArgs);
            }
        }

        /// <summary>
        ///     Called when [intuit sign up completed].
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="intuitSignUpArgs">The <see cref="IntuitSignUpCompletedEventArgs" /> instance containing the event data.</param>
        private void OnIntuitSignUpCompleted(object sender, IntuitSignUpCompletedEventArgs intuitSignUpArgs)
        {
            if (intuitSignUpArgs != null)
            {
                // This follows the same reuse of args as the sign-in case, with the sign-up routed
                // event.
                intuitSignUpArgs.RoutedEvent = SignUpCompletedEvent;
                intuitSignUpArgs.Source = this;
                this.RaiseEvent(intuitSignUpArgs);
            }
        }

        /// <summary>
        ///     Occurs when [web widget loaded].
        /// </summary>
        public event RoutedEventHandler WebWidgetLoaded
        {
            add
            {
                this.AddHandler(WebWidgetLoadedEvent, value);
            }

            remove
            {
                this.RemoveHandler(WebWidgetLoadedEvent, value);
            }
        }

        /// <summary>
        ///     Occurs when [web widget load failed].
        /// </summary>
        public event RoutedEventHandler WebWidgetLoadFailed
        {
            add
            {
                this.AddHandler(WebWidgetLoadFailedEvent, value);
            }

            remove
            {
                this.RemoveHandler(WebWidgetLoadFailedEvent, value);
            }
        }

        /// <summary>
        ///     Occurs when a sign-in operation is completed.
        /// </summary>
        public event RoutedEventHandler SignInCompleted
        {
            add
            {
                this.AddHandler(SignInCompletedEvent, value);
            }

            remove
            {
                this.RemoveHandler(SignInCompletedEvent, value);
            }
        }

        /// <summary>
        ///     Occurs when a sign-up operation is completed.
        /// </summary>
        public event RoutedEventHandler SignUpCompleted
        {
            add
            {
                this.AddHandler(SignUpCompletedEvent, value);
            }

            remove
            {
                this.RemoveHandler(SignUpCompletedEvent, value);
            }
        }

        public Uri Source
        {
            get => (Uri)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
        public IntPtr NativeView
        {
            get => (IntPtr)GetValue(NativeViewProperty);
            set => SetValue(NativeViewPropertyKey, value);
        }

        private void CEFWebControl_ShowProgress()
        {
            // When CEF Control loads progress, set the mouse cursor to show
            // progress inside the control by displaying a busy cursor.
            //
            this.Dispatcher.Invoke(() =>
            {
                // Wait is applied application-wide through Mouse.OverrideCursor, not just over the
                // browser.
                Mouse.OverrideCursor = Cursors.Wait;
            });
        }

        private Cursor defaultCursor;
        private void CEFWebControl_CloseProgress()
        {
            // When CEF Control closes progress, restore the mouse to the default cursor.
            //
            this.Dispatcher.Invoke(() =>
            {
                // This restores the cursor captured in the constructor, which may be null, meaning
                // no override.
                Mouse.OverrideCursor = defaultCursor;
            });
        }

        /// <summary>
        /// This object is exposed to page script as "external". The page reports widget events
        /// through ExecuteAction.
        /// </summary>
        private class BoundObject
        {
            public BoundObject(string Username, ChromiumWebBrowser web, IntuitAccountWidgetHostViewModel VM)
            {
                user = Username;
                _hostVM = VM;
                Browser = web;
            }

            private IntuitAccountWidgetHostViewModel _hostVM;
            internal IntuitAccountWidgetHostViewModel HostVM { get => _hostVM; }
            private string user;
            internal string User { set => user = value; }

            private ChromiumWebBrowser Browser;

            /// <summary>
            /// ExecuteAction
            /// </summary>
            /// <param name="param1"></param>
            /// <param name="param2"></param>
            public void ExecuteAction(String param1, String param2)
            {
                this._hostVM.ExecuteAction(param1, param2);
                // The comparison is ordinal and case-sensitive. The view model has already seen
                // the action before the page is adjusted.
                if (String.Equals(param1, "OnWidgetLoaded"))
                {
                    try
                    {
                        string username = user;
                        // Prefill is skipped for a null or empty user name.
                        if (!string.IsNullOrEmpty(username))
                        {
                            //script fills the Username field with something
                            string script = string.Format("document.getElementById('ius-userid').value={0}", JsonConvert.ToString(username));
                            Browser.ExecuteScriptAsync(script);
                        }

                        // For IDO, the sign-up link, header and separator are hidden and the
                        // submit button is relabelled for the import flow. This only works if
                        // those element ids exist on the page.
                        if (_hostVM.Source == WidgetSource.IDO)
                        {
                            string script = "(function() { document.getElementById('ius-sign-up-link-li').style.display = 'none'; document.getElementById('ius-sign-in-header').innerText = ''; document.getElementById('ius-label-userid').style['padding-top'] = '0.5px';" +
                                            "document.getElementById('ius-seperator').style.display = 'none'; document.getElementById('ius-sign-in-submit-btn').style.width = '200px';" +
                                            "element = document.getElementById('ius-sign-in-submit-btn'); element.innerText = 'Import ItsDeductible Info'; })(); ";
                            Browser.ExecuteScriptAsync(script);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Script failures are logged at Info and swallowed, so widget loading
                        // continues.
                        Logger.Instance().Log(Map.Logging.LogLevel.Info, ex);
                    }

                }
            }
        }
    }
}
