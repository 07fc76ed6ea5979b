/*
 * Hosts a CefSharp browser that shows a help search widget page and connects it to a
 * GlobalSearchViewModel in both directions. On Loaded, RegisterForEvents subscribes to the view
 * model's search and reload events. When configuration allows, it also builds the browser and
 * registers a BoundObject under the name Interop, so page script can call back into .NET. Page
 * callbacks fire view model events, publish metrics or open checked links in an external browser.
 * View model events are queued onto the dispatcher and run script in the page. A static ready
 * flag, set by the page's ready callback, gates searches, and Unloaded, tax return closure or a
 * killed render process tear the browser down.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CefSharp;
using CefSharp.Wpf;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Service.Analytics;
using Intuit.Dalvevik.Wte.Service.Analytics.Help;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.UseCase;
using Commands = Intuit.Dalvevik.Wte.UseCase.Commands;

namespace Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.WPF
{
    public partial class GlobalSearchUC : UserControl, ICefHandlers
    {
        #region Class Cefbound Class
        /// <summary>
        /// Object exposed to page script: CefSharp makes its public methods callable from
        /// JavaScript. Each method forwards to the shared view model, to metrics and logging, or to
        /// the helper control's URL and error methods.
        /// </summary>
        private class BoundObject
        {
            /// <summary>
            /// The browser this object is registered with; DocumentReady runs the loadWidget script
            /// in it.
            /// </summary>
            private ChromiumWebBrowser HelpWidgetControl;

            /// <summary>
            /// Builds a separate control only to reach its helper methods; it is never shown and
            /// is given the hosting control's view model in the constructor.
            /// </summary>
            GlobalSearchUC searchObj = new GlobalSearchUC();

            /// <summary>
            /// Replaced in the constructor by the hosting control's view model, so the Fire calls
            /// below reach the same view model whose events the hosting control listens to.
            /// </summary>
            GlobalSearchViewModel DataContext = new GlobalSearchViewModel();
            public BoundObject(ChromiumWebBrowser web, GlobalSearchViewModel data)
            {
                HelpWidgetControl = web;
                DataContext = data;
                // The helper control needs the same view model because AppendParams reads Keyword
                // from its own DataContext.
                searchObj.DataContext = data;
            }

            /// <summary>
            /// Function called by Cef Window when widget load gets failed
            /// due to internet offline
            /// </summary>
            public void WidgetLoadError()
            {
                // An empty property bag is still passed, so the metric carries only its event
                // name.
                Dictionary<string, string> proptertyBag = new Dictionary<string, string>();
                ServiceMediator.EventMediator.AsyncPublish(MapEvents.MapMetricsEvent, null,
                    new MetricsAggregatorEventArgs(Events.GlobalSearch.WidgetLoadError, proptertyBag));
                Logger.Instance().Info("HelpPanel: Error Loading Widget");
            }

            /// <summary>
            /// Function called by Cef Window when user clicks a single result
            /// </summary>
            public void NavigateToResult()
            {
                Logger.Instance().Info("HelpPanel: Navigate To Result");
                DataContext.FireNavigateToSingleResult();
            }

            /// <summary>
            /// Function called by Cef Window when user clicks back to results button
            /// </summary>
            public void BackToResults()
            {
                Logger.Instance().Info("HelpPanel: Back To Results");
                DataContext.FireNavigateBackToResults();
            }

            /// <summary>
            /// Function called by Cef Window to navigate to a URL
            /// </summary>
            public void HandleUrl(string arguments)
            {
                Logger.Instance().Info("HelpPanel: Navigate To Url");
                // TryResolve leaves the edition as None when no entitlement service is registered.
                var entitlementService = Ioc.TryResolve<IEntitlementService>();
                VariantConst.EditionNames variant = VariantConst.EditionNames.None;
                if (entitlementService != null)
                {
                    variant = entitlementService.EntitledEdition;
                }

                //Metric-update : Send Mode and URL in metric
                var multipubAnalyticsEvent = new ContactUsHelp()
                {
                    Mode  = ProductMode.Interview.ToString(),
                    URL = arguments
                };
                // The metric is published before the argument is checked, so it is sent even when
                // GetUrl rejects the URL below.
                ServiceMediator.EventMediator.AsyncPublish(MapEvents.ImprovedMapMetricsEvent,
                    null, new ImprovedMetricsAggregatorEventArgs(multipubAnalyticsEvent));

                Logger.Instance().Info("HelpPanel: Contact Us Button Click Metrics Sent");
                // GetUrl returns an empty string for null, empty or non-http(s) input, so only
                // absolute http and https addresses reach AppendParams and the external browser.
                string url = searchObj.GetUrl(arguments);
                if (!string.IsNullOrEmpty(url))
                {
                    // AppendParams adds the platform, edition and encoded keyword to the query
                    // string before the link is opened outside the application.
                    url = searchObj.AppendParams(url);
                    JumpToUrl.StartBrowserAtUrl(url);
                }
            }

            /// <summary>
            /// Function called from JS to log error events
            /// </summary>
            public void LogEvent(string arguments)
            {
                Logger.Instance().Info("SafetyNet.HelpPanel.LogEvent:" + arguments.ToString());
            }
            /// <summary>
            /// Function called by Cef Window when search initiated on back to results
            /// </summary>
            public void SearchInitiated()
            {
                DataContext.FireSearchInitiated();
            }

            /// <summary>
            /// Function called by Cef Window when the widget document is ready
            /// </summary>
            public void DocumentReady()
            {
                // Set before the early return below, so searches are allowed once the page is
                // ready even if loadWidget is not run here. The flag is static and only ever set
                // to true, so it covers every instance.
                isDocumentReady = true;
                Logger.Instance().Info("HelpPanel: Document Ready");
                string contextURL = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "OnLine.SafetyNetHelpWidget", string.Empty);
                // The configured URL is stored with &amp; entities; turning them back into & gives
                // a usable query string, e.g. a?x=1&amp;y=2 becomes a?x=1&y=2.
                contextURL = contextURL.Replace("&amp;", "&");

                // The {{osname}} placeholder in the configured URL is filled from GetOSVersion,
                // e.g. Windows 10.
                contextURL = contextURL.Replace("{{osname}}", searchObj.GetOSVersion());

                string keyword = DataContext.Keyword;

                // Without both a URL and a keyword, nothing is sent to the page.
                if (string.IsNullOrEmpty(contextURL) || string.IsNullOrEmpty(keyword))
                {
                    return;
                }

                try
                {
                        // The main frame is preferred, and when it is null the script goes through
                        // the browser control instead. JavaScriptStringEncode escapes quotes and
                        // backslashes so both values stay inside their single-quoted literals.
                        var frame = CefSharp.WebBrowserExtensions.GetMainFrame(HelpWidgetControl);
                        if (frame != null)
                        {
                            frame.ExecuteJavaScriptAsync("loadWidget('" + HttpUtility.JavaScriptStringEncode(contextURL) + "','" + HttpUtility.JavaScriptStringEncode(keyword) + "')");
                            Logger.Instance().Info("GlobalSearch DocumentReady :  Frame is not null and Javascript execution done");

                        }
                        else
                        {
                            HelpWidgetControl.ExecuteScriptAsync("loadWidget('" + HttpUtility.JavaScriptStringEncode(contextURL) + "','" + HttpUtility.JavaScriptStringEncode(keyword) + "')");
                            Logger.Instance().Info("GlobalSearch DocumentReady :  Frame is null and Javascript execution done");

                        }

                  
                }
                catch (Exception ex)
                {
                    // Script failures are logged and reported in the background rather than
                    // rethrown into the CefSharp callback.
                    Logger.Instance().Error("HelpPanel: Error executing loadwidget script.\n" + ex.ToString());
                    searchObj.SendErrorReportInBackground(ex);
                }
            }
        }
        #endregion

        /// <summary>
        /// Each instance starts with its own new view model and listens for tax return closure. The
        /// browser itself is not created here but in RegisterForEvents on Loaded.
        /// </summary>
        public GlobalSearchUC()
        {
            CacheFolderName = GLOBAL_SEARCH_CACHE_FOLDER_NAME;
            InitializeComponent();
            this.DataContext = new GlobalSearchViewModel();
            UseCaseMeditor.CommandMediator.Subscribe(Commands.TaxReturnClosed, OnTaxReturnClosed);
        }

        /// <summary>
        /// Disposes the hosted browser and removes itself, so it runs at most once per control.
        /// Mediator handlers return an object, and here it is always null.
        /// </summary>
        object OnTaxReturnClosed(object sender, EventArgs args)
        {
            if (cefPlaceHolder.Content != null && cefPlaceHolder.Content is CefWebControl)
            {
                (cefPlaceHolder.Content as CefWebControl).Dispose();
            }
            UseCaseMeditor.CommandMediator.Unsubscribe(Commands.TaxReturnClosed, OnTaxReturnClosed);
            return null;
        }

        #region Private Members
        private const string GLOBAL_SEARCH_CACHE_FOLDER_NAME = "GlobalSearch";
        /// <summary>
        /// Static, so shared by all instances: DocumentReady sets it and SearchOnWidget checks it
        /// before running any script.
        /// </summary>
        private static bool isDocumentReady = false;
        #endregion

        #region cefProperty
        /// <summary>
        /// Configuration key that switches the browser on; RegisterForEvents treats a missing key
        /// as enabled.
        /// </summary>
        private const string cefEnabledKey = "Intuit.Dalvevik.Wte.Service.CefEnabled";
        private bool cefEnabled = false;

        #endregion

        /// <summary>
        /// Defaults to GlobalSearch, the same value the constructor assigns.
        /// </summary>
        public static readonly DependencyProperty CacheFolderNameProperty =
            DependencyProperty.Register("CacheFolderName", typeof(string), typeof(GlobalSearchUC), new PropertyMetadata(GLOBAL_SEARCH_CACHE_FOLDER_NAME));

        public string CacheFolderName
        {
            get { return (string)GetValue(CacheFolderNameProperty); }
            set { SetValue(CacheFolderNameProperty, value); }
        }

        #region Events

        /// <summary>
        /// WPF raises Loaded each time the control enters the visual tree again; RegisterForEvents
        /// guards against repeating its work.
        /// </summary>
        private void GlobalSearchUC_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterForEvents();
        }

        private void GlobalSearchUC_Unloaded(object sender, RoutedEventArgs e)
        {
            UnregisterFromEvents();
        }


        private bool mySubscribedToEvents = false;

        private void RegisterForEvents()
        {
                Logger.Instance().Info("HelpPanel: RegisterForEvents");
                // The flag stops a second Loaded from subscribing the view model handlers twice or
                // rebuilding the browser. It is set at the end even when the browser is disabled.
                if (!mySubscribedToEvents)
                {
                if (this.DataContext != null)
                {
                    (this.DataContext as GlobalSearchViewModel).SearchOnHelpPanel += new EventHandler<SearchEventArgs>(GlobalSearchUC_SearchOnHelpPanel);
                    (this.DataContext as GlobalSearchViewModel).ReloadHelpPanel += new EventHandler(GlobalSearchUC_ReloadHelpPanel);
                  }


                IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                cefEnabled = config.GetBoolean(cefEnabledKey, true);

   
                if (cefEnabled)
                {
                    CefWebControl HelpWidgetControl = new CefWebControl();
                    // The control itself acts as ICefHandlers, receiving resource-load and
                    // render-process-termination callbacks.
                    HelpWidgetControl.SetHandlers(this);
                    HelpWidgetControl.Address = "asset://TurboTax.Asset.GlobalSearch.helpWidget.htm";
                    // Any earlier browser in the placeholder is disposed before it is replaced,
                    // releasing its native resources.
                    if (cefPlaceHolder.Content is CefWebControl)
                    {
                        (cefPlaceHolder.Content as CefWebControl).Dispose();
                    }
                    cefPlaceHolder.Content = HelpWidgetControl;


                    
                    if (HelpWidgetControl!= null)
                    {
                        // The bound object gets the same view model, so page callbacks and
                        // code-behind act on one shared state.
                        var bindingObj = new BoundObject(HelpWidgetControl, this.DataContext as GlobalSearchViewModel);

                        try
                        {
                            // A null NameConverter keeps the .NET method names unchanged in
                            // script, so the page calls Interop.DocumentReady rather than a
                            // camel-cased name.
                            HelpWidgetControl.JavascriptObjectRepository.NameConverter = null;
                            HelpWidgetControl.JavascriptObjectRepository.Register("Interop", bindingObj);
                        }
                        catch (Exception ex)
                        {
                            // A registration failure is logged and published as a
                            // HelpPanel.FailureEvent metric with location, type and message. Setup
                            // then continues with the browser but without the Interop object.
                            Logger.Instance().Error("HelpPanel: Error adding Interop JavaScript object.\n" + ex.ToString());
                            Dictionary<string, string> properties = new Dictionary<string, string>();
                            properties.Add("Location", "Adding Interop");
                            properties.Add("ExceptionType", ex.GetType().ToString());
                            properties.Add("ExceptionMessage", ex.Message);
                            ServiceMediator.EventMediator.AsyncPublish(MapEvents.MapMetricsEvent, null,
                               new MetricsAggregatorEventArgs("HelpPanel.FailureEvent", properties));
                        }

                        // UnregisterFromEvents detaches these two handlers later.
                        HelpWidgetControl.ContextMenuOpening += HelpWidgetControl_ContextMenuOpening;
                        HelpWidgetControl.LoadError += HelpWidgetControl_LoadError;
                    }

                }

                mySubscribedToEvents = true;
            }
        }

        /// <summary>
        /// To reload help panel when added via drop down
        /// </summary>
        private void GlobalSearchUC_ReloadHelpPanel(object sender, EventArgs e)
        {
            Logger.Instance().Info("HelpPanel: Reload");
            // Queued on the dispatcher at normal priority, so the reload runs on the UI thread
            // after this handler returns.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ReloadWidget();
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }
        
        /// <summary>
        /// Method to Reload Widget
        /// </summary>
        private void ReloadWidget ()
        {
            try
            {
                if (cefPlaceHolder.Content != null)
                {
                        // location.reload(true) reloads the widget page. A null main frame falls
                        // back to running the script through the browser control, and any
                        // exception is logged and reported.
                        var frame = CefSharp.WebBrowserExtensions.GetMainFrame(cefPlaceHolder.Content as CefWebControl);
                        if (frame != null)
                        {
                            frame.ExecuteJavaScriptAsync("location.reload(true)");
                            Logger.Instance().Info("GlobalSearch ReloadWidget :  Frame is not null and Javascript execution done");

                        }
                        else
                        {
                            (cefPlaceHolder.Content as CefWebControl).ExecuteScriptAsync("location.reload(true)");
                            Logger.Instance().Info("GlobalSearch ReloadWidget :  Frame is null and Javascript execution done");

                        }

                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("HelpPanel: Error executing location.reload script.\n" + ex.ToString());
                SendErrorReportInBackground(ex);
            }
        }

        /// <summary>
        /// Method to report exceptions
        /// </summary>
        private void SendErrorReportInBackground(Exception ex)
        {
            // Reports are tagged as background exceptions for the SafetyNet feature.
            string helpPanelKey = "SafetyNet";
            var exceptionContext = new Dictionary<string, string>
            {
                { "BackgroundException", "True" },
                { "Feature", helpPanelKey }
            };
            ProblemReporterService.Instance.SendReportInBackground(this, ex, helpPanelKey, exceptionContext);
        }
        
        /// <summary>
        /// To search on dropdown for SNH 
        /// </summary>
        private void GlobalSearchUC_SearchOnHelpPanel(object sender, SearchEventArgs e)
        {
            Logger.Instance().Info("HelpPanel: Search Initiated from code behind");
            // Null or empty keywords are dropped before anything is queued.
            if (string.IsNullOrEmpty(e.Keyword))
            {
                return;
            }
            // Queued so the script runs on the UI thread, which owns the placeholder and the
            // browser.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                SearchOnWidget(e.Keyword);
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Method to Search On Widget
        /// </summary>
        private void SearchOnWidget(string keyword)
        {
            // Searches made before the page has reported ready are dropped, not queued for later.
            if (isDocumentReady)
            {
                try
                {
                    if (cefPlaceHolder.Content != null && cefPlaceHolder.Content is CefWebControl)
                    {
                        keyword = HttpUtility.JavaScriptStringEncode(keyword);
                        var frame = CefSharp.WebBrowserExtensions.GetMainFrame(cefPlaceHolder.Content as CefWebControl);
                        if (frame != null)
                        {
                            frame.ExecuteJavaScriptAsync("searchOnHelpPanel('" + keyword + "')");
                            Logger.Instance().Info("GlobalSearch SearchOnWidget :  Frame is not null and Javascript execution done");

                        }
                        else 
                        {
                            (cefPlaceHolder.Content as CefWebControl).ExecuteScriptAsync("searchOnHelpPanel('" + keyword + "')");
                            Logger.Instance().Info("GlobalSearch SearchOnWidget :  Frame is null and Javascript execution done");

                        }

                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("HelpPanel: Error executing searchOnHelpPanel script.\n" + ex.ToString());
                    SendErrorReportInBackground(ex);
                }
            }
        }

        /// <summary>
        /// Method to handle widget load errors
        /// </summary>
        private void HelpWidgetControl_LoadError(object sender, LoadErrorEventArgs e)
        {
            // Only an internet disconnection is passed on to the view model; other load errors are
            // ignored here. CefSharp can raise LoadError off the WPF UI thread, so the view model
            // is reached through Application.Current.Dispatcher.
            if (e != null && e.ErrorCode == CefErrorCode.InternetDisconnected)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    GlobalSearchViewModel DataContext = this.DataContext as GlobalSearchViewModel;
                    if (DataContext != null)
                    {
                        DataContext.FireInternetDisconnected();
                    }
                }));
            }
        }

        /// <summary>
        /// Method to handle context menu open
        /// </summary>
        private void HelpWidgetControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            Logger.Instance().Info("HelpPanel: Show Context Menu Handled");
            // Marking the event handled suppresses the WPF context menu over the browser.
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Method to append query string parameters on required pages
        /// </summary>
        private string AppendParams(string url)
        {
            // Null or empty URLs are returned unchanged.
            if (!string.IsNullOrEmpty(url))
            {
                VariantConst.EditionNames variant = VariantConst.EditionNames.None;
                var entitlementService = Ioc.TryResolve<IEntitlementService>();
                if (entitlementService != null)
                {
                    variant = entitlementService.EntitledEdition;
                }
                // The separator depends on whether a query string already exists: a URL containing
                // ? gets & and one without gets ?.
                if (url.Contains("?"))
                {
                    url += "&";
                }
                else
                {
                    url += "?";
                }
                string keyword = string.Empty;
                try
                {
                    // Keyword is reached through DataContext, a dependency property that has to be
                    // read on the control's dispatcher thread, and Invoke blocks until that is
                    // done. If Keyword is null, EscapeDataString throws; the error is logged and q
                    // stays empty.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        keyword = Uri.EscapeDataString((this.DataContext as GlobalSearchViewModel).Keyword);
                        
                    }));
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error(string.Format("HelpPanel: Error encoding url params : URL = {0}, Keyword={1}, Exception={2}", url, (this.DataContext as GlobalSearchViewModel).Keyword, ex));
                }
                // With an edition value of 3 and the keyword tax form, the appended text is
                // p=windows&e=3&q=tax%20form. The format D prints the edition's integer value in
                // decimal.
                url += string.Format("p={0}&e={1}&q={2}", "windows", ((int)variant).ToString("D"), keyword);
            }
            return url;
        }

        /// <summary>
        /// Method to get os version
        /// </summary>
        private string GetOSVersion()
        {
            // Checks run from newest to oldest and the first match wins; unmatched versions keep
            // the plain Windows default.
            string os = "Windows";
            if (OSInfo.IsWin10)
            {
                os = "Windows 10";
            }
            else if (OSInfo.IsWin8dot1)
            {
                os = "Windows 8.1";
            }
            else if (OSInfo.IsWin8)
            {
                os = "Windows 8";
            }
            else if (OSInfo.IsWin7)
            {
                os = "Windows 7";
            }
            else if (OSInfo.IsVista)
            {
                os = "Windows Vista";
            }
            else if (OSInfo.IsXP)
            {
                os = "Windows XP";
            }

            return os;
        }

        private string GetUrl(string arguments)
        {
            var url = string.Empty;

            // A null argument yields an empty string, which HandleUrl treats as nothing to open;
            // an empty argument ends the same way below.
            if (arguments == null)
            {
                Logger.Instance().Error("HelpPanel: Unable to GetUrl from NULL event args. ");
                return url;
            }

            if (arguments.Length >= 1)
            {
                Uri uri;
                // Only absolute http or https URLs pass. Relative paths and other schemes, such as
                // file or javascript, are logged and rejected.
                if (Uri.TryCreate(arguments, UriKind.Absolute, out uri)
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    url = (arguments).ToString();
                }
                else
                {
                    Logger.Instance().Error("HelpPanel: Unable to GetUrl from event args. Argument is not an http or https URL.");
                }
            }
            else
            {
                Logger.Instance().Error(string.Format("HelpPanel: Unable to GetUrl from event args. Arguments length = {0}", arguments.Length));
            }

            return url;
        }

        private void UnregisterFromEvents()
        {
            Logger.Instance().Info("HelpPanel: UnregisterFromEvents");
            // Only detaches when RegisterForEvents has run. The browser is left in the placeholder
            // rather than disposed, and a later registration disposes it when building a new one.
            if (mySubscribedToEvents)
            {
                if (this.DataContext != null)
                {
                    (this.DataContext as GlobalSearchViewModel).SearchOnHelpPanel -= new EventHandler<SearchEventArgs>(GlobalSearchUC_SearchOnHelpPanel);
                    (this.DataContext as GlobalSearchViewModel).ReloadHelpPanel -= new EventHandler(GlobalSearchUC_ReloadHelpPanel);
                }

                if (cefPlaceHolder.Content != null && cefPlaceHolder.Content is CefWebControl)
                {
                    (cefPlaceHolder.Content as CefWebControl).ContextMenuOpening -= HelpWidgetControl_ContextMenuOpening;
                    (cefPlaceHolder.Content as CefWebControl).LoadError -= HelpWidgetControl_LoadError;
                }
            }
            // Cleared so the next Loaded subscribes again and builds a fresh browser.
            mySubscribedToEvents = false;
        }

        #endregion //Events

        #region ICefHandlers Members

        public void OnBeforeResourceLoad(IRequest request, Action<bool> callback)
        {
            return;
        }

        public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
            Logger.Instance().Info("GlobalSearchUC::OnRenderProcessTerminated - Process Terminated. Termination Status is " + status.ToString());

            // Only a killed render process triggers recovery; other statuses are just logged.
            // Recovery runs synchronously on the UI thread: detach, dispose the dead browser, then
            // rebuild with the asset page and the Interop object.
            if (status == CefTerminationStatus.ProcessWasKilled)
            {
                Logger.Instance().Info("GlobalSearchUC::OnRenderProcessTerminated - Process Was Killed");
                this.Dispatcher.Invoke(new Action(() => 
                {
                    // Unregistering first clears the subscription flag; otherwise
                    // RegisterForEvents would skip all of its setup.
                    UnregisterFromEvents(); 
                    (cefPlaceHolder.Content as CefWebControl).Dispose(); 
                    RegisterForEvents(); 
                }), System.Windows.Threading.DispatcherPriority.Normal);
            }   
        }
        #endregion

        public static readonly DependencyProperty IsOpenedProperty =
            DependencyProperty.Register(
                "IsOpened",
                typeof(bool),
                typeof(GlobalSearchUC),
            new PropertyMetadata(false));

        public bool IsOpened
        {
            get { return (bool)GetValue(IsOpenedProperty); }
            set { SetValue(IsOpenedProperty, value); }
        }

        private void headerPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove works only while the left button is down, so other buttons are
            // ignored.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // Dragging happens only when this control sits directly in a Grid that is itself the
            // content of a Window.
            var ucParent = this.Parent as Grid;
            if (ucParent != null)
            {
                var window = ucParent.Parent as Window;
                if (window != null)
                {
                    window.DragMove();
                }
            }
        }
    }
}
