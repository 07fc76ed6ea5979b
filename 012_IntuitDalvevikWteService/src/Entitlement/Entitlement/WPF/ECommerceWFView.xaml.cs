/*
 * Hosts an embedded Chromium browser, inside a WinForms host in a WPF window, to run an online
 * purchase flow, and decides when the window closes whether that purchase produced an entitlement.
 * The constructor reads a config switch, builds the view model and browser, and wires browser
 * events plus a native-interaction delegate that maps page action names to handlers. Page script
 * reaches native code through two JavaScript objects that are registered on demand when the page
 * asks to bind them. Title changes drive OnDocumentReady, which fills phone-purchase fields from a
 * phone session. Purchase-complete actions store an order confirmation that OnWindowClosing later
 * turns into a DialogResult by querying entitled product details.
 */
using CefSharp;
using Intuit.AppShell.Native.ResponseModel;
using Intuit.AppShell.Native.WindowsAppShell;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Analytics.Application;
using Intuit.Dalvevik.Wte.Service.Analytics.TTLive;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel;
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare;
using Intuit.Dalvevik.Wte.Service.NativeAppShell;
using Intuit.Dalvevik.Wte.Service.Pmcs;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF
{
    /// <summary>
    /// Interaction logic for ECommerceWFView.xaml
    /// </summary>
    public partial class ECommerceWFView : System.Windows.Window
    {
        /// <summary>
        /// Bindable size properties whose defaults come from the constants below: a 1000 by 775
        /// window around 980 by 735 content, a difference of 20 in width and 40 in height.
        /// </summary>
        public static readonly DependencyProperty WindowWidthProperty = DependencyProperty.Register("WindowWidth", typeof(double), typeof(ECommerceWFView), new PropertyMetadata(DEFAULT_WINDOW_WIDTH));
        public static readonly DependencyProperty WindowHeightProperty = DependencyProperty.Register("WindowHeight", typeof(double), typeof(ECommerceWFView), new PropertyMetadata(DEFAULT_WINDOW_HEIGHT));
        public static readonly DependencyProperty ContentControlWidthProperty = DependencyProperty.Register("ContentControlWidth", typeof(double), typeof(ECommerceWFView), new PropertyMetadata(DEFAULT_CEF_CONTENT_WIDTH));
        public static readonly DependencyProperty ContentControlHeightProperty = DependencyProperty.Register("ContentControlHeight", typeof(double), typeof(ECommerceWFView), new PropertyMetadata(DEFAULT_CEF_CONTENT_HEIGHT));

        /// <summary>
        /// Prefix on every log line written here; it is also the name handed to each
        /// NativeInteractionDelegate this class creates.
        /// </summary>
        private const string LogKeyword = "ECommerce_WinForm";
        /// <summary>
        /// Config switch for the browser path; the constructor reads it with a default of true, so
        /// a missing key counts as enabled.
        /// </summary>
        private const string cefEnabledKey = "Intuit.Dalvevik.Wte.Service.CefEnabled";
        private const double DEFAULT_WINDOW_WIDTH = 1000.0;
        private const double DEFAULT_WINDOW_HEIGHT = 775.0;
        private const double DEFAULT_CEF_CONTENT_WIDTH = 980.0;
        private const double DEFAULT_CEF_CONTENT_HEIGHT = 735.0;
        /// <summary>
        /// Action names the page sends through the native delegate. PURCHASE_COMPLETE and
        /// ENTITLED_PRODUCT_DOWNLOAD both map to doActionStatePurchaseComplete, so either one
        /// stores an order confirmation.
        /// </summary>
        private const string DO_ACTION_PURCHASE_COMPLETE = "PURCHASE_COMPLETE";
        private const string DO_ACTION_ENTITLED_PRODUCT_DOWNLOAD = "ENTITLED_PRODUCT_DOWNLOAD";
        private const string DO_ACTION_CLOSE_WINDOW = "CLOSE_WINDOW";
        /// <summary>
        /// Name under which JSBoundObject is registered. The bind and event scripts in
        /// OnFrameLoadEnd hard-code "interop", so changing this constant alone would break them.
        /// </summary>
        private const string REGISTER_JS_OBJECT_NAME = "interop";
        /// <summary>
        /// Account IDs that start with this prefix, plus null account IDs, are treated as guest
        /// entitlements when product details are requested by entitlement ID.
        /// </summary>
        private const string GUEST_USER_ACCOUNT_PREFIX = "guest_";
        /// <summary>
        /// Set in the constructor when the timer starts and passed to PerformanceTracking.Stop when
        /// the main frame finishes loading.
        /// </summary>
        private string trackingId;
        private bool cefEnabled;
        private ECommerceViewModel myViewModel;
        /// <summary>
        /// Written by doActionStatePurchaseComplete and read while closing; null means no
        /// confirmation has been received and both detail lookups return without adding items.
        /// </summary>
        private OrderConfirmation purchaseOrderConfirmation;
        private NativeInteractionDelegate myNativeInteractionDelegate;
        /// <summary>
        /// Lookup from page action name to handler, handed to the native delegate. Dictionary.Add
        /// throws on a duplicate key, so each name can be registered only once.
        /// </summary>
        private Dictionary<string, Action<Dictionary<string, object>>> doActionDelegates;

        /// <summary>
        /// Registered as the native delegate's get-data callback. It returns an empty string when
        /// the response is null or carries no data items, and null after any exception, including
        /// an InvalidCastException when the payload is not a Data object.
        /// </summary>
        public string GetDataDelegates(SandBoxResponse response)
        {
            try
            {
                if (response == null)
                {
                    return string.Empty;
                }

                Intuit.AppShell.Native.ResponseModel.Data dataPayload = (Intuit.AppShell.Native.ResponseModel.Data)response.payload;
                if (dataPayload == null || dataPayload.dataList == null || !dataPayload.dataList.Any())
                {
                    return string.Empty;
                }

                // Passes the data list to the entitlement presenter, and that result goes back to
                // the page unchanged.
                return this.myViewModel.EntitlementPresenter.ECommerceGetData(dataPayload.dataList);
            }
            catch (Exception e)
            {
                LoggerUtil.CloudLoggingError(LogKeyword, "Error on get Datadata delegates.\n" + e);
            }

            // Reached only through the catch block, so callers can tell a failure (null) apart
            // from an empty request (empty string).
            return null;
        }


        /// <summary>
        /// Converts the loose payload dictionary into an OrderConfirmation by serializing it to
        /// JSON and deserializing it back, so key names must match the OrderConfirmation field
        /// names.
        /// </summary>
        public void doActionStatePurchaseComplete(Dictionary<string, object> payloadData)
        {
            try
            {
                // The constructor already creates this delegate when the browser is enabled; this
                // lazily covers any call made while it is still null.
                if (this.myNativeInteractionDelegate == null)
                {
                    this.myNativeInteractionDelegate = new NativeInteractionDelegate(LogKeyword, true);
                }

                // Get Entitlement Response information from index html page.
                string strPayloadData = JsonConvert.SerializeObject(payloadData);
                // A null payload serializes to the text "null", not whitespace, so it passes this
                // guard, deserializes to a null confirmation, and the metric below reports false.
                if (string.IsNullOrWhiteSpace(strPayloadData))
                {
                    return;
                }

                // Each call replaces any earlier confirmation, so only the last one is used when
                // the window closes.
                this.purchaseOrderConfirmation = JsonConvert.DeserializeObject<OrderConfirmation>(strPayloadData);
                if (myViewModel != null)
                {
                    // The metric flag is simply whether deserialization produced an object, not
                    // whether it holds any products.
                    myViewModel.SendECommerceOrderPlacedMetrics(purchaseOrderConfirmation != null);
                }
            }
            catch (Exception e)
            {
                LoggerUtil.CloudLoggingError(LogKeyword, "Error on state purchase completed.\n" + e);
            }
        }


        /// <summary>
        /// The payload is ignored. Dispatcher.Invoke runs Close on the thread that owns the window,
        /// so the handler works from whichever thread the delegate calls it on. Closing still
        /// passes through OnWindowClosing, which may cancel it.
        /// </summary>
        public void doActionCloseWindow(Dictionary<string, object> payloadData)
        {

            this.Dispatcher.Invoke((Action)(() => this.Close()));

        }

        /** Declare Variables */

        private bool myAllowClose = true;
        /// <summary>
        /// Holds the latest page title. IsPhonePurchaseScreen and IsPhoneChoiceScreen compare it
        /// against fixed titles; it stays empty, so both are false, until the first title arrives.
        /// </summary>
        private string myWindowTitle = string.Empty;
        /// <summary>
        /// Elements handed to the screen-share field masker so their content is masked during a
        /// shared session.
        /// </summary>
        private List<UIElement> listOfElementsToMask = new List<UIElement>();
        /// <summary>
        /// Created only when the browser is enabled and the view model has a usable URI; otherwise
        /// it stays null.
        /// </summary>
        private CefWinWebControl cefWebControl;

        /**
         * Register event handlers and initialize WebControl.
         */
        public ECommerceWFView(IList<ICommerceItem> items)
        {
            // The config is read before InitializeComponent, so the switch is known before any
            // browser work starts.
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            this.cefEnabled = config.GetBoolean(cefEnabledKey, true);

            InitializeComponent();

            // When the browser is disabled, no view model or browser is created; only Unloaded and
            // Closing are wired, and OnWindowClosing returns at once because myViewModel is null.
            if (this.cefEnabled)
            {
                // Cookies are deleted before the view model initializes and before the first page
                // load, so the session starts without cookies from earlier sessions.
                this.ClearCefCookies();
                myViewModel = new ECommerceViewModel(items);
                myViewModel.Initialize();

                // This return leaves the constructor, so the Loaded, Unloaded and Closing handlers
                // are not wired either; the window then has a view model but no browser.
                if (myViewModel.URI == null || string.IsNullOrWhiteSpace(myViewModel.URI.AbsoluteUri))
                {
                    LoggerUtil.CloudLoggingError(LogKeyword, "Error - AbsoluteUri is null");
                    return;
                }

                trackingId = "ECommerce CEF load";
                // The timer covers the span from browser creation to the first main-frame load
                // end, where OnFrameLoadEnd stops it and publishes the elapsed time.
                PerformanceTracking.Start(trackingId);

                this.cefWebControl = new CefWinWebControl(myViewModel.URI.AbsoluteUri);

                // The WinForms browser sits in a WindowsFormsHost placed in cefPlaceHolder;
                // GetCurrentCEFObject and the Unloaded handler later find the browser through this
                // content.
                WindowsFormsHost host = new WindowsFormsHost();
                host.Child = this.cefWebControl;

                cefPlaceHolder.Content = host;

                // RegisterWebBrowserEvents reads DataContext back to subscribe to URIUpdatedEvent,
                // so this must be set before Loaded fires.
                DataContext = myViewModel;

                if (this.cefWebControl != null)
                {
                    // The data and action delegates are registered before any page event is wired,
                    // so a page that calls in early already finds its handlers.
                    myNativeInteractionDelegate = new NativeInteractionDelegate(LogKeyword, true);
                    myNativeInteractionDelegate.SetGetDataDelegate(GetDataDelegates);

                    // Three action names are registered; an action name sent by the page that is
                    // not in this map has no handler here.
                    doActionDelegates = new Dictionary<string, Action<Dictionary<string, object>>>();
                    doActionDelegates.Add(DO_ACTION_PURCHASE_COMPLETE, doActionStatePurchaseComplete);
                    doActionDelegates.Add(DO_ACTION_ENTITLED_PRODUCT_DOWNLOAD, doActionStatePurchaseComplete);
                    doActionDelegates.Add(DO_ACTION_CLOSE_WINDOW, doActionCloseWindow);
                    myNativeInteractionDelegate.SetDoActionDelegates(doActionDelegates);

                    // These browser events drive the window: title changes fill page fields, frame
                    // load end binds script objects, and the progress events block or allow
                    // closing.
                    cefWebControl.TitleChanged += OnTitleChanged;
                    cefWebControl.FrameLoadEnd += OnFrameLoadEnd;
                    cefWebControl.LoadError += OnLoadError;
                    cefWebControl.ShowProgress += OnShowProgress;
                    cefWebControl.CloseProgress += OnCloseProgress;
                    // Legacy binding is switched on on the repository whose ResolveObject event
                    // OnResolveObject handles; that handler registers the two bound objects when
                    // the page asks for them by name.
                    cefWebControl.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
                    cefWebControl.JavascriptObjectRepository.ResolveObject += OnResolveObject;
                }

                // The named window element is added to the masking list and handed to the
                // screen-share masker once, here in the constructor.
                listOfElementsToMask.Add(eCommerceWFView);
                GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
                // Loaded adds the LoadError hook for the hosted control and subscribes to URI
                // updates, after the window tree exists.
                this.Loaded += OnECommerceViewLoaded;
            }

            // These two hooks are wired whether or not the browser is enabled, except after the
            // early return for a missing URI.
            Unloaded += OnECommerceViewUnloaded;
            Closing += OnWindowClosing;
        }

        /** Occurs when the ECommerce(WPF) window is loaded.*/
        private void OnECommerceViewLoaded(object sender, RoutedEventArgs e)
        {
            Logger.Instance().Info(LogKeyword + "ECommerce::ECommereceView_Loaded");
            // This runs after the constructor's wiring, so cefPlaceHolder already holds the host
            // that GetCurrentCEFObject looks for.
            RegisterWebBrowserEvents();
        }

        /// <summary>
        /// Returns the browser hosted in cefPlaceHolder, or null when CefWinWebControl reports a
        /// crash or the placeholder holds no WindowsFormsHost with a CefWinWebControl child.
        /// Callers treat null as "no browser" and skip their work.
        /// </summary>
        CefWinWebControl GetCurrentCEFObject()
        {
            CefWinWebControl m_CefWebBrowser = null;
            if (!CefWinWebControl.IsCrashed && cefPlaceHolder.Content != null && cefPlaceHolder.Content is WindowsFormsHost)
            {
                WindowsFormsHost windowHost = (WindowsFormsHost)cefPlaceHolder.Content;
                if (windowHost.Child != null && windowHost.Child is CefWinWebControl)
                {
                    m_CefWebBrowser = (CefWinWebControl)windowHost.Child;
                }
            }

            return m_CefWebBrowser;
        }

        ///<summary>Register events on browser.</summary> 
        private void RegisterWebBrowserEvents()
        {
            // Looks the control up through the placeholder instead of the field, so it gets
            // whatever control the host actually contains.
            CefWinWebControl m_CefWebBrowser = GetCurrentCEFObject();
            if (m_CefWebBrowser != null)
            {
                Logger.Instance().Info(LogKeyword + "ECommereceView::RegisterWebBrowserEvents - Register Events");
                m_CefWebBrowser.LoadError += OnLoadError;
            }

            // DataContext is the view model set in the constructor. Subscribing here lets later
            // URI changes be loaded into the browser through ECommerce_URIUpdatedEvent.
            if (this.DataContext != null)
            {
                (this.DataContext as ECommerceViewModel).URIUpdatedEvent += ECommerce_URIUpdatedEvent;
            }
        }

        ///<summary>URI updated event</summary>        
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ECommerce_URIUpdatedEvent(object sender, EventArgs e)
        {
            // The application dispatcher runs the reload on the UI thread, whatever thread raised
            // the event.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                CefWinWebControl m_CefWebBrowser = GetCurrentCEFObject();
                if (m_CefWebBrowser == null)
                {
                    return;
                }

                // A missing view model, URI or absolute URI leaves the current page in place
                // instead of loading an empty address.
                if (myViewModel == null || myViewModel.URI == null
                    || string.IsNullOrWhiteSpace(myViewModel.URI.AbsoluteUri))
                {
                    return;
                }

                // OnLoadError assigns the presenter's error URL to myViewModel.URI; this handler
                // is the code here that loads a changed URI into the browser.
                m_CefWebBrowser.Load(myViewModel.URI.AbsoluteUri);
            });
        }

    ///<summary>Unregister events on window.</summary> 
    private void OnECommerceViewUnloaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself first, so a second Unloaded does not run the teardown
            // again.
            this.Unloaded -= OnECommerceViewUnloaded;
            var windowHost = cefPlaceHolder.Content as WindowsFormsHost;
            if (windowHost != null)
            {
                // The as cast gives null for any other child, and UnregisterWebBrowserEvents does
                // nothing for null.
                this.UnregisterWebBrowserEvents(windowHost.Child as CefWinWebControl);
            }

            // Disposal follows unhooking, so no browser event reaches these handlers after
            // disposal starts.
            cefPlaceHolder.DisposeCefContentControl(); //This will call the dispose method for the host inside contentcontrol. 
        }

        /// <summary>
        /// CefSharp raises this when page script asks to bind an object that is not registered yet.
        /// Each of the two known names gets its own object; any other name is left unregistered.
        /// </summary>
        private void OnResolveObject(object sender, CefSharp.Event.JavascriptBindingEventArgs e)
        {
            CefSharp.IJavascriptObjectRepository repository = e.ObjectRepository;

            // object passed from HTML5 app in CEF used to request a native function
            if (e.ObjectName == "EmbeddedShell")
            {
                // EmbeddedShell wraps the native interaction delegate, so page calls reach
                // GetDataDelegates and the action handlers through it.
                repository.Register("EmbeddedShell", new AsyncBoundObject(myNativeInteractionDelegate));
            }

            if (e.ObjectName == REGISTER_JS_OBJECT_NAME)
            {
                /*
                 * Set NameConvertor to null so that the function is invoked in the same case as in the Cef Object...
                 * else the first letter of the function name is made to lower case by the CefSharp C#
                 */
                repository.NameConverter = null;
                // JSBoundObject receives the window, the browser and the view model. The page
                // handlers attached in OnFrameLoadEnd, such as interop.ttdDone(), call into it.
                repository.Register(REGISTER_JS_OBJECT_NAME, new JSBoundObject(this, this.cefWebControl, myViewModel));
            }
        }

        ///<summary>Width of window.</summary>
        public double WindowWidth
        {
            // Each of these wrappers reads and writes the matching dependency property, so XAML
            // bindings and code share one value.
            get { return (double)GetValue(WindowWidthProperty); }
            set { SetValue(WindowWidthProperty, value); }
        }

        ///<summary>Height of window.</summary>
        public double WindowHeight
        {
            get { return (double)GetValue(WindowHeightProperty); }
            set { SetValue(WindowHeightProperty, value); }
        }

        ///<summary>Width of content.</summary>
        public double ContentControlWidth
        {
            get { return (double)GetValue(ContentControlWidthProperty); }
            set { SetValue(ContentControlWidthProperty, value); }
        }

        ///<summary>Height of content.</summary>
        public double ContentControlHeight
        {
            get { return (double)GetValue(ContentControlHeightProperty); }
            set { SetValue(ContentControlHeightProperty, value); }
        }

        ///<summary>Indicates if the dialog is showing the phone purchase page.</summary>
        private bool IsPhonePurchaseScreen
        {
            // Reading this property also writes the result into the view model. OnWindowClosing
            // reads myViewModel.IsPhonePurchaseScreen, so it sees the value from the last time
            // OnDocumentReady evaluated this property. The comparison is ordinal and
            // case-sensitive.
            get
            {
                if (myViewModel != null)
                {
                    myViewModel.IsPhonePurchaseScreen = myWindowTitle.Equals("TurboTax Phone Purchase");
                }

                return myWindowTitle.Equals("TurboTax Phone Purchase");
            }
        }

        ///<summary>Indicates if the dialog is showing the payment choice page.</summary>
        private bool IsPhoneChoiceScreen
        {
            // Like IsPhonePurchaseScreen, a read stores the result in
            // myViewModel.IsPhoneChoiceScreen, and the comparison is exact and case-sensitive.
            get
            {
                if (myViewModel != null)
                {
                    myViewModel.IsPhoneChoiceScreen = myWindowTitle.Equals("TurboTax Payment Choice");
                }

                return myWindowTitle.Equals("TurboTax Payment Choice");
            }
        }

        /** <summary>Shows the user a warning message if they are about to leave without purchasing something in TurboTax Online.</summary>        */
        internal bool WantToNavigateWithoutPurchasing()
        {
            // The prompt goes through the command mediator. A Yes answer returns false, which
            // makes OnWindowClosing cancel the close; No, any other button, or a reply that is not
            // an AlertEventArgs returns true and lets the window close.
            AlertEventArgs alert = new AlertEventArgs(XAML_Resource.eCommerceView_nopurchasing_WarnPrompt, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            AlertEventArgs result = (Intuit.Dalvevik.Wte.Kernel.ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, alert)) as AlertEventArgs;

            if (result != null)
            {
                switch (result.Result)
                {
                    case System.Windows.Forms.DialogResult.Yes: return false;
                    case System.Windows.Forms.DialogResult.No:
                    default:
                        return true;
                }
            }

            return true;    //it should never get here
        }

        /**
        * Updates the page with dynamically acquired data.
        * @param browser
        */
        private void OnDocumentReady(CefWinWebControl browser)
        {
            // Runs for every non-empty title change. Any exception is logged and reported in the
            // background. The setter wrappers below catch their own errors, so one failed write
            // does not stop the writes after it.
            try
            {
                if (browser == null)
                {
                    LoggerUtil.CloudLoggingError(LogKeyword, "OnDocumentReady - Browser is null...returning");
                    return;
                }

                // All page writes below go to the main frame, while element lookups go through the
                // browser itself.
                IFrame frame = browser.GetMainFrame();
                // PhoneInfo is cleared on every ready page, so it stays null unless this page is
                // the phone purchase screen; OnWindowClosing uses null PhoneInfo to take the
                // online-purchase path.
                myViewModel.PhoneInfo = null;

                if (IsPhonePurchaseScreen)
                {
                    // A phone session starts each time the phone purchase title is seen;
                    // OnWindowClosing ends the session held in PhoneInfo.
                    myViewModel.PhoneInfo = myViewModel.Presenter.StartPhoneSession();
                    // The selector ID is appended to the state element IDs; for example, with an
                    // ID of "2" the select row is "ttax_stateSelectRow_2".
                    string selectId = myViewModel.GetStateSelectorId();

                    // The first item fills the unsuffixed fields. The state block applies only to
                    // ttdesktop and statedownload items.
                    if (myViewModel.PhoneInfo != null && myViewModel.PhoneInfo.Items != null
                        && myViewModel.PhoneInfo.Items.Count > 0 && myViewModel.PhoneInfo.Items[0] != null)
                    {
                        // State select.  pretty much supports showing the state dropdown
                        if (myViewModel.PhoneInfo.Items[0].ProductType == ProductType.ttdesktop
                            || ProductType.statedownload == myViewModel.PhoneInfo.Items[0].ProductType)
                        {
                            Task<string> selectRow = GetElementById("ttax_stateSelectRow_" + selectId, browser);
                            Task<string> staticRow = GetElementById("ttax_stateStaticRow", browser);
                            Task<string> selectList = GetElementById("ttax_stateSelect_" + selectId, browser);

                            // if the html page has these three elements....
                            if (selectRow != null && staticRow != null && selectList != null)
                            {
                                // With no state code, the static row is switched OFF and the
                                // dropdown switched ON. With a code, the static row shows the
                                // state name from the view model and the dropdown is preset to the
                                // code.
                                string state = myViewModel.PhoneInfo.Items[0].StateMCTCode;
                                if (string.IsNullOrEmpty(state))
                                {
                                    // Hide all entries and show the select drop down when the eCommerce doesn't return a state.
                                    SetAttribute("ttax_stateStaticRow", "class", "OFF", frame);
                                    SetAttribute($"ttax_stateSelectRow_{selectId}", "class", "ON", frame);
                                    SetAttribute($"ttax_stateSelect_{selectId}", "class", "ON", frame);
                                }
                                else
                                {
                                    // Hide the select and show the static when eCommerce returns a state.
                                    SetAttribute($"ttax_stateSelectRow_{selectId}", "class", "OFF", frame);
                                    SetAttribute("ttax_stateStaticRow", "class", "ON", frame);

                                    if (GetElementById("ttax_stateStatic", browser) != null)
                                    {
                                        string stateName = myViewModel.StateName(state);
                                        SetInnerText("ttax_stateStatic", stateName, frame);
                                    }

                                    // The dropdown value is the upper-cased code, so "ca" is set
                                    // as "CA".
                                    SetElementValue($"ttax_stateSelect_{selectId}", state.ToUpper(), frame);
                                }
                            }
                        }

                        // The confirmation number is written into the input only when the runtime
                        // is in debug mode.
                        if (RuntimeMode.IsInDebugMode() && GetElementById("ttax_ConfirmationInput", browser) != null)
                        {
                            SetElementValue("ttax_ConfirmationInput", myViewModel.PhoneInfo.Items[0].ConfirmationNumber, frame);
                        }

                        if (GetElementById("ttax_SerialNumber", browser) != null)
                        {
                            SetInnerText("ttax_SerialNumber", myViewModel.PhoneInfo.Items[0].SerialNumber, frame);
                        }

                        if (GetElementById("ttax_Price", browser) != null)
                        {
                            decimal price;
                            // A "$" is added only when Price parses as a decimal under the current
                            // culture: "49.99" shows as "$49.99", while a non-numeric price such
                            // as "TBD" is shown as is.
                            string currencyString = (decimal.TryParse(myViewModel.PhoneInfo.Items[0].Price, out price)) ? "$" : "";

                            // When FreeState is anything but "0" and the first item is ttdesktop,
                            // the price reads "0 (free state)", with the "$" added when the real
                            // price parses, instead of the item price.
                            if (!myViewModel.PhoneInfo.CommerceContext.FreeState.Equals("0") && myViewModel.PhoneInfo.Items[0].ProductType == ProductType.ttdesktop)
                            {
                                SetInnerText("ttax_Price", currencyString + "0 (free state)", frame);
                            }
                            else
                            {
                                SetInnerText("ttax_Price", currencyString + myViewModel.PhoneInfo.Items[0].Price, frame);
                            }
                        }

                        if (GetElementById("ttax_ProductDescription", browser) != null && myViewModel.PhoneInfo.Items[0].CommerceItem != null)
                        {
                            SetInnerText("ttax_ProductDescription", myViewModel.PhoneInfo.Items[0].CommerceItem.Description, frame);
                        }

                        if (GetElementById("ttax_ConfirmationText", browser) != null)
                        {
                            // The short description is placed inside a strong element as HTML,
                            // followed by the fixed label text.
                            SetInnerHTML("ttax_ConfirmationText", "<strong>" + myViewModel.PhoneInfo.Items[0].CommerceItem.ShortDescription + " Confirmation Number</strong>", frame);
                        }
                    }

                    // The second item's fields, the ones with the suffix 2, are filled only when
                    // there are exactly two items and the second one is not null.
                    if (myViewModel.PhoneInfo != null && myViewModel.PhoneInfo.Items != null && myViewModel.PhoneInfo.Items.Count == 2 && myViewModel.PhoneInfo.Items[1] != null)
                    {
                        if (myViewModel.PhoneInfo.Items[1].ProductType == ProductType.ttdesktop || ProductType.statedownload == myViewModel.PhoneInfo.Items[1].ProductType)
                        {
                            Task<string> selectRow2 = GetElementById("ttax_stateSelectRow2_" + selectId, browser);
                            Task<string> staticRow2 = GetElementById("ttax_stateStaticRow2", browser);
                            if ( selectRow2 != null && staticRow2 != null)
                            {
                                string state = myViewModel.PhoneInfo.Items[1].StateMCTCode;

                                if (string.IsNullOrEmpty(state))
                                {
                                    // Hide all entries and show the select drop down when the eCommerce doesn't return a state.
                                    SetAttribute("ttax_stateStaticRow2", "class", "OFF", frame);
                                    SetAttribute($"ttax_stateSelectRow2_{selectId}", "class", "ON", frame);
                                    SetAttribute($"ttax_stateSelect2_{selectId}", "class", "ON", frame);
                                }
                                else
                                {
                                    // Hide the select and show the static when eCommerce returns a state.
                                    SetAttribute($"ttax_stateSelectRow2_{selectId}", "class", "OFF", frame);
                                    SetAttribute("ttax_stateStaticRow2", "class", "ON", frame);
                                    // The state name is looked up before checking for the static
                                    // element, unlike the first-item branch, which looks it up
                                    // only when that element is found.
                                    string stateName = myViewModel.StateName(state);

                                    if (GetElementById("ttax_stateStatic2", browser) != null)
                                    {
                                        SetInnerText("ttax_stateStatic2", stateName, frame);
                                    }

                                    if (GetElementById($"ttax_stateSelect2_{selectId}", browser) != null)
                                    {
                                        SetElementValue($"ttax_stateSelect2_{selectId}", state.ToUpper(), frame);
                                    }
                                }
                            }
                        }

                        // The serial row is switched ON before its text is set, and the same is
                        // done for the price, description and confirmation rows below.
                        Task<string> serial2 = GetElementById("ttax_SerialNumber2", browser);
                        Task<string> serialRow2 = GetElementById("ttax_serial_row2", browser);
                        if (serial2 != null && serialRow2 != null)
                        {
                            SetAttribute("ttax_serial_row2", "class", "ON", frame);
                            SetInnerText("ttax_SerialNumber2", myViewModel.PhoneInfo.Items[1].SerialNumber, frame);
                        }

                        if (GetElementById("ttax_Price2", browser) != null)
                        {
                            if (GetElementById("ttax_price_row2", browser) != null)
                            {
                                SetAttribute("ttax_price_row2", "class", "ON", frame);
                            }

                            decimal price;
                            string currencyString = (decimal.TryParse(myViewModel.PhoneInfo.Items[1].Price, out price)) ? "$" : "";

                            // For the second item, the free-state text appears only when the first
                            // item is not ttdesktop and the second one is. For example, items
                            // statedownload then ttdesktop with FreeState "1" and price "30" show
                            // "$0 (free state)".
                            if (myViewModel.PhoneInfo.Items[0].ProductType != ProductType.ttdesktop
                                && myViewModel.PhoneInfo.Items[1].ProductType == ProductType.ttdesktop
                                && !myViewModel.PhoneInfo.CommerceContext.FreeState.Equals("0"))
                            {
                                SetInnerText("ttax_Price2", currencyString + "0 (free state)", frame);
                            }
                            else
                            {
                                SetInnerText("ttax_Price2", currencyString + myViewModel.PhoneInfo.Items[1].Price, frame);
                            }
                        }

                        Task<string> productDescription2 = GetElementById("ttax_ProductDescription2", browser);
                        Task<string> productDescriptionRow2 = GetElementById("ttax_description_row2", browser);
                        if (productDescription2 != null && productDescriptionRow2 != null)
                        {
                            SetAttribute("ttax_description_row2", "class", "ON", frame);

                            if (myViewModel.PhoneInfo.Items[1].CommerceItem != null)
                            {
                                SetInnerText("ttax_ProductDescription2", myViewModel.PhoneInfo.Items[1].CommerceItem.Description, frame);
                            }
                        }

                        if (GetElementById("ttax_confirmation_row2", browser) != null)
                        {
                            SetAttribute("ttax_confirmation_row2", "class", "ON", frame);
                        }

                        if (GetElementById("ttax_ConfirmationText2", browser) != null)
                        {
                            SetInnerHTML("ttax_ConfirmationText2", "<strong>" + myViewModel.PhoneInfo.Items[1].CommerceItem.ShortDescription + " Confirmation Number</strong>", frame);
                        }
                    }

                    // The phone number and hours are filled on every phone purchase page, however
                    // many items there are.
                    if (GetElementById("ttax_PhoneNumber", browser) != null)
                    {
                        SetInnerText("ttax_PhoneNumber", myViewModel.PhoneInfo.PhoneNumber, frame);
                    }

                    if (GetElementById("ttax_PhoneHours", browser) != null)
                    {
                        // Each newline in the hours becomes the two characters backslash and n
                        // before the text is passed to SetInnerText.
                        SetInnerText("ttax_PhoneHours", myViewModel.PhoneInfo.Hours.Replace("\n", "\\n"), frame);
                    }
                }

                // On the payment choice screen, the page's hideReentitlement function runs when
                // the presenter does not offer reentitlement.
                if (IsPhoneChoiceScreen && !myViewModel.Presenter.OfferReentitlement)
                {
                    // hide the fix this problem and re enter link
                    frame.ExecuteJavaScriptAsync("window.hideReentitlement();");
                }

                if (myViewModel.Presenter != null && IsPhoneChoiceScreen)
                {
                    // Audit-defense items, alone or together with state e-file, make the page
                    // switch its pay-help content through changePayHelpContentforAD.
                    if (EntitlementPresenter.IsAuditDefense(myViewModel.Presenter.Items) || EntitlementPresenter.IsStateEfileAndAuditDefense(myViewModel.Presenter.Items))
                    {
                        frame.ExecuteJavaScriptAsync("window.changePayHelpContentforAD();");
                    }
                }

                if (myViewModel.PurchasePageUrls != null)
                {
                    // Every ready page adds its frame URL, so a page whose title changes twice is
                    // recorded twice.
                    myViewModel.PurchasePageUrls.Add(new Uri(frame.Url));
                }
            }
            catch (Exception e)
            {
                LoggerUtil.CloudLoggingError(LogKeyword, "Error on document ready Interop JavaScript object.\n" + e);
                SendErrorReportInBackground(e);
            }
        }

        /// <summary>
        /// Determines response when user closes window.
        /// If response DiaglogResult from backstage is true then do nothing.
        /// Else determine response from eCommerce.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Checks run in order: no view model, unfinished phone purchase, progress in flight,
            // and finally the purchase result when DialogResult is not already true. The phone
            // session is ended only when none of the earlier checks cancels the close.
            try
            {
                LoggerUtil.CloudLoggingInfo(LogKeyword, "Determine eCommerce response to check entitled products triggered");
                // With no view model, as when the browser is disabled, the window closes with no
                // result and no phone session to end.
                if (myViewModel == null)
                {
                    return;
                }

                // On an unfinished phone purchase the user is asked; a Yes answer to the prompt
                // keeps the window open.
                if (myViewModel.PhoneInfo != null && myViewModel.IsPhonePurchaseScreen && !myViewModel.IsPhoneEntitlementSucceeded && !WantToNavigateWithoutPurchasing()) //No Purchase done with PhoneEntitlement
                {
                    e.Cancel = true;
                    return;
                }

                // While the page shows progress, closing is cancelled without a prompt until
                // OnCloseProgress sets the flag back to true.
                if (!myAllowClose)
                {
                    e.Cancel = true;
                    LoggerUtil.CloudLoggingInfo(LogKeyword, "Determine eCommerce response to check entitled products completed");
                    return;
                }

                // The sender is this window, because the handler is subscribed only to its own
                // Closing event.
                ECommerceWFView ecommerceView = (ECommerceWFView)sender;

                // A DialogResult that is already true skips the purchase check and the result
                // assignment entirely.
                if (ecommerceView.DialogResult == null || !(bool)ecommerceView.DialogResult)
                {
                    // Closing an EasyStep purchase without a true result publishes a close-button
                    // click metric first.
                    if (myViewModel.Presenter.Items.Count > 0 && myViewModel.Presenter.Items[0].GetProductType == ProductType.EasyStep) //TTL product type is easystep
                    {
                        TTLiveItemClick ttlItemPanelClick = new TTLiveItemClick()
                        {
                            ItemCategory = ItemCategory.EasyStep.ToString(),
                            ItemType = "TTLive Purchase Window",
                            ItemName = "Close Button",
                            TimeStamp = DateTime.Now.ToString()
                        };
                        Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(ttlItemPanelClick) { SendToSplunk = true });
                    }

                    // Determine whether or not we have fulfilled the element purchase
                    bool success = false;

                    // For phone purchases return false since we push the user back into the app to finish the purchase.
                    if (myViewModel.PhoneInfo != null)
                    {
                        // Phone purchases take the view model's success flag directly; no order
                        // lookup is made.
                        success = myViewModel.IsPhoneEntitlementSucceeded;
                    }
                    else
                    {
                        try
                        {
                            // The feature flag defaults to false. When it is on, upgrade items
                            // skip the special branch and go through ContainsEntitlement like
                            // other items.
                            bool upgradeLicenceContingencyKillSwitch = Pmcs.Pmcs.FeatureState("upgradeLicenseContingency", false);// if PMCS kill switch is ON to remove Pmcs Contingency.
                            // Indexing item zero of an empty list throws; the catch below then
                            // leaves success false.
                            if (myViewModel.EntitlementPresenter.Items[0].GetProductType == ProductType.Upgrade && !upgradeLicenceContingencyKillSwitch)
                            {
                                if (purchaseOrderConfirmation != null && purchaseOrderConfirmation.entitledProducts != null)
                                {
                                    // Handling upgrade licence if user has clicked on keep my current licence or upgrade licence
                                    myViewModel.HandleUpgradeFlow();
                                    // Without a confirmation that lists entitled products,
                                    // HandleUpgradeFlow is not called and success stays false.
                                    success = true; // if upgrade license contigency fails the below code will fail to execute 
                                }
                            }
                            else
                            {
                                // ContainsEntitlement receives the merged result of both detail
                                // lookups built by GetPurchasedItemDetails.
                                success = myViewModel.Presenter.ContainsEntitlement(GetPurchasedItemDetails());
                            }
                        }
                        catch (Exception ex)
                        {
                            LoggerUtil.CloudLoggingError(LogKeyword, "Invalid Order Response from the orchestration service" + ex);
                            success = false;
                        }
                    }
                    // This check is needed to prevent DataCannotBeNullException
                    if (ecommerceView.IsVisible || myViewModel.IsPhoneEntitlementSucceeded)
                    {
                        // The result is set only on the two conditions in the check above;
                        // otherwise DialogResult keeps its current value.
                        ecommerceView.DialogResult = success;
                    }
                }

                // The phone session started in OnDocumentReady is ended here, including when
                // DialogResult was already true.
                if (myViewModel.PhoneInfo != null)
                {
                    myViewModel.Presenter.EndPhoneSession(myViewModel.PhoneInfo);
                }
                LoggerUtil.CloudLoggingInfo(LogKeyword, "Determine eCommerce response to check entitled products completed");
            }
            catch (Exception ex)
            {
                // Any failure here is only logged, and the close goes ahead unless it was
                // cancelled earlier.
                LoggerUtil.CloudLoggingError(LogKeyword, "Error on Determine eCommerce response.\n" + ex);
            }
        }

        /// <summary>
        /// Creates an empty response when given null, which is why the parameter is passed by ref.
        /// It adds items only when a confirmation with order details exists, looking them up by
        /// order ID, account ID and the view model's alternate credential.
        /// </summary>
        private void GetPurchasedItemDetailsByOrderId(ref OrderResponse orderResponse)
        {
            if (orderResponse == null)
            {
                orderResponse = new OrderResponse();
            }

            if (purchaseOrderConfirmation == null || myViewModel == null)
            {
                return;
            }

            ECommerceOrderDetails orderDetails = purchaseOrderConfirmation.orderDetails;

            if (orderDetails != null)
            {
                LoggerUtil.CloudLoggingInfo(LogKeyword, "Get Entitled Product Details by OrderID");
                OrderResponse response = myViewModel.GetEntitledProductDetails(
                    orderDetails.orderID,
                    orderDetails.accountID,
                    myViewModel.GetAlternateEntitlementCredential());

                if (response != null)
                {
                    // Both lookups assign type, so when both return a response the entitlement-ID
                    // lookup, which runs second, sets the final type.
                    orderResponse.type = response.type;
                    if (response.billingAddress != null)
                    {
                        // The billing address comes only from this lookup and only when the
                        // service returned one.
                        orderResponse.billingAddress = response.billingAddress;
                    }

                    // The item list is created on first use, so both lookups append to the same
                    // list.
                    if (orderResponse.entitledItems == null)
                    {
                        orderResponse.entitledItems = new List<LineItem>();
                    }

                    orderResponse.entitledItems.AddRange(response.entitledItems);
                }
            }
        }

        /// <summary>
        /// Builds one request from the confirmation's entitled products, split into account
        /// products and guest products by account ID, and appends the returned items to the shared
        /// response.
        /// </summary>
        private void GetPurchasedItemDetailsByEntitlementIDs(ref OrderResponse orderResponse)
        {
            if (orderResponse == null)
            {
                orderResponse = new OrderResponse();
            }

            if (purchaseOrderConfirmation == null || myViewModel == null)
            {
                return;
            }

            List<EntitledProduct> entitledProducts = purchaseOrderConfirmation.entitledProducts;
            if (entitledProducts != null && entitledProducts.Any())
            {
                LoggerUtil.CloudLoggingInfo(LogKeyword, "Get Entitled Product Details by EntitledProductIDs");
                EntitledProductDetailsRequest entitledProductDetailsRequest = new EntitledProductDetailsRequest();

                // OII User
                IEnumerable<EntitledProduct> oiiUserEntitlements = entitledProducts.ToList().Where(o => o.accountID != null && !o.accountID.StartsWith(GUEST_USER_ACCOUNT_PREFIX));
                // All non-guest IDs are sent under the first non-guest product's account ID. For
                // example, products acctA:1, guest_x:2 and null:3 give account acctA with IDs 1,
                // and guest IDs 2 and 3. StartsWith here is case-sensitive.
                if (oiiUserEntitlements != null && oiiUserEntitlements.Any())
                {
                    LoggerUtil.CloudLoggingInfo(LogKeyword, "Get OII User's Entitled Product Details by EntitledProductIDs");
                    entitledProductDetailsRequest.accountEntitledProducts = new AccountEntitledProducts()
                    {
                        accountID = oiiUserEntitlements.FirstOrDefault().accountID,
                        entitlementIDs = oiiUserEntitlements.Select(o => o.entitledProductID).ToList()
                    };
                }

                // Guest User
                IEnumerable<EntitledProduct> guestUserEntitlements = entitledProducts.ToList().Where(o => o.accountID == null || o.accountID.StartsWith(GUEST_USER_ACCOUNT_PREFIX));
                if (guestUserEntitlements != null && guestUserEntitlements.Any())
                {
                    LoggerUtil.CloudLoggingInfo(LogKeyword, "Get Guest User's Entitled Product Details by EntitledProductIDs");
                    // The guest part uses the alternate credential of the first guest product for
                    // every guest entitlement ID.
                    entitledProductDetailsRequest.alternateEntitledProducts = new AlternateEntitledProducts()
                    {
                        alternateEntitlementCredential = guestUserEntitlements.FirstOrDefault().alternateEntitlementCredential,
                        entitlementIDs = guestUserEntitlements.Select(o => o.entitledProductID).ToList()
                    };
                }

                // Either part of the request stays null when no product falls into it; both parts
                // go in a single call.
                OrderResponse response = myViewModel.GetEntitledProductDetails(entitledProductDetailsRequest);
                if (response != null)
                {
                    orderResponse.type = response.type;
                    if (orderResponse.entitledItems == null)
                    {
                        orderResponse.entitledItems = new List<LineItem>();
                    }

                    orderResponse.entitledItems.AddRange(response.entitledItems);
                }
            }
        }

        private OrderResponse GetPurchasedItemDetails()
        {
            // The order-ID lookup runs before the entitlement-ID lookup; this order decides which
            // response type is kept.
            OrderResponse orderResponse = new OrderResponse();
            this.GetPurchasedItemDetailsByOrderId(ref orderResponse);
            this.GetPurchasedItemDetailsByEntitlementIDs(ref orderResponse);
            return orderResponse;
        }

        ///<summary>Clears cef cookies that expire after each new session.</summary>
        private void ClearCefCookies()
        {
            try
            {
                // Nothing is done until Cef is initialized. Empty URL and cookie name ask the
                // global cookie manager to delete all cookies.
                if (CefSharp.Cef.IsInitialized)
                {
                    LoggerUtil.CloudLoggingInfo(LogKeyword, "Cleaning cef cookies");
                    CefSharp.Cef.GetGlobalCookieManager().DeleteCookies(string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                // A failure while clearing is logged and the constructor carries on loading the
                // page.
                LoggerUtil.CloudLoggingError(LogKeyword, $"Error on cleaning cef cookies{ex}");
            }
        }

        ///<summary>Unregister events on window.</summary> 
        private void UnregisterWebBrowserEvents(CefWinWebControl cefWebControl = null)
        {
            // The default of null makes the call do nothing; otherwise the constructor's page
            // handlers are detached, and the repository hook only when the repository exists.
            try
            {
                if (cefWebControl != null)
                {
                    cefWebControl.FrameLoadEnd -= OnFrameLoadEnd;
                    cefWebControl.TitleChanged -= OnTitleChanged;
                    cefWebControl.ShowProgress -= OnShowProgress;
                    cefWebControl.CloseProgress -= OnCloseProgress;
                    if (cefWebControl.JavascriptObjectRepository != null)
                    {
                        cefWebControl.JavascriptObjectRepository.ResolveObject -= OnResolveObject;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(LogKeyword, $"Error on unregister WebControl events{ex}"); ;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // base.OnClosing raises the Closing event, so OnWindowClosing runs from this call;
            // removing it would skip that handler.
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // base.OnClosed raises the Closed event for any subscribers.
            base.OnClosed(e);
        }

        ///<summary>Obtains the entitlement response.</summary> 
        internal EntitlementResponse GetResponse()
        {
            // myViewModel is null when the browser is disabled, so callers may use this only after
            // a browser-enabled construction; otherwise it throws.
            return myViewModel.Response;
        }

        ///<summary>Obtains the entitlement presenter.</summary> 
        internal EntitlementPresenter GetPresenter()
        {
            // Same precondition as GetResponse: a null view model makes this throw.
            return myViewModel.Presenter;
        }

        ///<summary>Binds the script objects and page events once a frame has loaded.</summary> 
        private void OnFrameLoadEnd(object sender, CefSharp.FrameLoadEndEventArgs e)
        {
            // Runs for every frame that finishes loading, so the bind and event scripts are sent
            // again on each load.
            try
            {
                LoggerUtil.CloudLoggingInfo(LogKeyword, "OnFrameLoadEnd event is triggered");

                // An empty or relative URL makes this constructor throw; the catch then logs it
                // and skips the bindings for that frame.
                var uri = new Uri(e.Url);
                // resolve focus issues when Cef 65 was upgraded
                if (uri.Host != null && uri.Host.Equals(myViewModel.URI.Host))
                {
                    // Focus is cleared on the UI thread only for frames from the view model's own
                    // host.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        Keyboard.ClearFocus();
                    });
                }

                // Asking the page to bind both names triggers OnResolveObject, which registers the
                // matching objects. These names must stay equal to REGISTER_JS_OBJECT_NAME and
                // "EmbeddedShell".
                e.Frame.ExecuteJavaScriptAsync("CefSharp.BindObjectAsync(\"interop\")");
                e.Frame.ExecuteJavaScriptAsync("CefSharp.BindObjectAsync(\"EmbeddedShell\")");
                // Each script links a page element ID to an interop method, so page controls such
                // as ttax_Close call into JSBoundObject.
                e.Frame.ExecuteJavaScriptAsync(CefWinExtensions.GetAddEventScript("ttdDone", "interop.ttdDone()"));
                e.Frame.ExecuteJavaScriptAsync(CefWinExtensions.GetAddEventScript("ttax_ContinueOnlinePurchase", "interop.ttax_ContinueOnlinePurchase()"));
                e.Frame.ExecuteJavaScriptAsync(CefWinExtensions.GetAddEventScript("ttax_OnlineReentitle", "interop.ttax_OnlineReentitle()"));
                e.Frame.ExecuteJavaScriptAsync(CefWinExtensions.GetAddEventScript("ttax_Close", "interop.ttax_Close()"));
                e.Frame.ExecuteJavaScriptAsync(CefWinExtensions.GetAddEventScript("ttax_CompletePhonePurchase", "interop.ttax_CompletePhonePurchase()"));
                
                // Only main-frame loads stop the timer, and nothing is published when Stop returns
                // -1.
                if (e.Frame.IsMain)
                {
                    long time = PerformanceTracking.Stop(trackingId);
                    if (time != -1)
                    {
                        Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(new PerformanceMetrics(trackingId, time)) { SendToSplunk = true });
                    }
                }

                LoggerUtil.CloudLoggingInfo(LogKeyword, "OnFrameLoadEnd event is completed");
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(LogKeyword, $"Error on OnFrameLoadEnd event triggered{ex}");
            }
        }

        ///<summary>Obtains Dialog title from html title.</summary>
        private void OnTitleChanged(object sender, CefSharp.TitleChangedEventArgs e)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo(LogKeyword, "TitleChange event triggered");

                // The title is stored before the empty check, so an empty title still clears the
                // phone-screen checks for later reads.
                myWindowTitle = e.Title.ToString();

                if (sender is CefWinWebControl && !string.IsNullOrEmpty(e.Title.ToString()))   //TitleChanged event gets triggered multiple times.
                {
                    // The page is filled only for a non-empty title raised by the browser control
                    // itself.
                    OnDocumentReady(sender as CefWinWebControl);
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(LogKeyword, $"Error on TitleChange event triggered{ex}");
            }
        }

        ///<summary>Allows the eCommerce window to close once the progress has ended.</summary>
        private void OnCloseProgress(object sender, RoutedEventArgs e)
        {
            // Pairs with OnShowProgress: while the flag is false, OnWindowClosing cancels every
            // close.
            myAllowClose = true;
        }

        ///<summary>Prevents the eCommerce window from closing while progress is shown.</summary>
        private void OnShowProgress(object sender, RoutedEventArgs e)
        {
            // Set while the page shows progress, so the user cannot close the window
            // mid-operation.
            myAllowClose = false;
        }

        ///<summary>Navigates to error page on cef load error.</summary>
        private void OnLoadError(object sender, CefSharp.LoadErrorEventArgs e)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo(LogKeyword, "LoadError of ECommerce View");
                // Nothing is done unless there are event arguments, a frame with a non-blank URL
                // and a view model.
                if (e != null && e.Frame != null && !string.IsNullOrWhiteSpace(e.Frame.Url) && myViewModel != null)
                {
                    LoggerUtil.CloudLoggingError(LogKeyword, "Cef Error Code on load Url(" + e.Frame.Url + ") is " + e.ErrorCode);

                    if (sender is CefWebControl && e.ErrorCode != CefErrorCode.None)
                    {
                        // Only a real error code from a CefWebControl sender moves the view model
                        // URI to the presenter's error URL.
                        myViewModel.URI = new Uri(myViewModel.Presenter.NavigateErrorURL);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(LogKeyword, $"Error on LoadError of ECommerce View{ex}");
            }
        }

        /// <summary>
        /// Send error report in background
        /// </summary>
        private void SendErrorReportInBackground(Exception ex)
        {
            // The same text serves as the report payload and as the Feature value in the report
            // settings.
            string payload = "ECommercePurchaseWF";
            Dictionary<string, string> confirmationConfig = new Dictionary<string, string>
            {
                { "BackgroundException", "True" },
                { "Feature",  payload}
            };
            // Sent in the background so the page writes in OnDocumentReady can go on after a
            // failure.
            ProblemReporterService.Instance.SendReportInBackground(this, ex, payload, confirmationConfig, false);
        }

        /// <summary>
        /// Set InnerHTML to update in Objects in WebPage from WebBrowser
        /// </summary>
        /// <param name="elementId"></param>
        /// <param name="innerHTML"></param>
        /// <param name="frame"></param>
        private void SetInnerHTML(string elementId, string innerHTML, IFrame frame)
        {
            try
            {
                // Any script failure is logged and reported instead of thrown, so the caller
                // continues with its next write.
                CefWinExtensions.SetInnerHTML(elementId, innerHTML, frame);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(LogKeyword + $"SetInnerHTML - Error on set innerhtml", ex);
                SendErrorReportInBackground(ex);
            }
        }

        /// <summary>
        /// Set innerText to update in Objects in WebPage from WebBrowser
        /// </summary>
        /// <param name="elementId"></param>
        /// <param name="innerText"></param>
        /// <param name="frame"></param>
        private void SetInnerText(string elementId, string innerText, IFrame frame)
        {
            try
            {
                // Errors are caught here so a missing or failing element does not end
                // OnDocumentReady.
                CefWinExtensions.SetInnerText(elementId, innerText, frame);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(LogKeyword + $"SetInnerText - Error on set innertext", ex);
                SendErrorReportInBackground(ex);
            }
        }

        /// <summary>
        /// Sets Attribute for Objects in WebPage from WebBrowser
        /// </summary>
        /// <param name="elementId"></param>
        /// <param name="className"></param>
        /// <param name="classValue"></param>
        /// <param name="frame"></param>
        private void SetAttribute(string elementId, string className, string classValue, IFrame frame)
        {
            try
            {
                // Despite the parameter names, callers pass the attribute name, here "class", and
                // its value, such as ON or OFF.
                CefWinExtensions.SetAttribute(elementId, className, classValue, frame);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(LogKeyword + $"SetAttribute - Error on set attribute", ex);
                SendErrorReportInBackground(ex);
            }
        }

        /// <summary>
        /// Sets Element value for Objects in WebPage from WebBrowser
        /// </summary>
        /// <param name="elementId"></param>
        /// <param name="elementValue"></param>
        /// <param name="frame"></param>
        private void SetElementValue(string elementId, string elementValue, IFrame frame)
        {
            try
            {
                // Errors are logged and reported here instead of reaching the caller.
                CefWinExtensions.SetElementValue(elementId, elementValue, frame);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(LogKeyword + $"SetElementValue - Error on set element value", ex);
                SendErrorReportInBackground(ex);
            }
        }

        /// <summary>
        /// Gets cookies of Objects in WebPage from WebBrowser
        /// </summary>
        /// <param name="browser"></param>
        /// <returns></returns>
        private async Task<string> GetBrowserCookies(CefSharp.WinForms.ChromiumWebBrowser browser)
        {
            // The script returns document.cookie, so the task's result holds the cookie text the
            // page can read.
            string getElementByIdScript = "(function() { return  document.cookie; })();";

            return await browser.GetTaskResult(getElementByIdScript);
        }

        /// <summary>
        /// Gets Element by id of Objects in WebPage from WebBrowser
        /// </summary>
        /// <param name="elementId"></param>
        /// <param name="browser"></param>
        /// <returns></returns>
        private async Task<string> GetElementById(string elementId, CefSharp.WinForms.ChromiumWebBrowser browser)
        {
            // Returns the extension's task directly; the callers in OnDocumentReady check the task
            // object itself and never read its string result.
            return await CefWinExtensions.GetElementById(elementId, browser);
        }
    }
}
