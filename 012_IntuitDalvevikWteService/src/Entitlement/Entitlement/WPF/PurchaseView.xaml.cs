/*
 * Hosts a Chromium browser inside a WPF purchase window and connects the page's purchase flow to
 * the entitlement view model and presenter. The constructor builds the view model, binds the
 * browser address to its URI and registers the "interop" object, then hooks browser events. Each
 * main-frame load fetches the page source and injects the event-listener scripts. Each non-empty
 * title change fills phone-purchase fields through the DOM helpers. Two dispatcher timers and the
 * myAllowClose flag decide when the window may close, and the closing handler turns the captured
 * source, phone state or message-id entitlements into the dialog result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using CefExtensions = Intuit.Dalvevik.Map.UI.WinForm.CefWinExtensions;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel;
using Intuit.Dalvevik.Wte.Service.Pmcs;
using Intuit.Dalvevik.LoggerWindows;
using System.Windows.Controls;
using CefSharp;
using CefSharp.JavascriptBinding;
using CefSharp.Wpf;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF
{
    /// <summary>
    ///   Interaction logic for PurchaseView.xaml
    /// </summary>
    public partial class PurchaseView
    {
        /// <summary>
        /// Registered dependency property whose default value is "Purchase"; the constructor also
        /// sets it to that same value through the CLR wrapper below.
        /// </summary>
        public static readonly DependencyProperty CacheFolderNameProperty = DependencyProperty.Register("CacheFolderName", typeof (string), typeof(PurchaseView), new PropertyMetadata("Purchase"));
        private const string PURCHASE_CACHE_FOLDER_NAME = "Purchase";
        private const string key = "OnLine.EntitlementPurchase";
        private const string cefEnabledKey = "Intuit.Dalvevik.Wte.Service.CefEnabled";
        /// <summary>
        /// UI elements handed to the screen-share field masker; the constructor masks them and the
        /// Unloaded handler unmasks them.
        /// </summary>
        private List<UIElement> listOfElementsToMask;
        /// <summary>
        /// Read once from configuration in the constructor, defaulting to true. When it is false,
        /// no view model, browser, handlers or timers are created, so myViewModel stays null.
        /// </summary>
        private bool cefEnabled;
        /// <summary>
        /// Cursor override in effect when the view was constructed; CEFWebControl_CloseProgress
        /// restores it after each wait cursor.
        /// </summary>
        private Cursor defaultCursor;
        private PurchaseViewViewModel myViewModel;

        /// <summary>
        /// Switches the window to software rendering after its HWND source exists, but only when
        /// the "disablehardwareacceleration" feature flag is on (default off). Any exception is
        /// logged and swallowed so the window still opens.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            try
            {
                base.OnSourceInitialized(e);
                if (Pmcs.Pmcs.FeatureState("disablehardwareacceleration", false))
                {
                    DisableHardwareAcceleration.disableHardwareAcceleration(this);
                    LoggerUtil.CloudLoggingInfo("PurchaseView", "Set the renderMode to Software only");
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError("PurchaseView", "Exception in Setting renderMode as Software only: " + ex);
            }
        }

        public string CacheFolderName
        {
            get { return (string)GetValue(CacheFolderNameProperty); }
            set { SetValue(CacheFolderNameProperty, value); }
        }

        /// <summary>
        /// Side-effecting getter: besides comparing the current page title with the phone-purchase
        /// title, it copies the result into the view model. OnWindowClosing reads that copied flag,
        /// so it reflects the title seen the last time this getter ran, which happens in
        /// DocumentReady.
        /// </summary>
        private bool IsPhonePurchaseScreen
        {
            get
            {
                if (this.myViewModel != null)
                {
                    this.myViewModel.IsPhonePurchaseScreen = myWindowTitle.Equals("TurboTax Phone Purchase");
                }
                return myWindowTitle.Equals("TurboTax Phone Purchase");
            }
        }

        /// <summary>
        /// Same pattern as IsPhonePurchaseScreen for the payment-choice title: the result is copied
        /// into the view model and also returned.
        /// </summary>
        private bool IsPhoneChoiceScreen
        {
            get
            {
                if (this.myViewModel != null)
                {
                    this.myViewModel.IsPhoneChoiceScreen = myWindowTitle.Equals("TurboTax Payment Choice");
                }
                return myWindowTitle.Equals("TurboTax Payment Choice");
            }
        }

        /// <summary>
        /// Watchdog that runs while the page reports progress. OnShowProgress starts it;
        /// OnCloseProgress, DocumentReady and LoadError stop it. If it fires, OnNavigateTimeout
        /// fetches entitlements by message id and allows closing again.
        /// </summary>
        private readonly DispatcherTimer myNavigationTimer = new DispatcherTimer();

        /// <summary>
        /// Last page title from TitleChanged; both screen-detection properties compare against it.
        /// </summary>
        private string myWindowTitle = string.Empty;

        /// <summary>
        /// Entitlements found by message id after a navigation timeout. A non-empty list makes a
        /// non-phone purchase count as succeeded when the window closes.
        /// </summary>
        private IList<EntitlementItem> myMessageIdEntitlements = new List<EntitlementItem>();
              
        /// <summary>
        /// False from OnShowProgress until OnCloseProgress or the navigation timeout; while false,
        /// OnWindowClosing cancels the close.
        /// </summary>
        private bool myAllowClose = true;

        /// <summary>
        /// HTML of the last main-frame load. It is reset to empty at the start of each load and
        /// filled by the GetSourceAsync continuation; OnWindowClosing parses it for an entitlement
        /// response.
        /// </summary>
        private string sourceText = string.Empty;

        /// <summary>
        /// Bounds the wait for GetSourceAsync. If it fires first, the wait cursor is restored even
        /// though no source has arrived.
        /// </summary>
        private readonly DispatcherTimer myGetSourceTimer = new DispatcherTimer();

        /// <summary>
        /// All browser setup depends on cefEnabled. The view model gets
        /// OnSetUploadBytesAndExtraHeaders as its callback, so it can arm request interception
        /// before it navigates.
        /// </summary>
        public PurchaseView(IList<ICommerceItem> items)
        {
            CacheFolderName = PURCHASE_CACHE_FOLDER_NAME;
            listOfElementsToMask = new List<UIElement>();
            // Captured before any wait cursor is set, so later restores return to the cursor that
            // was active before this view existed.
            defaultCursor = Mouse.OverrideCursor;
            IBaseConfiguration configuration = ConfigManager.GetConfiguration(Kernel.Config.ConfigConst.WntaConfiguration);
            cefEnabled = configuration.GetBoolean(cefEnabledKey, true);
            InitializeComponent();

            if (cefEnabled)
            {
                myViewModel = new PurchaseViewViewModel(items, OnSetUploadBytesAndExtraHeaders);
                myViewModel.Initialize();
                // Fixed 755x525 size; the height is cut to 505 further down when the debug menu is
                // shown.
                CefWebControl browser = new CefWebControl()
                {
                    Width = 755,
                    Height = 525
                };

                // One-way binding from the view model's URI to the browser address: each time the
                // view model assigns a new URI, the browser navigates there. LoadError relies on
                // this to show the error page.
                Binding binding = new Binding
                {
                    Source = myViewModel,
                    Path = new PropertyPath("URI"),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                BindingOperations.SetBinding(browser, ChromiumWebBrowser.AddressProperty, binding);
                cefPlaceHolder.Content = browser;
                DataContext = myViewModel;

                // Register event for Call Host
                if (browser != null)
                {
                    BoundObject boundObj = new BoundObject(this, browser, myNavigationTimer, myViewModel);
                    // A null name converter keeps .NET member names as written instead of
                    // CefSharp's default camel-casing. This lets the injected scripts call
                    // interop.ttdDone() and the other ttax_ methods using their exact C# names.
                    browser.JavascriptObjectRepository.NameConverter = null;
                    // The object is bound under the name "interop"; the BindObjectAsync("interop")
                    // scripts injected in OnFrameLoadEnd must use this same name.
                    browser.JavascriptObjectRepository.Register("interop", boundObj);
                    browser.ShowProgress += new RoutedEventHandler(OnShowProgress);
                    browser.CloseProgress += new RoutedEventHandler(OnCloseProgress);
                    browser.TitleChanged += new DependencyPropertyChangedEventHandler(CefWebControl_TitleChanged);
                    browser.LoadError += new EventHandler<LoadErrorEventArgs>(CefWebControl_LoadError);
                    browser.KeyDown += new KeyEventHandler(CefWebControl_KeyDown);
                    browser.FrameLoadEnd += new EventHandler<FrameLoadEndEventArgs>(OnFrameLoadEnd);
                }

                Unloaded += OnPurchaseViewUnloaded;
                myGetSourceTimer.Tick += new EventHandler(OnGetSourceTimerTimeout);
                // Both timers use the view model's NavigationTimeoutInterval as a count of
                // seconds; for example, a value of 30 gives TimeSpan(0, 0, 30), which fires after
                // 30 seconds.
                myGetSourceTimer.Interval = new TimeSpan(0, 0, myViewModel.NavigationTimeoutInterval);
                myNavigationTimer.Tick += new EventHandler(OnNavigateTimeout);
                myNavigationTimer.Interval = new TimeSpan(0, 0, myViewModel.NavigationTimeoutInterval);
                debugMenu.Visibility = RuntimeMode.IsInTaxDebugMode() ? Visibility.Visible : Visibility.Collapsed;
                // 505 instead of 525 when the debug menu is visible; this is the same RuntimeMode
                // check that decides the menu's visibility just above.
                browser.Height = RuntimeMode.IsInTaxDebugMode() ? 505 : 525;
                // purchaseView is added to the masking list and masked at once;
                // OnPurchaseViewUnloaded unmasks the same list.
                listOfElementsToMask.Add(purchaseView);
                GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
            }
        }

        /// <summary>
        /// Fires when GetSourceAsync has not finished within the interval. The timer is stopped so
        /// it fires only once per load, and the wait cursor is restored. sourceText stays empty, so
        /// a later close finds no entitlement in the source.
        /// </summary>
        private void OnGetSourceTimerTimeout(object sender, EventArgs e)
        {
            if (myGetSourceTimer.IsEnabled)
            {
                myGetSourceTimer.Stop();
            }
            if (this.myViewModel != null && this.myViewModel.Presenter != null)
            {
                Logger.Instance().Error("PurchaseView: GetSourceAsync timed out.");
                CEFWebControl_CloseProgress();
            }
        }

        /// <summary>
        /// Runs only for the main frame, so subframe loads neither refetch the source nor re-inject
        /// the scripts.
        /// </summary>
        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {   
            if (sender != null && e != null && e.Frame != null && e.Frame.IsMain)
            {
                // Added the below code to clear focus on OnFrameLoadEnd because a user can navigate within the browser before the frame completely loads
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Per the note above, clearing keyboard focus once the load ends drops any
                    // focus the user placed while the page was still loading.
                    Keyboard.ClearFocus();
                });

                Logger.Instance().Debug("OnFrameLoadEnd of PurchaseView is triggered");
                // Cleared first, so a close during the fetch sees no stale source from the
                // previous page.
                sourceText = string.Empty;
                // Queued at Background priority, so the wait cursor and source fetch run after any
                // pending higher-priority dispatcher work.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    try
                    {
                        // Show progress till the get source finishes
                        CEFWebControl_ShowProgress("Loading...");
                        CefWebControl browser = sender as CefWebControl;
                        if (browser != null)
                        {
                            myGetSourceTimer.Start();
                            // This may not return the source if can't execute JS on main frame
                            Logger.Instance().Info("Purchase View source receive started");
                            // The continuation is chained with no scheduler, so it need not run on
                            // the UI thread; the cursor helpers it calls marshal through
                            // Dispatcher.Invoke. It stops the get-source timer so the timeout
                            // handler does not also fire.
                            browser.GetSourceAsync().ContinueWith((taskHtml) =>
                            {
                                // Reading Result rethrows any fault from GetSourceAsync inside the
                                // continuation. The surrounding try only covers starting the
                                // fetch, not this callback.
                                sourceText = taskHtml.Result;
                                Logger.Instance().Info("Purchase View source received");
                                CEFWebControl_CloseProgress();
                                if (myGetSourceTimer.IsEnabled)
                                {
                                    myGetSourceTimer.Stop();
                                }   
                            });
                        }
                    }
                    catch (Exception exp)
                    {
                        CEFWebControl_CloseProgress();
                        Logger.Instance().Error("PurchaseView:OnFrameLoadEnd - Exception while getting HTML response async." + exp);
                    }
                }));

                // Each of the five scripts waits for BindObjectAsync to bind the "interop" object,
                // then runs the script GetAddEventScript builds from a page event name and the
                // interop call to make. All five are injected on every main-frame load.
                var script = string.Format("CefSharp.BindObjectAsync(\"interop\").then(function(result){{ {0} }});", CefExtensions.GetAddEventScript("ttdDone", "interop.ttdDone()"));
                e.Frame.ExecuteJavaScriptAsync(script);

                script = string.Format("CefSharp.BindObjectAsync(\"interop\").then(function(result){{ {0} }});", CefExtensions.GetAddEventScript("ttax_ContinueOnlinePurchase", "interop.ttax_ContinueOnlinePurchase()"));
                e.Frame.ExecuteJavaScriptAsync(script);

                script = string.Format("CefSharp.BindObjectAsync(\"interop\").then(function(result){{ {0} }});", CefExtensions.GetAddEventScript("ttax_OnlineReentitle", "interop.ttax_OnlineReentitle()"));
                e.Frame.ExecuteJavaScriptAsync(script);

                script = string.Format("CefSharp.BindObjectAsync(\"interop\").then(function(result){{ {0} }});", CefExtensions.GetAddEventScript("ttax_Close", "interop.ttax_Close()"));
                e.Frame.ExecuteJavaScriptAsync(script);

                script = string.Format("CefSharp.BindObjectAsync(\"interop\").then(function(result){{ {0} }});", CefExtensions.GetAddEventScript("ttax_CompletePhonePurchase", "interop.ttax_CompletePhonePurchase()"));
                e.Frame.ExecuteJavaScriptAsync(script);

                // Cookies are read only when JavaScript can run in the main frame.
                if (sender is CefWebControl && ((CefWebControl)sender).CanExecuteJavascriptInMainFrame)
                {

                    Task<string> val = GetBrowserCookies(sender as CefWebControl);
                    // The task is not awaited. Cookies are copied to the presenter only if it has
                    // already completed when this check runs; otherwise nothing is assigned during
                    // this load.
                    if (val.IsCompleted && this.myViewModel != null && this.myViewModel.Presenter != null)
                    {
                        myViewModel.Presenter.Cookies = val.Result.ToString();
                    }
                }

                Logger.Instance().Debug("OnFrameLoadEnd of PurchaseView is completed");
            }
        }

        /// <summary>
        /// Records the new title for the screen-detection properties. DocumentReady runs only when
        /// the title is non-empty, so page filling is driven by title changes rather than by load
        /// completion.
        /// </summary>
        private void CefWebControl_TitleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Logger.Instance().Debug("TitleChange event for Purchase View triggered");
            myWindowTitle = e.NewValue.ToString();

            if (sender is CefWebControl && !string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                DocumentReady(sender as CefWebControl);
            }
            Logger.Instance().Debug("TitleChange event for Purchase View completed");
        }

        /// <summary>
        /// Page signal that work has finished: stops the navigation watchdog, re-allows closing and
        /// restores the cursor.
        /// </summary>
        private void OnCloseProgress(Object sender, RoutedEventArgs e)
        {
            Logger.Instance().Debug("OnCloseProgress event for Purchase View triggered");

            if (myNavigationTimer.IsEnabled)
            {
                myNavigationTimer.Stop();
            }
            myAllowClose = true;
            this.CEFWebControl_CloseProgress();
            Logger.Instance().Debug("OnCloseProgress event for Purchase View completed");
        }

        /// <summary>
        /// Shows the progress.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void OnShowProgress(Object sender, RoutedEventArgs e)
        {   
            Logger.Instance().Debug("OnShowProgress event for Purchase View triggered");
            myNavigationTimer.Start();
            myAllowClose = false;
            this.CEFWebControl_ShowProgress("Loading...");
            Logger.Instance().Debug("OnShowProgress event for Purchase View completed");
        }

        /// <summary>
        /// Fills the phone-purchase page from a new phone session: the state display, serial
        /// numbers, prices, descriptions and confirmation labels for up to two items, then the
        /// phone number and hours. It also hides reentitlement on the choice screen and records
        /// each page URL. Any exception is logged and reported in the background, not rethrown.
        /// </summary>
        private void DocumentReady(CefWebControl browser)
        {
            Logger.Instance().Debug("DocumentReady of Purchase View triggered");
            if (browser == null)
            {
                Logger.Instance().Error("browser of PurchaseView is null...returning");
                return;
            }

            CefSharp.IFrame mainFrame = browser.GetMainFrame();
            try
            {
                // Ignore this response. This is an Intuit Cookie response.
                if (myViewModel.IsIgnoreResponseChecked)
                {
                    return;
                }

                if (browser == null)
                {
                    return;
                }
                
                // A title change shows the page arrived, so the watchdog no longer needs to fire
                // for this navigation.
                if (myNavigationTimer.IsEnabled)
                {
                    myNavigationTimer.Stop();
                }
                // Cleared on every page so OnWindowClosing treats a non-phone page as a card
                // purchase even after an earlier phone page.
                myViewModel.PhoneInfo = null;

                if (this.IsPhonePurchaseScreen)
                {
                    CEFWebControl_ShowProgress("Loading...");
                    // Opens a phone session with the presenter. OnWindowClosing ends it through
                    // EndPhoneSession whenever PhoneInfo is non-null.
                    myViewModel.PhoneInfo = myViewModel.Presenter.StartPhoneSession();
                    string uniqueId = myViewModel.GetStateSelectorId();

                    // Only show a state selector if it is actually needed
                    if (myViewModel.PhoneInfo != null && myViewModel.PhoneInfo.Items != null && myViewModel.PhoneInfo.Items.Count > 0 && myViewModel.PhoneInfo.Items[0] != null)
                    {
                        // State display is set only for a Federal or FederalReentitle first item.
                        // An empty StateMCTCode shows the selector rows, for example; a code such
                        // as "ca" hides the selector, shows the static row with the view model's
                        // state name, and selects the value "CA".
                        if (myViewModel.PhoneInfo.Items[0].ProductType == ProductType.Federal || ProductType.FederalReentitle == myViewModel.PhoneInfo.Items[0].ProductType)
                        {
                            // Element ids for the selector row and the select element carry the id
                            // from GetStateSelectorId as a suffix; the static row and static text
                            // ids do not.
                            Task<string> stateSelectRow1 = this.GetElementById("ttax_stateSelectRow_" + uniqueId, browser);
                            Task<string> stateStaticRow1 = this.GetElementById("ttax_stateStaticRow", browser);
                            Task<string> stateSelect1 = this.GetElementById("ttax_stateSelect_" + uniqueId, browser);

                            if (stateSelectRow1 != null && stateStaticRow1 != null && stateSelect1 != null)
                            {
                                // Determine the display for the state.
                                string stateCode = myViewModel.PhoneInfo.Items[0].StateMCTCode;
                                if (string.IsNullOrEmpty(stateCode))
                                {
                                    this.SetAttribute("ttax_stateStaticRow", "class", "OFF", mainFrame);
                                    this.SetAttribute("ttax_stateSelectRow_" + uniqueId, "class", "ON", mainFrame);
                                    this.SetAttribute("ttax_stateSelect_" + uniqueId, "class", "ON", mainFrame);
                                }
                                else
                                {
                                    this.SetAttribute("ttax_stateSelectRow_" + uniqueId, "class", "OFF", mainFrame);
                                    this.SetAttribute("ttax_stateStaticRow", "class", "ON", mainFrame);
                                    // Get station static from browser and invoke to set text
                                    if (this.GetElementById("ttax_stateStatic", browser) != null)
                                    {
                                        string stateName = myViewModel.StateName(stateCode);
                                        this.SetInnerText("ttax_stateStatic", stateName, mainFrame);
                                    }
                                    this.SetElementValue("ttax_stateSelect_" + uniqueId, stateCode.ToUpper(), mainFrame);
                                }
                            }
                        }
                        
                        // The confirmation number is prefilled only in debug mode.
                        if (RuntimeMode.IsInDebugMode() && GetElementById("ttax_ConfirmationInput", browser) != null)
                        {
                            this.SetElementValue("ttax_ConfirmationInput", myViewModel.PhoneInfo.Items[0].ConfirmationNumber, mainFrame);
                        }

                        if (this.GetElementById("ttax_SerialNumber", browser) != null)
                        {
                            this.SetInnerText("ttax_SerialNumber", myViewModel.PhoneInfo.Items[0].SerialNumber, mainFrame);
                        }

                        if (this.GetElementById("ttax_Price", browser) != null)
                        {
                            decimal value;
                            // The "$" prefix is added only when Price parses as a decimal. For
                            // example, "39.99" displays as "$39.99", while a non-numeric price is
                            // shown as it is with no sign.
                            string dollarSign = decimal.TryParse(myViewModel.PhoneInfo.Items[0].Price, out value) ? "$" : "";
                            // For a Federal first item whose FreeState is anything but "0", the
                            // price shows as zero marked as a free state, for example "$0 (free
                            // state)".
                            if (!myViewModel.PhoneInfo.CommerceContext.FreeState.Equals("0") && myViewModel.PhoneInfo.Items[0].ProductType == ProductType.Federal)
                            {
                                this.SetInnerText("ttax_Price", dollarSign + "0 (free state)", mainFrame);
                            }
                            else
                            {
                                this.SetInnerText("ttax_Price", dollarSign + myViewModel.PhoneInfo.Items[0].Price, mainFrame);
                            }
                        }

                        if (GetElementById("ttax_ProductDescription", browser) != null)
                        {
                            if (myViewModel.PhoneInfo.Items[0].CommerceItem != null)
                            {
                                this.SetInnerText(
                                "ttax_ProductDescription", myViewModel.PhoneInfo.Items[0].CommerceItem.Description, mainFrame);
                            }
                        }

                        if (this.GetElementById("ttax_ConfirmationText", browser) != null)
                        {
                            this.SetInnerHTML(
                                "ttax_ConfirmationText",
                                "<strong>" + myViewModel.PhoneInfo.Items[0].CommerceItem.ShortDescription + " Confirmation Number</strong>",
                                mainFrame);
                        }
                    }
                    // Reentitlement
                    if (myViewModel.PhoneInfo != null && myViewModel.PhoneInfo.Items != null && myViewModel.PhoneInfo.Items.Count == 2 && myViewModel.PhoneInfo.Items[1] != null)
                    {
                        if (myViewModel.PhoneInfo.Items[1].ProductType == ProductType.Federal || ProductType.FederalReentitle == myViewModel.PhoneInfo.Items[1].ProductType)
                        {
                            Task<string> stateSelectRow2 = this.GetElementById("ttax_stateSelectRow2_" + uniqueId, browser);
                            Task<string> stateStaticRow2 = this.GetElementById("ttax_stateStaticRow2", browser);

                            if (stateSelectRow2 != null && stateStaticRow2 != null)
                            {
                                string stateCode = myViewModel.PhoneInfo.Items[1].StateMCTCode;
                                if (string.IsNullOrEmpty(stateCode))
                                {
                                    this.SetAttribute("ttax_stateStaticRow2", "class", "OFF", mainFrame);
                                    this.SetAttribute("ttax_stateSelectRow2_" + uniqueId, "class", "ON", mainFrame);
                                    this.SetAttribute("ttax_stateSelect2_" + uniqueId, "class", "ON", mainFrame);
                                }
                                else
                                {
                                    this.SetAttribute("ttax_stateSelectRow2_" + uniqueId, "class", "OFF", mainFrame);
                                    this.SetAttribute("ttax_stateStaticRow2", "class", "ON", mainFrame);
                                    string stateName = myViewModel.StateName(stateCode);
                                    if (this.GetElementById("ttax_stateStatic2", browser) != null)
                                    {
                                        this.SetInnerText("ttax_stateStatic2", stateName, mainFrame);
                                    }
                                    if (this.GetElementById("ttax_stateSelect2_" + uniqueId, browser) != null)
                                    {
                                        this.SetElementValue("ttax_stateSelect2_" + uniqueId, stateCode.ToUpper(), mainFrame);
                                    }
                                }
                            }
                        }
                        
                        var serialNumber2 = GetElementById("ttax_SerialNumber2", browser);
                        var serialRow2 = GetElementById("ttax_serial_row2", browser);
                        if (serialNumber2 != null && serialRow2 != null)
                        {
                            this.SetAttribute("ttax_serial_row2", "class", "ON", mainFrame);
                            this.SetInnerText("ttax_SerialNumber2", myViewModel.PhoneInfo.Items[1].SerialNumber, mainFrame);
                        }

                        if (this.GetElementById("ttax_Price2", browser) != null)
                        {
                            if (this.GetElementById("ttax_price_row2", browser) != null)
                            {
                                this.SetAttribute("ttax_price_row2", "class", "ON", mainFrame);
                            }
                            decimal value;
                            string dollarSign = decimal.TryParse(myViewModel.PhoneInfo.Items[1].Price, out value) ? "$" : "";
                            // Here the free-state text needs a non-Federal first item and a
                            // Federal second item. A Federal pair therefore shows the second
                            // item's real price, and the free-state text appears only on the first
                            // item.
                            if (myViewModel.PhoneInfo.Items[0].ProductType != ProductType.Federal && myViewModel.PhoneInfo.Items[1].ProductType == ProductType.Federal && !myViewModel.PhoneInfo.CommerceContext.FreeState.Equals("0"))
                            {
                                this.SetInnerText("ttax_Price2", dollarSign + "0 (free state)", mainFrame);
                            }
                            else
                            {
                                this.SetInnerText("ttax_Price2", dollarSign + myViewModel.PhoneInfo.Items[1].Price, mainFrame);
                            }
                        }

                        var productDescription2 = GetElementById("ttax_ProductDescription2", browser);
                        var descriptionRow2 = GetElementById("ttax_description_row2", browser);
                        if (productDescription2 != null && descriptionRow2 != null)
                        {
                            this.SetAttribute("ttax_description_row2", "class", "ON", mainFrame);
                            if (myViewModel.PhoneInfo.Items[1].CommerceItem != null)
                            {
                                this.SetInnerText(
                                    "ttax_ProductDescription2", myViewModel.PhoneInfo.Items[1].CommerceItem.Description, mainFrame);
                            }
                        }
                        if (this.GetElementById("ttax_confirmation_row2", browser) != null)
                        {
                            this.SetAttribute("ttax_confirmation_row2", "class", "ON", mainFrame);
                        }
                        if (this.GetElementById("ttax_ConfirmationText2", browser) != null)
                        {
                            this.SetInnerHTML(
                                "ttax_ConfirmationText2",
                                "<strong>" + myViewModel.PhoneInfo.Items[1].CommerceItem.ShortDescription + " Confirmation Number</strong>",
                                mainFrame);
                        }
                    }
                    if (this.GetElementById("ttax_PhoneNumber", browser) != null)
                    {
                        this.SetInnerText("ttax_PhoneNumber", myViewModel.PhoneInfo.PhoneNumber, mainFrame);
                    }

                    if (this.GetElementById("ttax_PhoneHours", browser) != null)
                    {
                        // Each newline in the hours text becomes the two characters backslash and
                        // n before it is handed to SetInnerText.
                        this.SetInnerText("ttax_PhoneHours", myViewModel.PhoneInfo.Hours.Replace("\n", "\\n"), mainFrame);
                    }
                    // Restores the cursor set at the start of the phone-purchase branch; this runs
                    // only if nothing above threw.
                    CEFWebControl_CloseProgress();
                }
                // Hide the Reentitlement for phone buys (as shown below)
                if (this.IsPhoneChoiceScreen && !myViewModel.Presenter.OfferReentitlement)
                {
                    mainFrame.ExecuteJavaScriptAsync("window.hideReentitlement();");
                }
                if (myViewModel.PurchasePageUrls != null)
                {
                    // Every page that reaches this point is appended, so the list keeps the full
                    // navigation path through the purchase pages.
                    myViewModel.PurchasePageUrls.Add(new Uri(mainFrame.Url));
                }
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("PurchaseView: Error adding Interop JavaScript object.\n" + exception);
                this.SendErrorReportInBackground(exception);
            }
            Logger.Instance().Debug("OnShowProgress event for Purchase View completed");
        }
        
        /// <summary>
        /// Swallows Ctrl+P, N, T, A, F and O so these browser shortcuts do nothing inside the
        /// purchase window.
        /// </summary>
        private void CefWebControl_KeyDown(object sender, KeyEventArgs e)
        {   
            Logger.Instance().Debug("KeyDown event of Purchase View triggered");
            if (e != null && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // No need for printing, opening, new window, select all, view source or save as from browser
                if (e.Key == Key.P || e.Key == Key.N || e.Key == Key.T || e.Key == Key.A || e.Key == Key.F || e.Key == Key.O)
                {
                    e.Handled = true;
                }
            }
            Logger.Instance().Debug("KeyDown event of Purchase View completed");
        }

        /// <summary>
        /// Stops the watchdog on any load error. A non-zero error code on a frame with a URL, while
        /// the view model exists, detaches the interception callback and clears the delegate. It
        /// then sets the view model URI to the presenter's NavigateErrorURL, and the one-way
        /// binding makes the browser navigate there.
        /// </summary>
        private void CefWebControl_LoadError(object sender, LoadErrorEventArgs e)
        {
            Logger.Instance().Debug("LoadError of Purchase View triggered");
            if (myNavigationTimer.IsEnabled)
            {
                myNavigationTimer.Stop();
            }
            if (e != null && e.Frame != null && !string.IsNullOrWhiteSpace(e.Frame.Url) && this.myViewModel != null &&
                sender is CefWebControl && e.ErrorCode != 0)
            {
                // Clean up the upload bytes and the headers and
                // reinitialize the main page to start
                this.myViewModel.SetUploadBytesAndExtraHeaders -= this.OnSetUploadBytesAndExtraHeaders;
                this.myViewModel.SetUploadBytesAndExtraHeaders = null;
                this.myViewModel.URI = new System.Uri(myViewModel.Presenter.NavigateErrorURL);
            }
            Logger.Instance().Debug("LoadError of Purchase View completed");
        }

        /// <summary>
        /// These members are set through the CefWebControl type, so they are shared by all
        /// instances rather than held by this browser. The upload bytes and headers are armed
        /// together with decodedURL, which is taken from the view model's current URI when one is
        /// set. Nothing is done when Cef is not initialized.
        /// </summary>
        private void OnSetUploadBytesAndExtraHeaders(byte[] uploadBytes, Dictionary<string, string> extraHeader)
        {
            if (cefPlaceHolder != null && Cef.IsInitialized)
            {
                CefWebControl.ExtraHeaders = extraHeader;
                CefWebControl.UploadBytes = uploadBytes;
                CefWebControl.interceptionEnabled = true;
                if (this.myViewModel != null && this.myViewModel.URI != null)
                {
                    CefWebControl.decodedURL = this.myViewModel.URI.ToString();
                }
            }
        }

        /// <summary>
        /// Unregisters the web browser events.
        /// </summary>
        private void UnregisterWebBrowserEvents(CefWebControl cefWebControl = null)
        {   // Run this from the STA Thread
            Logger.Instance().Debug("UnregisterWebBrowserEvents of Purchase View triggered");
            try
            {
                if (cefWebControl != null)
                {
                    Logger.Instance().Info("PurchaseView::UnregisterWebBrowserEvents - Unregister Events");
                    cefWebControl.LoadError -= this.CefWebControl_LoadError;
                    cefWebControl.KeyDown -= this.CefWebControl_KeyDown;
                    cefWebControl.ShowProgress -= new RoutedEventHandler(OnShowProgress);
                    cefWebControl.CloseProgress -= new RoutedEventHandler(OnCloseProgress);
                    cefWebControl.TitleChanged -= new DependencyPropertyChangedEventHandler(CefWebControl_TitleChanged);
                    cefWebControl.FrameLoadEnd -= new EventHandler<FrameLoadEndEventArgs>(OnFrameLoadEnd);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("PurchaseView::UnregisterWebBrowserEvents: Error on unregister WebControl events" + exception);
            }
            Logger.Instance().Debug("UnregisterWebBrowserEvents of Purchase View completed");
        }
        
        /// <summary>
        /// Detaches itself first, so a later Unloaded does not repeat the cleanup. It then unmasks
        /// the elements, drops the interception callback and unhooks the browser events and the
        /// navigation timer tick.
        /// </summary>
        private void OnPurchaseViewUnloaded(object sender, RoutedEventArgs e)
        {            
            Logger.Instance().Debug("OnPurchaseViewUnloaded of Purchase View triggered");
            this.Unloaded -= this.OnPurchaseViewUnloaded;
            GlanceScreenShare.GlanceScreenShare.GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
            if (this.myViewModel != null)
            {
                this.myViewModel.SetUploadBytesAndExtraHeaders -= this.OnSetUploadBytesAndExtraHeaders;
            }

            this.UnregisterWebBrowserEvents(cefPlaceHolder.Content as CefWebControl);
            if (this.myNavigationTimer != null)
            {
                this.myNavigationTimer.Tick -= this.OnNavigateTimeout;
            }
            Logger.Instance().Debug("OnPurchaseViewUnloaded of Purchase View completed");
        }

        /// <summary>
        /// Asks through the command mediator's AlertPrompt whether the user wants to stay and enter
        /// the confirmation number. Yes returns false, meaning stay; No, any other result or a null
        /// reply returns true, meaning leave.
        /// </summary>
        internal bool WantToNavigateWithoutPurchasing()
        {   
            // Show a message asking if they want to buy the product or continue this process
            AlertEventArgs args = new AlertEventArgs("You will not have another opportunity to enter the confirmation number for this purchase. Do you want to enter confirmation number before leaving this window?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
            AlertEventArgs eventReturns = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, args) as AlertEventArgs;
            if (eventReturns != null)
            {
                switch (eventReturns.Result)
                {
                    case System.Windows.Forms.DialogResult.Yes:
                        return false;
                    case System.Windows.Forms.DialogResult.No:
                    default:
                        return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Called when phone purchase window is closing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            Logger.Instance().Debug("OnWindowClosing event triggered for Purchase View");
            if (myViewModel == null)
            {
                return;
            }
            // The phone check uses the flag copied into the view model by IsPhonePurchaseScreen,
            // together with a non-null PhoneInfo and an entitlement that has not yet succeeded.
            if (this.myViewModel.PhoneInfo != null && myViewModel.IsPhonePurchaseScreen && !myViewModel.IsPhoneEntitlementSucceeded && !WantToNavigateWithoutPurchasing())
            {
                e.Cancel = true;
                return;
            }
            if (!myAllowClose)
            {
                e.Cancel = true;
            }
            else
            {
                CEFWebControl_ShowProgress("Loading...");
                PurchaseView browser = sender as PurchaseView;
                // The result is worked out only when no true DialogResult is already set, so an
                // explicit success set elsewhere is kept.
                if (browser.DialogResult == null || !browser.DialogResult.Value)
                {
                    bool isEntitlementSucceeded = false;
                    if (this.myViewModel.PhoneInfo != null)
                    {
                        isEntitlementSucceeded = myViewModel.IsPhoneEntitlementSucceeded;
                    }
                    else
                    {
                        if (!myViewModel.IsIgnoreResponseChecked)
                        {
                            // The page source is HTML-decoded and its tag casing normalised before
                            // the presenter looks for an entitlement in it. If the source was
                            // never captured, it is empty and this lookup starts from an empty
                            // string.
                            string source = this.ConvertResponseXMLElementToCamelcase(WebUtility.HtmlDecode(sourceText));
                            isEntitlementSucceeded = myViewModel.Presenter.ContainsEntitlement(source);
                        }
                        // OR-ed in, so entitlements found by message id after a navigation timeout
                        // count as success even when the source held none.
                        isEntitlementSucceeded |= myMessageIdEntitlements != null && myMessageIdEntitlements.Count > 0;
                    }
                    // DialogResult is assigned only while the window is visible or a phone
                    // entitlement succeeded.
                    if (browser.IsVisible || myViewModel.IsPhoneEntitlementSucceeded)
                    {
                        browser.DialogResult = isEntitlementSucceeded;
                    }
                }
                if (this.myViewModel.PhoneInfo != null)
                {
                    myViewModel.Presenter.EndPhoneSession(myViewModel.PhoneInfo);
                }
                if (myViewModel.IsAuditDefensePurchase())
                {
                    // Audit-defense metrics are tagged "Phone" or "CreditCard" from the current
                    // page title, read again through the property.
                    string eventSubType = this.IsPhonePurchaseScreen ? "Phone" : "CreditCard";
                    myViewModel.SendPurchaseFlowMetrics(eventSubType);
                }
                CEFWebControl_CloseProgress();
            }
            Logger.Instance().Debug("OnWindowClosing event completed for Purchase View");
        }

        /// <summary>
        /// Runs only on non-blank input that lacks the correctly cased root tag. Lower-cased tags
        /// are replaced in turn by case-sensitive Replace calls. The Item content up to the
        /// ResponseDetail end tag is then rewritten as self-closing elements.
        /// </summary>
        private string ConvertResponseXMLElementToCamelcase(string responseHTML)
        {
            if (!string.IsNullOrWhiteSpace(responseHTML) && !responseHTML.Contains("ttin:TurboTaxCommerce"))
            {   
                Dictionary<string, string> xmlTags = new Dictionary<string, string>
                {  
                    {"ttin:turbotaxcommerce", "ttin:TurboTaxCommerce"}, 
                    {"ttin:controlarea", "ttin:ControlArea"}, 
                    {"ttin:creationdatetime", "ttin:CreationDateTime"}, 
                    {"ttin:messageid", "ttin:MessageId"}, 
                    {"ttin:platform", "ttin:Platform"}, 
                    {"ttin:machineid", "ttin:MachineId"}, 
                    {"ttin:product", "ttin:Product"}, 
                    {"ttin:fedformsetid", "ttin:FedFormsetId"}, 
                    {"ttin:responsedetail", "ttin:ResponseDetail"}, 
                    {"ttin:response", "ttin:Response"}, 
                    {"ttin:dataarea", "ttin:DataArea"}, 
                    {"ttin:responseheader", "ttin:ResponseHeader"}, 
                    {"ttin:addresses", "ttin:Addresses"}, 
                    {"ttin:billingaddress", "ttin:BillingAddress"}, 
                    {"ttin:addressline", "ttin:AddressLine"}, 
                    {"ttin:item", "ttin:Item"}
                };
                foreach (var tag in xmlTags)
                {
                    responseHTML = responseHTML.Replace(tag.Key, tag.Value);
                }
                // Worked example: "<ttin:Item a=\"1\"></ttin:Item></ttin:ResponseDetail>" gives
                // the slice "<ttin:Item a=\"1\"></ttin:Item>". Removing the end tag leaves
                // "<ttin:Item a=\"1\">", and with no "/>" present each ">" becomes "/>".
                var itemStartIndex = responseHTML.IndexOf("<ttin:Item");
                var endTagIndex = responseHTML.IndexOf("</ttin:ResponseDetail>");
                if(itemStartIndex >= 0 && endTagIndex > itemStartIndex)
                {
                    var item = responseHTML.Substring(itemStartIndex, endTagIndex - itemStartIndex);
                    item = item.Replace("</ttin:Item>","");
                    // If the slice already holds "/>", only the joins between adjacent tags ("><")
                    // are made self-closing; otherwise every ">" in the slice is.
                    item = item.Contains("/>") ? item.Replace("><","/><"): item.Replace(">","/>");
                    // The original slice is replaced at the same start index, so text before the
                    // Item and from the ResponseDetail end tag onward is untouched.
                    responseHTML = responseHTML.Remove(itemStartIndex, endTagIndex - itemStartIndex);
                    responseHTML = responseHTML.Insert(itemStartIndex, item);
                }

            }
            return responseHTML;
        }

        /// <summary>
        /// Called when window navigation timed out.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnNavigateTimeout(Object sender, EventArgs args)
        {
            if (myNavigationTimer.IsEnabled)
            {
                myNavigationTimer.Stop();
            }
            if (this.myViewModel != null && this.myViewModel.Presenter != null)
            {
                Logger.Instance().Debug("PurchaseView: Navigation timed out.");
                myMessageIdEntitlements = myViewModel.Presenter.GetEntitlementsByMessageId();
                myAllowClose = true;
            }
        }

        /// <summary>
        /// Sets the inner HTML.
        /// </summary>
        /// <param name="elementId">The element id.</param>
        /// <param name="innerHTML">The inner HTML.</param>
        /// <param name="frame">The frame which store all elements</param>
        private void SetInnerHTML(string elementId, string innerHTML, IFrame frame)
        {
            try
            {
                CefExtensions.SetInnerHTML(elementId, innerHTML, frame);
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("PurchaseView::SetInnerHTML - Error on set innerhtml", exception);
                this.SendErrorReportInBackground(exception);
            }
        }

        /// <summary>
        /// Sets the inner text.
        /// </summary>
        /// <param name="elementId">The element id.</param>
        /// <param name="innerText">The inner text.</param>
        /// <param name="frame">The frame which store all elements</param>
        private void SetInnerText(string elementId, string innerText, IFrame frame)
        {
            try
            {
                CefExtensions.SetInnerText(elementId, innerText, frame);
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("PurchaseView::SetInnerText - Error on set innertext", exception);
                this.SendErrorReportInBackground(exception);
            }
        }

        /// <summary>
        /// Despite the parameter names, this sets any attribute; DocumentReady uses it to set the
        /// class attribute to "ON" or "OFF".
        /// </summary>
        private void SetAttribute(string elementId, string className, string classValue, IFrame frame)
        {
            try
            {
                CefExtensions.SetAttribute(elementId, className, classValue, frame);
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("PurchaseView::SetAttribute - Error on set attribute", exception);
                this.SendErrorReportInBackground(exception);
            }
        }

        private void SetElementValue(string elementId, string elementValue, IFrame frame)
        {
            try
            {
                CefExtensions.SetElementValue(elementId, elementValue, frame);
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("PurchaseView::SetElementValue - Error on set element value", exception);
                this.SendErrorReportInBackground(exception);
            }
        }

        /// <summary>
        /// Runs a script that returns document.cookie from the page and awaits the CefExtensions
        /// task result.
        /// </summary>
        private async Task<string> GetBrowserCookies(ChromiumWebBrowser browser)
        {
            var getCookiesJS = "(function() { return  document.cookie; })();";
            return await CefExtensions.GetTaskResult(browser, getCookiesJS);
        }

        /// <summary>
        /// Returns the task from CefExtensions.GetElementById; callers compare the task itself with
        /// null rather than awaiting it.
        /// </summary>
        private async Task<string> GetElementById(string elementId, ChromiumWebBrowser browser)
        {
            return await CefExtensions.GetElementById(elementId, browser);
        }

        /// <summary>
        /// Reports are tagged as a background exception with the feature name "Purchase", taken
        /// from the cache-folder constant.
        /// </summary>
        private void SendErrorReportInBackground(Exception ex)
        {
            string dialog = PURCHASE_CACHE_FOLDER_NAME;
            Dictionary<string, string> populatedParamters = new Dictionary<string, string>()
            {
                { "BackgroundException", "True" },
                { "Feature", dialog },
            };

            ProblemReporterService.Instance.SendReportInBackground(this, ex, dialog, populatedParamters, false);
        }
        /// <summary>
        /// Both accessors dereference myViewModel, which exists only when CEF was enabled in the
        /// constructor.
        /// </summary>
        internal EntitlementResponse GetResponse()
        {
            return this.myViewModel.Response;
        }

        internal EntitlementPresenter GetPresenter()
        {
            return this.myViewModel.Presenter;
        }

        /// <summary>
        /// Sets the wait cursor application-wide through Dispatcher.Invoke, so callers on other
        /// threads, such as the source continuation, can use it. The message argument does not
        /// change what is shown.
        /// </summary>
        internal void CEFWebControl_ShowProgress(string message = "Loading...")
        {
            this.Dispatcher.Invoke(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait;
            });
        }

        /// <summary>
        /// Restores the cursor captured in the constructor, not simply the default arrow, so an
        /// override that was active before this view appeared comes back.
        /// </summary>
        internal void CEFWebControl_CloseProgress()
        {
            this.Dispatcher.Invoke(() =>
            {
                Mouse.OverrideCursor = this.defaultCursor;
            });
        }
    }
}
