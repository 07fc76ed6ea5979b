/*
 * Hosts a CefSharp browser in a WPF window that shows a purchase page, links the page's script to
 * native code and reports whether the purchase entitled the user. A config flag is read first.
 * Only when it is true does the constructor build the view model, bind the browser address to its
 * URI and map page action names to handlers. After each frame load the page is asked to bind the
 * "interop" and "EmbeddedShell" objects, which OnResolveObject registers on demand. Each non-empty
 * title change runs OnDocumentReady to fill phone-purchase fields, and OnWindowClosing uses the
 * stored order confirmation or phone session state to set DialogResult before cleanup on unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WRForms = System.Windows.Forms;
using CefSharp;
using CefSharp.Event;
using CefSharp.JavascriptBinding;
using CefSharp.Wpf;
using Intuit.AppShell.Native.ResponseModel;
using Intuit.AppShell.Native.WindowsAppShell;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using CefExtensions = Intuit.Dalvevik.Map.UI.WinForm.CefWinExtensions;
using Intuit.Dalvevik.Wte.Service.Analytics.TTLive;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel;
using Intuit.Dalvevik.Wte.Service.NativeAppShell;
using Intuit.Dalvevik.Wte.Service.Pmcs;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Newtonsoft.Json;
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare;
using Intuit.Dalvevik.Wte.Kernel;
using System.Threading.Tasks;
using Intuit.Dalvevik.Wte.Kernel.Config;
using System.ComponentModel;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF
{
    /// <summary>
    /// Interaction logic for ECommerceView.xaml
    /// </summary>
    public partial class ECommerceView : Window
    {
        /// <summary>
        /// Config key read once in the constructor, with true as its default. When the value is
        /// false no browser or view model is created, so myViewModel stays null and OnWindowClosing
        /// returns at once.
        /// </summary>
        private const string cefEnabledKey = "Intuit.Dalvevik.Wte.Service.CefEnabled";
        /// <summary>
        /// Default for the WindowWidth dependency property.
        /// </summary>
        private const double DEFAULT_WINDOW_WIDTH = 1000d;
        private const double DEFAULT_WINDOW_HEIGHT = 775d;
        /// <summary>
        /// Default browser size, used when the constructor creates the browser. It is 20 narrower
        /// (1000 - 980) and 40 shorter (775 - 735) than the default window size.
        /// </summary>
        private const double DEFAULT_CEF_CONTENT_WIDTH = 980d;
        private const double DEFAULT_CEF_CONTENT_HEIGHT = 735d;
        /// <summary>
        /// Action names the page sends through the native interaction delegate. The constructor
        /// maps both PURCHASE_COMPLETE and ENTITLED_PRODUCT_DOWNLOAD to
        /// doActionStatePurchaseComplete.
        /// </summary>
        private const string DO_ACTION_PURCHASE_COMPLETE = "PURCHASE_COMPLETE";
        private const string DO_ACTION_ENTITLED_PRODUCT_DOWNLOAD = "ENTITLED_PRODUCT_DOWNLOAD";
        private const string DO_ACTION_CLOSE_WINDOW = "CLOSE_WINDOW";
        /// <summary>
        /// Name used to register the JSBoundObject in OnResolveObject. OnFrameLoadEnd writes the
        /// same name literally in its scripts, so a change here must also be made there.
        /// </summary>
        private const string REGISTER_JS_OBJECT_NAME = "interop";
        /// <summary>
        /// An entitlement whose accountID starts with this prefix, or has no accountID, is treated
        /// as a guest entitlement and is looked up by its alternate credential instead of by
        /// account.
        /// </summary>
        private const string GUEST_USER_ACCOUNT_PREFIX = "guest_";

        /// <summary>
        /// Copy of the config flag; it decides whether the constructor builds any of the browser
        /// side.
        /// </summary>
        private bool cefEnabled;
        private ECommerceViewModel myViewModel;
        /// <summary>
        /// Set by doActionStatePurchaseComplete and read when the window closes. Null means no
        /// confirmation arrived or it could not be deserialized, and upgrade purchases then count
        /// as not entitled.
        /// </summary>
        private OrderConfirmation purchaseOrderConfirmation;
        private NativeInteractionDelegate myNativeInteractionDelegate;
        /// <summary>
        /// Maps a page action name to its handler; the constructor hands this to the native
        /// interaction delegate.
        /// </summary>
        private Dictionary<string, Action<Dictionary<string, object>>> doActionDelegates;
        private CefWebControl cefWebControl;
        /// <summary>
        /// Set to false by ShowProgress and back to true by CloseProgress. While it is false,
        /// OnWindowClosing cancels every close.
        /// </summary>
        private bool myAllowClose = true;
        /// <summary>
        /// Last browser title seen by OnTitleChanged. The two screen properties compare it with
        /// fixed titles to tell which screen the page shows.
        /// </summary>
        private string myWindowTitle = string.Empty;
        /// <summary>
        /// Elements hidden from screen sharing. Filled only on the browser path and unmasked again
        /// on unload.
        /// </summary>
        private List<UIElement> listOfElementsToMask = new List<UIElement>();

        #region DependencyProperty registrations

        /// <summary>
        /// Window width dependency property; it defaults to DEFAULT_WINDOW_WIDTH.
        /// </summary>
        public static readonly DependencyProperty WindowWidthProperty = DependencyProperty.Register(
        "WindowWidth", typeof(double), typeof(ECommerceView), new PropertyMetadata(DEFAULT_WINDOW_WIDTH));
        public double WindowWidth
        {
            get { return (double)GetValue(WindowWidthProperty); }
            set { SetValue(WindowWidthProperty, value); }
        }

        public static readonly DependencyProperty WindowHeightProperty = DependencyProperty.Register(
            "WindowHeight", typeof(double), typeof(ECommerceView), new PropertyMetadata(DEFAULT_WINDOW_HEIGHT));
        public double WindowHeight
        {
            get { return (double)GetValue(WindowHeightProperty); }
            set { SetValue(WindowHeightProperty, value); }
        }

        /// <summary>
        /// The constructor copies this value into the browser's Width when it creates the browser.
        /// Later changes to the property do not resize the browser.
        /// </summary>
        public static readonly DependencyProperty ContentControlWidthProperty = DependencyProperty.Register(
        "ContentControlWidth", typeof(double), typeof(ECommerceView), new PropertyMetadata(DEFAULT_CEF_CONTENT_WIDTH));
        public double ContentControlWidth
        {
            get { return (double)GetValue(ContentControlWidthProperty); }
            set { SetValue(ContentControlWidthProperty, value); }
        }

        public static readonly DependencyProperty ContentControlHeightProperty = DependencyProperty.Register(
            "ContentControlHeight", typeof(double), typeof(ECommerceView), new PropertyMetadata(DEFAULT_CEF_CONTENT_HEIGHT));
        public double ContentControlHeight
        {
            get { return (double)GetValue(ContentControlHeightProperty); }
            set { SetValue(ContentControlHeightProperty, value); }
        }

        #endregion

        /// <summary>
        /// Builds the window for the given commerce items. The items go to the view model only on
        /// the browser path. Whether or not the browser is enabled, the Unloaded and Closing
        /// handlers are always attached.
        /// </summary>
        public ECommerceView(IList<ICommerceItem> items)
        {
            IBaseConfiguration configuration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            cefEnabled = configuration.GetBoolean(cefEnabledKey, true);
            InitializeComponent();
            if (cefEnabled)
            {
                // Clears cookies before the browser is created, so the new page does not start
                // with cookies left from an earlier window. Unloading clears them again.
                ClearCefCookies();
                myViewModel = new ECommerceViewModel(items);
                // Initializes the view model before the URI binding is set up; the browser's
                // address comes from the binding.
                myViewModel.Initialize();
                cefWebControl = new CefWebControl { Width = ContentControlWidth, Height = ContentControlHeight };
                // One-way binding from the view model's URI to the browser address. Each
                // PropertyChanged for URI makes the browser navigate, and OnLoadError relies on
                // this when it assigns the error page URI.
                Binding uriBinding = new Binding
                {
                    Source = myViewModel,
                    Path = new PropertyPath("URI"),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                // Applies the URI binding to the browser's Address property.
                BindingOperations.SetBinding(cefWebControl, ChromiumWebBrowser.AddressProperty, uriBinding);
                // OnPurchaseViewUnloaded later casts this content back to CefWebControl to detach
                // the browser events.
                cefPlaceHolder.Content = cefWebControl;
                DataContext = myViewModel;
                if (cefWebControl != null)
                {
                    // Page "getData" requests are sent to GetDataDelegates, and "doAction"
                    // requests are looked up by name in the dictionary built below.
                    myNativeInteractionDelegate = new NativeInteractionDelegate("ECommercePurchase", true);
                    myNativeInteractionDelegate.SetGetDataDelegate(GetDataDelegates);
                    doActionDelegates = new Dictionary<string, Action<Dictionary<string, object>>>();
                    doActionDelegates.Add(DO_ACTION_PURCHASE_COMPLETE, doActionStatePurchaseComplete);
                    doActionDelegates.Add(DO_ACTION_ENTITLED_PRODUCT_DOWNLOAD, doActionStatePurchaseComplete);
                    doActionDelegates.Add(DO_ACTION_CLOSE_WINDOW, doActionCloseWindow);
                    myNativeInteractionDelegate.SetDoActionDelegates(doActionDelegates);
                    // Each title change drives OnDocumentReady, and the progress events toggle
                    // myAllowClose.
                    cefWebControl.TitleChanged += OnTitleChanged;
                    cefWebControl.FrameLoadEnd += OnFrameLoadEnd;
                    cefWebControl.LoadError += OnLoadError;
                    cefWebControl.ShowProgress += OnShowProgress;
                    cefWebControl.CloseProgress += OnCloseProgress;
                    cefWebControl.JavascriptObjectRepository.Settings.LegacyBindingEnabled = true;
                    // ResolveObject is raised when the page asks to bind an object name that is
                    // not yet registered. OnFrameLoadEnd makes these requests after each load.
                    cefWebControl.JavascriptObjectRepository.ResolveObject += OnResolveObject;
                }
                // Masks the whole window element for screen sharing; OnPurchaseViewUnloaded
                // unmasks the same list.
                listOfElementsToMask.Add(eCommerceView);
                GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
            }
            Unloaded += OnPurchaseViewUnloaded;
            Closing += OnWindowClosing;
        }

        /// <summary>
        /// Runs once the window handle exists. If the Pmcs feature "disablehardwareacceleration" is
        /// on, the window switches to software rendering. Any failure is logged and not rethrown,
        /// so the window still opens.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            try
            {
                base.OnSourceInitialized(e);
                if (Pmcs.Pmcs.FeatureState("disablehardwareacceleration", false))
                {
                    DisableHardwareAcceleration.disableHardwareAcceleration(this);
                    LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Set the renderMode to Software only");
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Exception in Setting renderMode as Software only: " + ex);
            }
        }

        /// <summary>
        /// Returns the data requested by the web page.
        /// </summary>
        public string GetDataDelegates(SandBoxResponse response)
        {
            try
            {
                // A null response, a null payload or an empty dataList all return an empty string,
                // and the presenter is not called.
                if (response == null)
                {
                    return string.Empty;
                }
                // A payload of any other type throws InvalidCastException here. The catch below
                // handles it, so the page receives null.
                Data data = (Data)response.payload;
                if (data == null || data.dataList == null || !data.dataList.Any())
                {
                    return string.Empty;
                }
                // The requested keys are passed to the presenter, which builds the returned
                // string.
                return myViewModel.EntitlementPresenter.ECommerceGetData(data.dataList);
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on get Datadata delegates.\n" + ex);
            }
            return null;
        }

        /// <summary>
        /// Stores the order confirmation sent by the web page.
        /// </summary>
        public void doActionStatePurchaseComplete(Dictionary<string, object> payloadData)
        {
            try
            {
                if (myNativeInteractionDelegate == null)
                {
                    myNativeInteractionDelegate = new NativeInteractionDelegate("ECommercePurchase", true);
                }
                string payloadJson = JsonConvert.SerializeObject(payloadData);
                if (string.IsNullOrWhiteSpace(payloadJson))
                {
                    return;
                }
                purchaseOrderConfirmation = JsonConvert.DeserializeObject<OrderConfirmation>(payloadJson);
                if (myViewModel != null)
                {
                    // The metric flag is true only when deserialization produced an object.
                    myViewModel.SendECommerceOrderPlacedMetrics(purchaseOrderConfirmation != null);
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on state purchase completed.\n" + ex);
            }
        }

        /// <summary>
        /// The payload is ignored. Close is marshalled to the window's dispatcher because WPF
        /// windows may only be closed on their own thread. The close still passes through
        /// OnWindowClosing, which may cancel it.
        /// </summary>
        public void doActionCloseWindow(Dictionary<string, object> payloadData)
        {
            Dispatcher.Invoke(new Action(() => Close()));
        }

        /// <summary>
        /// Registers bound objects on demand, with isAsync set to true. "EmbeddedShell" wraps the
        /// native interaction delegate. "interop" gives the page this window, the browser and the
        /// view model.
        /// </summary>
        private void OnResolveObject(object sender, JavascriptBindingEventArgs e)
        {
            IJavascriptObjectRepository repository = e.ObjectRepository;
            if (e.ObjectName == "EmbeddedShell")
            {
                repository.Register("EmbeddedShell", new AsyncBoundObject(myNativeInteractionDelegate), true, null);
                return;
            }
            if (e.ObjectName == REGISTER_JS_OBJECT_NAME)
            {
                // Clearing the name converter keeps bound member names unchanged in JavaScript
                // instead of camel-casing them. The setting applies to the whole repository, so it
                // also covers any object registered after it.
                repository.NameConverter = null;
                repository.Register(REGISTER_JS_OBJECT_NAME, new JSBoundObject(this, cefWebControl, myViewModel), true, null);
            }
        }

        /// <summary>
        /// Compares the stored title with the phone-purchase screen title. As a side effect it
        /// copies the result into the view model's IsPhonePurchaseScreen, which OnWindowClosing
        /// reads, so that flag changes only when this getter runs.
        /// </summary>
        private bool IsPhonePurchaseScreen
        {
            get
            {
                if (myViewModel != null)
                {
                    myViewModel.IsPhonePurchaseScreen = myWindowTitle.Equals("TurboTax Phone Purchase");
                }
                return myWindowTitle.Equals("TurboTax Phone Purchase");
            }
        }
        /// <summary>
        /// Same pattern for the payment-choice screen: the result is also written to the view
        /// model's IsPhoneChoiceScreen.
        /// </summary>
        private bool IsPhoneChoiceScreen
        {
            get
            {
                if (myViewModel != null)
                {
                    myViewModel.IsPhoneChoiceScreen = myWindowTitle.Equals("TurboTax Payment Choice");
                }
                return myWindowTitle.Equals("TurboTax Payment Choice");
            }
        }
        /// <summary>
        /// Check if customer want to navigate to other page without purchasing for phone support products.
        /// </summary>
        /// <returns></returns>
        internal bool WantToNavigateWithoutPurchasing()
        {
            // Publishes an alert-prompt command with Yes/No buttons and reads the answer from the
            // returned arguments.
            AlertEventArgs args = new AlertEventArgs("You will not have another opportunity to enter the confirmation number for this purchase. Do you want to enter confirmation number before leaving this window?", WRForms.MessageBoxButtons.YesNo, WRForms.MessageBoxIcon.Question);
            AlertEventArgs alertArgs = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, args) as AlertEventArgs;
            if (alertArgs != null)
            {
                // Yes means the user wants to stay and enter the confirmation number, so the
                // method returns false. No, any other result, or a reply that is not
                // AlertEventArgs all return true.
                switch (alertArgs.Result)
                {
                    case WRForms.DialogResult.Yes:
                        return false;
                    case WRForms.DialogResult.No:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs on every non-empty title change. It fills the phone-purchase page with item, state,
        /// price and phone details for up to two items, then adjusts the payment-choice page
        /// through page functions. Any exception is logged and sent as a background error report,
        /// not rethrown.
        /// </summary>
        private void OnDocumentReady(CefWebControl browser)
        {
            try
            {
                if (browser == null)
                {
                    LoggerUtil.CloudLoggingError("ECommercePurchase", "OnDocumentReady - Browser is null...returning");
                    return;
                }

                IFrame mainFrame = browser.GetMainFrame();
                // Reset on every page, so PhoneInfo is non-null only while the last screen was the
                // phone-purchase one. OnWindowClosing uses this to pick its entitlement path.
                myViewModel.PhoneInfo = null; //Initialize Phone Information
                if (IsPhonePurchaseScreen)
                {
                    // Starts a phone session that OnWindowClosing ends with EndPhoneSession. Each
                    // return to this screen starts another session and replaces PhoneInfo.
                    myViewModel.PhoneInfo = myViewModel.Presenter.StartPhoneSession();
                    // Suffix for the state element ids. If it were "x", the first select row would
                    // be "ttax_stateSelectRow_x".
                    var selectId = myViewModel.GetStateSelectorId();
                    if ((myViewModel.PhoneInfo != null) && (myViewModel.PhoneInfo.Items != null) &&
                        (myViewModel.PhoneInfo.Items.Count > 0) && (myViewModel.PhoneInfo.Items[0] != null))
                    {
                        // State handling applies only to Basic and PhoneSupport items, and only
                        // when all three state elements exist.
                        if ((myViewModel.PhoneInfo.Items[0].ProductType == ProductType.Basic) || (ProductType.PhoneSupport == myViewModel.PhoneInfo.Items[0].ProductType))
                        {
                            var elementStateSelectRow = GetElementById("ttax_stateSelectRow_" + selectId, browser);
                            var elementStateStaticRow = GetElementById("ttax_stateStaticRow", browser);
                            var elementStateSelect = GetElementById("ttax_stateSelect_" + selectId, browser);

                            if ((elementStateSelectRow != null) && (elementStateStaticRow != null) && (elementStateSelect != null))
                            {
                                // With no MCT code the user must choose a state, so the static row
                                // is hidden and the selector is shown. With a code the state is
                                // fixed: the selector row is hidden, the state name is shown and
                                // the upper-cased code (for example "ca" becomes "CA") is written
                                // into the select's value.
                                string mctCode = myViewModel.PhoneInfo.Items[0].StateMCTCode;
                                if (string.IsNullOrEmpty(mctCode))
                                {
                                    SetAttribute("ttax_stateStaticRow", "class", "OFF", mainFrame); //Set's the StateStaticRow element at class  -- StateSelectRow -- OFF.
                                    SetAttribute("ttax_stateSelectRow_" + selectId, "class", "ON", mainFrame);    //Set's the StateSelectRow element at class  -- ONLY.
                                    SetAttribute("ttax_stateSelect_" + selectId, "class", "ON", mainFrame);       //Set's the StateSelect element at class    -- ONLY.
                                }
                                else
                                {
                                    SetAttribute("ttax_stateSelectRow_" + selectId, "class", "OFF", mainFrame); //Set's the StateSelectRow element at class  -- OFF.
                                    SetAttribute("ttax_stateStaticRow", "class", "ON", mainFrame);    //Set's the StateStaticRow element at class  -- ON.
                                    var elementStateStatic = GetElementById("ttax_stateStatic", browser);
                                    if (elementStateStatic != null)
                                    {
                                        var stateName = myViewModel.StateName(mctCode);
                                        SetInnerText("ttax_stateStatic", stateName, mainFrame); // Set's the State Name in span 
                                    }
                                    SetElementValue("ttax_stateSelect_" + selectId, mctCode.ToUpper(), mainFrame); // Set's the State Name in hidden input 
                                }
                            }
                        }

                        // Only in debug mode, and only when the field exists.
                        if (RuntimeMode.IsInDebugMode() && GetElementById("ttax_ConfirmationInput", browser) != null)
                        {
                            //Allocate default confirmation number to use in debug mode.
                            SetElementValue("ttax_ConfirmationInput", myViewModel.PhoneInfo.Items[0].ConfirmationNumber, mainFrame);
                        }

                        if (GetElementById("ttax_SerialNumber", browser) != null)
                        {
                            SetInnerText("ttax_SerialNumber", myViewModel.PhoneInfo.Items[0].SerialNumber, mainFrame);
                        }
                        if (GetElementById("ttax_Price", browser) != null)
                        {
                            decimal price;
                            string currencySymbol;
                            // The "$" prefix is added only when Price parses as a decimal. For
                            // example, "59.99" is shown as "$59.99", while a non-numeric price is
                            // shown as it is, with no symbol.
                            currencySymbol = decimal.TryParse(myViewModel.PhoneInfo.Items[0].Price, out price) ? "$" : "";
                            // If FreeState is anything other than "0" and the first item is Basic,
                            // the price is shown as "$0 (free state)", or "0 (free state)" when
                            // the price is not numeric.
                            if ((!myViewModel.PhoneInfo.CommerceContext.FreeState.Equals("0")) && myViewModel.PhoneInfo.Items[0].ProductType == ProductType.Basic)
                            {
                                SetInnerText("ttax_Price", currencySymbol + "0" + " (free state)", mainFrame);
                            }
                            else
                            {
                                SetInnerText("ttax_Price", currencySymbol + myViewModel.PhoneInfo.Items[0].Price, mainFrame);
                            }
                        }
                        if (GetElementById("ttax_ProductDescription", browser) != null)
                        {
                            if (myViewModel.PhoneInfo.Items[0].CommerceItem != null)
                            {
                                SetInnerText("ttax_ProductDescription", myViewModel.PhoneInfo.Items[0].CommerceItem.Description, mainFrame);
                            }
                        }
                        if (GetElementById("ttax_ConfirmationText", browser) != null)
                        {
                            // Written as HTML so the label is bold. It reads CommerceItem without
                            // the null check used for the description above.
                            SetInnerHTML("ttax_ConfirmationText", ("<strong>" + myViewModel.PhoneInfo.Items[0].CommerceItem.ShortDescription + " Confirmation Number</strong>"), mainFrame);
                        }
                    }

                    // The second item is handled only when there are exactly two items. Its rows
                    // are switched ON when present so they become visible.
                    if ((myViewModel.PhoneInfo != null) && (myViewModel.PhoneInfo.Items != null) &&
                        (myViewModel.PhoneInfo.Items.Count == 2) && (myViewModel.PhoneInfo.Items[1] != null))
                    {
                        if ((myViewModel.PhoneInfo.Items[1].ProductType == ProductType.Basic) || (ProductType.PhoneSupport == myViewModel.PhoneInfo.Items[1].ProductType))
                        {
                            var elementStateSelectRow2 = GetElementById("ttax_stateSelectRow2_" + selectId, browser);
                            var elementStateStaticRow2 = GetElementById("ttax_stateStaticRow2", browser);

                            if ((elementStateSelectRow2 != null) && (elementStateStaticRow2 != null))
                            {
                                // Same state rule as for the first item, using the "2" element
                                // ids. Here each target element is checked on its own before it is
                                // written.
                                string mctCode = myViewModel.PhoneInfo.Items[1].StateMCTCode;
                                if (string.IsNullOrEmpty(mctCode))
                                {
                                    SetAttribute("ttax_stateStaticRow2", "class", "OFF", mainFrame); //Set's the StateStaticRow element at class  -- StateSelectRow -- OFF.
                                    SetAttribute("ttax_stateSelectRow2_" + selectId, "class", "ON", mainFrame);    //Set's the StateSelectRow element at class  -- ONLY.
                                    SetAttribute("ttax_stateSelect2_" + selectId, "class", "ON", mainFrame);       //Set's the StateSelect element at class    -- ONLY.
                                }
                                else
                                {
                                    SetAttribute("ttax_stateSelectRow2_" + selectId, "class", "OFF", mainFrame); //Set's the StateSelectRow element at class  -- OFF.
                                    SetAttribute("ttax_stateStaticRow2", "class", "ON", mainFrame);    //Set's the StateStaticRow element at class  -- ON.
                                    var stateName = myViewModel.StateName(mctCode);
                                    if (GetElementById("ttax_stateStatic2", browser) != null)
                                    {
                                        SetInnerText("ttax_stateStatic2", stateName, mainFrame); // Set's the State Name in span 
                                    }
                                    if (GetElementById("ttax_stateSelect2_" + selectId, browser) != null)
                                    {
                                        SetElementValue("ttax_stateSelect2_" + selectId, mctCode.ToUpper(), mainFrame); // Set's the State Name in hidden input 
                                    }                                    
                                }
                            }
                        }

                        var elementSerialNumber2 = GetElementById("ttax_SerialNumber2", browser);
                        var elementSerialRow2 = GetElementById("ttax_serial_row2", browser);

                        if ((elementSerialNumber2 != null) && (elementSerialRow2 != null))
                        {
                            SetAttribute("ttax_serial_row2", "class", "ON", mainFrame);
                            SetInnerText("ttax_SerialNumber2", myViewModel.PhoneInfo.Items[1].SerialNumber, mainFrame);
                        }
                        if (GetElementById("ttax_Price2", browser) != null)
                        {
                            if ((GetElementById("ttax_price_row2", browser) != null))
                            {
                                SetAttribute("ttax_price_row2", "class", "ON", mainFrame);
                            }
                            decimal price;
                            string currencySymbol;
                            currencySymbol = decimal.TryParse(myViewModel.PhoneInfo.Items[1].Price, out price) ? "$" : "";
                            // The second item's free-state rule differs from the first: it applies
                            // only when the first item is not Basic, the second is Basic and
                            // FreeState is not "0".
                            if (myViewModel.PhoneInfo.Items[0].ProductType != ProductType.Basic && myViewModel.PhoneInfo.Items[1].ProductType == ProductType.Basic && (!myViewModel.PhoneInfo.CommerceContext.FreeState.Equals("0")))
                            {
                                SetInnerText("ttax_Price2", currencySymbol + "0" + " (free state)", mainFrame);
                            }
                            else
                            {
                                SetInnerText("ttax_Price2", currencySymbol + myViewModel.PhoneInfo.Items[1].Price, mainFrame);
                            }
                        }
                        var elementDescription2 = GetElementById("ttax_ProductDescription2", browser);
                        var elementDescriptionRow2 = GetElementById("ttax_description_row2", browser);
                        if ((elementDescription2 != null) && (elementDescriptionRow2 != null))
                        {
                            SetAttribute("ttax_description_row2", "class", "ON", mainFrame);
                            if (myViewModel.PhoneInfo.Items[1].CommerceItem != null)
                            {
                                SetInnerText("ttax_ProductDescription2", myViewModel.PhoneInfo.Items[1].CommerceItem.Description, mainFrame);
                            }
                        }
                        if (GetElementById("ttax_confirmation_row2", browser) != null)
                        {
                            SetAttribute("ttax_confirmation_row2", "class", "ON", mainFrame);
                        }
                        if (GetElementById("ttax_ConfirmationText2", browser) != null)
                        {
                            SetInnerHTML("ttax_ConfirmationText2", ("<strong>" + myViewModel.PhoneInfo.Items[1].CommerceItem.ShortDescription + " Confirmation Number</strong>"), mainFrame);
                        }
                    }

                    // Phone number and hours are written on any phone-purchase screen, whatever
                    // the item count.
                    if (GetElementById("ttax_PhoneNumber", browser) != null)
                    {
                        SetInnerText("ttax_PhoneNumber", myViewModel.PhoneInfo.PhoneNumber, mainFrame);
                    }
                    if (GetElementById("ttax_PhoneHours", browser) != null)
                    {
                        // Each newline in Hours is replaced by the two characters backslash and n
                        // before being passed to SetInnerText.
                        SetInnerText("ttax_PhoneHours", myViewModel.PhoneInfo.Hours.Replace("\n", "\\n"), mainFrame);
                    }
                }

                //Hide reentitlement message if customer never own AD.
                if (IsPhoneChoiceScreen && !myViewModel.Presenter.OfferReentitlement)//For Purchase Choice screen
                {
                    // Calls a page function on the payment-choice screen when the presenter does
                    // not offer reentitlement.
                    mainFrame.ExecuteJavaScriptAsync("window.hideReentitlement();");
                }

                // On the payment-choice screen, an item list that is audit defense, or state
                // e-file plus audit defense, switches the page's pay-help content.
                if ((myViewModel.Presenter != null) &&
                    IsPhoneChoiceScreen &&
                    (EntitlementPresenter.IsAuditDefense(myViewModel.Presenter.Items)
                    || EntitlementPresenter.IsStateEfileAndAuditDefense(myViewModel.Presenter.Items)
                    ))
                {
                    mainFrame.ExecuteJavaScriptAsync("window.changePayHelpContentforAD();");
                }

                if (myViewModel.PurchasePageUrls != null)
                {
                    // Records the URL of every main-frame page processed here.
                    myViewModel.PurchasePageUrls.Add(new Uri(mainFrame.Url));
                }
            }
            catch (Exception exp)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on document ready Interop JavaScript object.\n" + exp);
                SendErrorReportInBackground(exp);
            }
        }

        /// <summary>
        /// Decides whether the window may close and, when the window was not closed with a true
        /// DialogResult, works out whether the user ended up entitled. Without a view model nothing
        /// is checked. Any exception is logged and the close goes ahead.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Determine eCommerce response to check entitled products triggered");
                if (myViewModel == null)
                {
                    return;
                }
                // Check if customer want to navigate to other page without purchasing for phone support products.
                if ((myViewModel.PhoneInfo != null) && myViewModel.IsPhonePurchaseScreen && !myViewModel.IsPhoneEntitlementSucceeded &&
                    !WantToNavigateWithoutPurchasing())
                {
                    // The user chose to stay, so the close is cancelled before the progress check
                    // or any entitlement work.
                    e.Cancel = true;
                    return;
                }
                // A close during page progress is always refused.
                if (!myAllowClose)
                {
                    e.Cancel = true;
                }
                else
                {

                    ECommerceView cview = (ECommerceView)sender;
                    // DialogResult already true means the outcome was set before closing, so the
                    // entitlement check is skipped.
                    if (cview.DialogResult == null || !(bool)cview.DialogResult)
                    {
                        // Sends a close-button click metric when the first item is a File product.
                        if (myViewModel.Presenter.Items.Count > 0 && myViewModel.Presenter.Items[0].GetProductType == ProductType.File)
                        {
                            TTLiveItemClick ttliveItemClick = new TTLiveItemClick
                            {
                                ItemCategory = ItemCategory.EasyStep.ToString(),
                                ItemType = "TTLive Purchase Window",
                                ItemName = "Close Button",
                                TimeStamp = DateTime.Now.ToString()
                            };
                            ServiceMediator.EventMediator.Publish(
                                "Intuit.Dalvevik.Map.ImprovedMetricsEvent", 
                                null, 
                                new ImprovedMetricsAggregatorEventArgs(ttliveItemClick) { SendToSplunk = true });
                        }

                        //the window was closed using the close button
                        bool entitleSuccess = false;
                        // Phone purchases use the phone entitlement flag. All other purchases use
                        // the order confirmation collected from the page.
                        if (myViewModel.PhoneInfo != null)
                        {
                            entitleSuccess = myViewModel.IsPhoneEntitlementSucceeded;
                        }
                        else
                        {
                            try
                            {
                                // When the first item is an Upgrade and the Pmcs feature
                                // "upgradeLicenseContingency" is off, success requires a
                                // confirmation with entitledProducts. A failure sends a
                                // purchase-completed metric with false. All other cases fetch the
                                // purchased item details and ask the presenter whether they
                                // contain the entitlement.
                                bool upgradeLicenseContingency = Pmcs.Pmcs.FeatureState("upgradeLicenseContingency", false);

                                if (myViewModel.EntitlementPresenter.Items[0].GetProductType == ProductType.Upgrade && !upgradeLicenseContingency)
                                {
                                    if (purchaseOrderConfirmation != null && purchaseOrderConfirmation.entitledProducts != null)
                                    {
                                        myViewModel.HandleUpgradeFlow();
                                        entitleSuccess = true;
                                    }
                                    if (!entitleSuccess)
                                    {
                                        EntitlementService.Instance.sendPurchaseCompletedMetrics(ProductType.Upgrade.ToString(), string.Empty, "ORDER", entitleSuccess);
                                    }
                                }
                                else
                                {
                                    entitleSuccess = myViewModel.Presenter.ContainsEntitlement(GetPurchasedItemDetails());
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure here, including an empty item list, counts as not
                                // entitled.
                                LoggerUtil.CloudLoggingError("ECommercePurchase", "Invalid Order Response from the orchestration service" + ex);
                                entitleSuccess = false;
                            }
                        }
                        // DialogResult can only be set on a window opened with ShowDialog, and the
                        // assigned value becomes what ShowDialog returns.
                        if (cview.IsVisible || myViewModel.IsPhoneEntitlementSucceeded)
                        {
                            cview.DialogResult = entitleSuccess; //See if the user was entitled
                        }
                    }

                    // Every allowed close that has phone info ends the session, whether or not the
                    // user was entitled.
                    if (myViewModel.PhoneInfo != null)
                    {
                        myViewModel.Presenter.EndPhoneSession(myViewModel.PhoneInfo);
                    }
                }
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Determine eCommerce response to check entitled products completed");
            }
            catch (Exception exp)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on Determine eCommerce response.\n" + exp);
            }
        }

        /// <summary>
        /// Looks up the purchase by the confirmation's orderID and accountID, together with the
        /// view model's alternate credential, and merges the result into orderResponse. The ref
        /// parameter lets the method create the response when the caller passes null. It copies
        /// type, copies the billing address only when one is returned, and appends the entitled
        /// items.
        /// </summary>
        private void GetPurchasedItemDetailsByOrderId(ref OrderResponse orderResponse)
        {
            if (orderResponse == null)
            {
                orderResponse = new OrderResponse();
            }
            // With no confirmation, or on the path without a browser, orderResponse stays as it is
            // (possibly just created).
            if (purchaseOrderConfirmation == null || myViewModel == null)
            {
                return;
            }
            ECommerceOrderDetails orderDetails = purchaseOrderConfirmation.orderDetails;
            if (orderDetails != null)
            {
                //Important: DO NOT Remove line below. This info is required in ECommerceLogs.
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Get Entitled Product Details by OrderID");

                OrderResponse response = myViewModel.GetEntitledProductDetails(orderDetails.orderID, orderDetails.accountID, myViewModel.GetAlternateEntitlementCredential());
                if (response != null)
                {
                    orderResponse.type = response.type;
                    if (response.billingAddress != null)
                    {
                        orderResponse.billingAddress = response.billingAddress;
                    }
                    if (orderResponse.entitledItems == null)
                    {
                        orderResponse.entitledItems = new List<LineItem>();
                    }
                    orderResponse.entitledItems.AddRange(response.entitledItems);
                }
            }
        }
        /// <summary>
        /// Looks up the purchase by entitlement IDs, splitting them into signed-in and guest groups
        /// in one request. For accountIDs "123", "guest_9" and null, the first goes to the account
        /// group and the other two to the alternate group. The response type replaces any type set
        /// by the order-ID lookup, and its items are appended.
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
            var purchasedEntitlements = purchaseOrderConfirmation.entitledProducts;
            if (purchasedEntitlements != null && purchasedEntitlements.Any())
            {
                //Important: DO NOT Remove line below. This info is required in ECommerceLogs.
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Get Entitled Product Details by EntitledProductIDs");

                var entitledProductDetailsRequest = new EntitledProductDetailsRequest();

                //For OII User
                var onlineEntitlementsList = purchasedEntitlements.ToList().Where(o => o.accountID != null && !o.accountID.StartsWith(GUEST_USER_ACCOUNT_PREFIX));
                if (onlineEntitlementsList != null && onlineEntitlementsList.Any())
                {
                    //Important: DO NOT Remove line below. This info is required in ECommerceLogs.
                    LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Get OII User's Entitled Product Details by EntitledProductIDs");

                    // All signed-in IDs are sent under the first entitlement's accountID.
                    entitledProductDetailsRequest.accountEntitledProducts = new AccountEntitledProducts()
                    {
                        accountID = onlineEntitlementsList.FirstOrDefault().accountID,
                        entitlementIDs = onlineEntitlementsList.Select(o => o.entitledProductID).ToList()
                    };
                }

                //For Guest User (Not Logged In)
                var alternateEntitlementsList = purchasedEntitlements.ToList().Where(o => o.accountID == null || o.accountID.StartsWith(GUEST_USER_ACCOUNT_PREFIX));
                if (alternateEntitlementsList != null && alternateEntitlementsList.Any())
                {
                    //Important: DO NOT Remove line below. This info is required in ECommerceLogs.
                    LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Get Guest User's Entitled Product Details by EntitledProductIDs");

                    // All guest IDs are sent under the first guest entitlement's alternate
                    // credential.
                    entitledProductDetailsRequest.alternateEntitledProducts = new AlternateEntitledProducts()
                    {
                        alternateEntitlementCredential = alternateEntitlementsList.FirstOrDefault().alternateEntitlementCredential,
                        entitlementIDs = alternateEntitlementsList.Select(o => o.entitledProductID).ToList()
                    };
                }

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
        /// <summary>
        /// Runs the order-ID lookup first and the entitlement-ID lookup second into the same
        /// response. Items from both lookups accumulate without removing duplicates, and type ends
        /// as the last non-null lookup's value.
        /// </summary>
        private OrderResponse GetPurchasedItemDetails()
        {
            OrderResponse orderResponse = new OrderResponse();
            GetPurchasedItemDetailsByOrderId(ref orderResponse);
            GetPurchasedItemDetailsByEntitlementIDs(ref orderResponse);
            return orderResponse;
        }

        /// <summary>
        /// Detaches itself and the Closing handler, so the cleanup runs once. It then unmasks the
        /// elements, detaches the browser events and clears cookies again.
        /// </summary>
        private void OnPurchaseViewUnloaded(object sender, RoutedEventArgs e)
        {
            //detach the event handlers.
            Unloaded -= OnPurchaseViewUnloaded;
            Closing -= OnWindowClosing;

            GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
            UnregisterWebBrowserEvents((CefWebControl)cefPlaceHolder.Content);
            ClearCefCookies();
        }

        /// <summary>
        /// Clear All cef cookies
        /// </summary>
        private void ClearCefCookies()
        {
            try
            {
                if (Cef.IsInitialized)
                {
                    LoggerUtil.CloudLoggingInfo("ECommercePurchase", "Cleaning cef cookies");
                    Cef.GetGlobalCookieManager(null).DeleteCookies(string.Empty, string.Empty);
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on cleaning cef cookies" + ex);
            }
        }

        /// <summary>
        /// Unsubscribed web browser events
        /// </summary>
        /// <param name="cefWebControl"></param>
        private void UnregisterWebBrowserEvents(CefWebControl cefWebControl = null)
        {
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
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on unregister WebControl events" + ex);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        /// <summary>
        /// Gives the caller the view model's response; this needs the browser path, where
        /// myViewModel was created.
        /// </summary>
        internal EntitlementResponse GetResponse()
        {
            return myViewModel.Response;
        }

        internal EntitlementPresenter GetPresenter()
        {
            return myViewModel.Presenter;
        }

        /// <summary>
        /// Runs after every frame load. A new page has a fresh script context, so the object bind
        /// requests and the click handlers are sent again each time.
        /// </summary>
        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "OnFrameLoadEnd event is triggered");
                var parsedUrl = new Uri(e.Url);
                // Keyboard focus is cleared only for pages on the same host as the view model's
                // URI. The call is marshalled to the WPF dispatcher because this event is raised
                // on a CEF thread.
                if (parsedUrl.Host != null && parsedUrl.Host.Equals(myViewModel.URI.Host))
                {
                    Application.Current.Dispatcher.Invoke((Action)(() => Keyboard.ClearFocus()));
                }
                // These bind requests raise OnResolveObject the first time each name is requested.
                e.Frame.ExecuteJavaScriptAsync("CefSharp.BindObjectAsync(\"interop\")");
                e.Frame.ExecuteJavaScriptAsync("CefSharp.BindObjectAsync(\"EmbeddedShell\")");
                // Each call attaches a handler to the element with the given id that calls the
                // matching interop method.
                e.Frame.ExecuteJavaScriptAsync(CefExtensions.GetAddEventScript("ttdDone", "interop.ttdDone()"));
                e.Frame.ExecuteJavaScriptAsync(CefExtensions.GetAddEventScript("ttax_ContinueOnlinePurchase", "interop.ttax_ContinueOnlinePurchase()"));
                e.Frame.ExecuteJavaScriptAsync(CefExtensions.GetAddEventScript("ttax_OnlineReentitle", "interop.ttax_OnlineReentitle()"));
                e.Frame.ExecuteJavaScriptAsync(CefExtensions.GetAddEventScript("ttax_Close", "interop.ttax_Close()"));

                e.Frame.ExecuteJavaScriptAsync(CefExtensions.GetAddEventScript("ttax_CompletePhonePurchase", "interop.ttax_CompletePhonePurchase()"));

                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "OnFrameLoadEnd event is completed");
            }
            catch (Exception exp)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on OnFrameLoadEnd event triggered" + exp);
            }
        }

        /// <summary>
        /// Stores the title before calling OnDocumentReady, because the screen properties used
        /// there compare against it. An empty title is stored but does not trigger the page update.
        /// </summary>
        private void OnTitleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "TitleChange event triggered");
                myWindowTitle = e.NewValue.ToString();
                if (sender is CefWebControl && !string.IsNullOrEmpty(e.NewValue.ToString()))
                {
                    OnDocumentReady(sender as CefWebControl);
                }
            }
            catch (Exception exp)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on TitleChange event triggered" + exp);
            }
        }

        /// <summary>
        /// Re-allows closing when the progress indicator goes away.
        /// </summary>
        private void OnCloseProgress(object sender, RoutedEventArgs e)
        {
            myAllowClose = true;
        }

        /// <summary>
        /// Blocks closing while the progress indicator is shown.
        /// </summary>
        private void OnShowProgress(object sender, RoutedEventArgs e)
        {
            myAllowClose = false;
        }

        /// <summary>
        /// For a frame with a URL, logs the CEF error code. For any error code other than None it
        /// sets URI to the presenter's error page URL, which the binding turns into a navigation.
        /// </summary>
        private void OnLoadError(object sender, LoadErrorEventArgs e)
        {
            try
            {
                LoggerUtil.CloudLoggingInfo("ECommercePurchase", "LoadError of ECommerce View");
                if (e != null && e.Frame != null && !string.IsNullOrWhiteSpace(e.Frame.Url) && myViewModel != null)
                {
                    LoggerUtil.CloudLoggingError("ECommercePurchase", "Cef Error Code on load Url(" + e.Frame.Url + ") is " + e.ErrorCode.ToString());

                    if (sender is CefWebControl && e.ErrorCode != CefErrorCode.None)
                    {
                        myViewModel.URI = new Uri(myViewModel.Presenter.NavigateErrorURL);
                    }
                }
            }
            catch (Exception exp)
            {
                LoggerUtil.CloudLoggingError("ECommercePurchase", "Error on LoadError of ECommerce View" + exp);
            }
        }

        /// <summary>
        /// Tags the report as a background exception for this feature and passes false as the final
        /// argument.
        /// </summary>
        private void SendErrorReportInBackground(Exception ex)
        {
            string feature = "ECommercePurchase";
            var properties = new Dictionary<string, string>
            {
                {"BackgroundException", "True"},
                {"Feature",feature}
            };

            ProblemReporterService.Instance.SendReportInBackground(this, ex, feature, properties, false);
        }

        /// <summary>
        /// The DOM helpers below each catch, log and report their own exceptions, so one failed
        /// update does not stop the rest of OnDocumentReady.
        /// </summary>
        private void SetInnerHTML(string elementId, string innerHTML, IFrame frame)
        {
            try
            {
                CefExtensions.SetInnerHTML(elementId, innerHTML, frame);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("ECommercePurchaseSetInnerHTML - Error on set innerhtml", ex);
                SendErrorReportInBackground(ex);
            }
        }

        private void SetInnerText(string elementId, string innerText, IFrame frame)
        {
            try
            {
                CefExtensions.SetInnerText(elementId, innerText, frame);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("ECommercePurchaseSetInnerText - Error on set innertext", ex);
                SendErrorReportInBackground(ex);
            }
        }

        private void SetAttribute(string elementId, string className, string classValue, IFrame frame)
        {
            try
            {
                CefExtensions.SetAttribute(elementId, className, classValue, frame);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("ECommercePurchaseSetAttribute - Error on set attribute", ex);
                SendErrorReportInBackground(ex);
            }
        }

        private void SetElementValue(string elementId, string elementValue, IFrame frame)
        {
            try
            {
                CefExtensions.SetElementValue(elementId, elementValue, frame);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("ECommercePurchaseSetElementValue - Error on set element value", ex);
                SendErrorReportInBackground(ex);
            }
        }

        /// <summary>
        /// Runs a script that returns document.cookie and awaits its result.
        /// </summary>
        private async Task<string> GetBrowserCookies(ChromiumWebBrowser browser)
        {
            const string script = "(function() { return  document.cookie; })();";
            return await CefExtensions.GetTaskResult(browser, script);
        }

        /// <summary>
        /// Passes the lookup to CefExtensions.GetElementById and awaits its result.
        /// </summary>
        private async Task<string> GetElementById(string elementId, ChromiumWebBrowser browser)
        {
            return await CefExtensions.GetElementById(elementId, browser);
        }
    }
}
