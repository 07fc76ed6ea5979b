/*
 * Shows an order-history web page in a WPF window by wrapping a WinForms Chromium control in a
 * WindowsFormsHost placed in cefPlaceHolder. The constructor builds the view model, subscribes to
 * its upload-bytes-and-headers event, and creates the browser at the view model's URI. After each
 * main-frame load it wires the page's done and close elements to a registered interop object that
 * closes this window. A load error with a nonzero code swaps in the view model's error URL and
 * reloads, while progress events toggle a wait cursor. On unload the window detaches its handlers
 * and disposes the host.
 */
using CefSharp;
using CefSharp.WinForms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel;
using Intuit.Dalvevik.Wte.Service.Reporter;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.WPF
{
    public partial class OrderHistory : Window, ICefHandlers
    {
        /// <summary>
        /// Registered with OrderHistory as owner and the folder-name constant as default, the same
        /// value the constructor assigns, so it reads OrderHistory unless set later.
        /// </summary>
        public static readonly DependencyProperty CacheFolderNameProperty =
            DependencyProperty.Register("CacheFolderName", typeof(string), typeof(OrderHistory), new PropertyMetadata(ORDER_HISTORY_CACHE_FOLDER_NAME));

        private OrderHistoryViewModel viewModel;
        private const string ORDER_HISTORY_CACHE_FOLDER_NAME = "OrderHistory";
        /// <summary>
        /// Holds Mouse.OverrideCursor as it was at construction, so the end of a load restores that
        /// cursor rather than clearing it.
        /// </summary>
        private Cursor defaultCursor = null;
        /// <summary>
        /// Key read from the product URL configuration in OnSetUploadBytesAndExtraHeaders.
        /// </summary>
        private const string key = "OnLine.EntitlementOrderHistory";

        public string CacheFolderName
        {
            get { return (string)GetValue(CacheFolderNameProperty); }
            set { SetValue(CacheFolderNameProperty, value); }
        }

        public OrderHistory()
        {
            CacheFolderName = ORDER_HISTORY_CACHE_FOLDER_NAME;
            viewModel = new OrderHistoryViewModel();
            // The subscription is removed again on a qualifying load error and on unload.
            viewModel.SetUploadBytesAndExtraHeaders += OnSetUploadBytesAndExtraHeaders;
            this.InitializeComponent();
            defaultCursor = Mouse.OverrideCursor;
            DataContext = viewModel;
            // Must follow InitializeComponent, which creates the cefPlaceHolder that the browser
            // host goes into; it also needs viewModel and its URI to exist already.
            InitializeWebBrowser();
            this.Unloaded += new RoutedEventHandler(OnUnloaded);
        }

        private void InitializeWebBrowser()
        {
            CefWinWebControl _cefWinWebControl = new CefWinWebControl(viewModel.URI.AbsoluteUri);
            WindowsFormsHost windowsFormsHost = new WindowsFormsHost();
            windowsFormsHost.Child = _cefWinWebControl;
            // The WinForms control needs a WindowsFormsHost to live inside WPF content.
            cefPlaceHolder.Content = windowsFormsHost;
            if (_cefWinWebControl != null)
            {
                try
                {
                    _cefWinWebControl.AllowDrop = false;
                    // Passes this window as the control's ICefHandlers implementation, so the
                    // resource-load and render-process callbacks below receive its events.
                    _cefWinWebControl.SetHandlers(this);
                    BoundObj _boundObj = new BoundObj(this, _cefWinWebControl);
                    // With no name converter the bound methods keep their .NET names, which the
                    // injected script relies on when it calls interop.ttddone and
                    // interop.ttaxClose.
                    _cefWinWebControl.JavascriptObjectRepository.NameConverter = null;
                    // A failure registering the object is logged and reported in the background;
                    // the event wiring below still runs.
                    _cefWinWebControl.JavascriptObjectRepository.Register("interop", _boundObj);
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("OrderHistory: Error adding Interop JavaScript object.\n" + ex);
                    SendErrorReportInBackground(ex);
                }

                _cefWinWebControl.ShowProgress += new RoutedEventHandler(OnShowProgress);
                _cefWinWebControl.CloseProgress += new RoutedEventHandler(OnCloseProgress);
                _cefWinWebControl.LoadError += new EventHandler<LoadErrorEventArgs>(CefWebControl_LoadError);
                // Script is injected only for main-frame loads, so subframe loads attach no
                // listeners.
                _cefWinWebControl.FrameLoadEnd += (sender, args) =>
                {
                   
                    if (args.Frame.IsMain)
                    {
                        // Each script first binds the registered interop object through
                        // CefSharp.BindObjectAsync and then adds a click listener to the element
                        // with the given id; the doubled braces escape literal braces inside
                        // string.Format.
                        string SET_DONE_LINK_INTEROP = "document.getElementById('ttdDone').addEventListener('click',function(){interop.ttddone();})";
                        args.Frame.ExecuteJavaScriptAsync(string.Format("CefSharp.BindObjectAsync(\"interop\").then(function(result){{ {0} }});", SET_DONE_LINK_INTEROP), "about:blank");

                        string SET_CLOSE_INTEROP = "document.getElementById('ttax_Close').addEventListener('click',function(){interop.ttaxClose();})";
                        args.Frame.ExecuteJavaScriptAsync(string.Format("CefSharp.BindObjectAsync(\"interop\").then(function(result){{ {0} }});", SET_CLOSE_INTEROP), "about:blank");
                    }
                };
            }
                
        }

        /// <summary>
        /// Disposes the host only when the placeholder holds a WindowsFormsHost; exceptions are
        /// logged and swallowed.
        /// </summary>
        private void DisposeCefBrowser()
        {
            try
            {
                if (cefPlaceHolder.Content != null && (cefPlaceHolder.Content is WindowsFormsHost))
                {
                    WindowsFormsHost _windowsFormsHost = ((WindowsFormsHost)cefPlaceHolder.Content);
                    if(_windowsFormsHost !=null)
                        _windowsFormsHost.Dispose();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("OrderHistory::Unable to Dispose Browser" + ex);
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
        /// Reacts only when the event has a frame, some URL is present and the error code is not
        /// None; it then unsubscribes and nulls the view model's SetUploadBytesAndExtraHeaders,
        /// points the view model at its error URL and reloads the control.
        /// </summary>
        private void CefWebControl_LoadError(object sender, LoadErrorEventArgs e)
        {
            Logger.Instance().Debug("LoadError of Order History triggered");
            if (e != null && e.Frame != null)
            {
                // Either the frame's URL or the failed URL must be non-blank; an event with both
                // empty is only logged.
                if (!string.IsNullOrWhiteSpace(e.Frame.Url) || !string.IsNullOrWhiteSpace(e.FailedUrl))
                {
                    if ((viewModel != null))
                    {
                        var cefWinWebControl = sender as CefWinWebControl;
                        if (cefWinWebControl != null && (e.ErrorCode != CefErrorCode.None))
                        {
                            viewModel.SetUploadBytesAndExtraHeaders -= OnSetUploadBytesAndExtraHeaders;
                            viewModel.SetUploadBytesAndExtraHeaders = null;
                            viewModel.URI = new Uri(viewModel.NavigateErrorURL);
                            cefWinWebControl.Load(viewModel.URI.AbsoluteUri);
                        }
                    }
                }
            }
            Logger.Instance().Debug("LoadError of Order History completed");
        }

        /// <summary>
        /// The parameter defaults to null, in which case nothing is removed. Removing with a new
        /// delegate of the same method works because delegate equality compares target and method.
        /// </summary>
        private void UnregisterWebBrowserEvents(CefWinWebControl cefWinWebControl = null)
        {
            try
            {
                if (cefWinWebControl != null)
                {
                    Logger.Instance().Info("OrderHistory::UnregisterWebBrowserEvents - Unregister Events");
                    cefWinWebControl.LoadError -= new EventHandler<LoadErrorEventArgs>(CefWebControl_LoadError);
                    cefWinWebControl.ShowProgress -= new RoutedEventHandler(OnShowProgress);
                    cefWinWebControl.CloseProgress -= new RoutedEventHandler(OnCloseProgress);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error($"OrderHistory::UnregisterWebBrowserEvents: Error on unregister WebControl events{ex}");
            }


        }

        /// <summary>
        /// It detaches itself first, so a later Unloaded does not repeat the teardown.
        /// </summary>
        internal void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= new RoutedEventHandler(OnUnloaded);
            // The casts assume the placeholder still holds the host created in
            // InitializeWebBrowser with a CefWinWebControl child.
            var windowsFormsHost = (WindowsFormsHost)cefPlaceHolder.Content;
            UnregisterWebBrowserEvents((CefWinWebControl)windowsFormsHost.Child);
            DisposeCefBrowser();

            if (viewModel != null)
            {
                viewModel.SetUploadBytesAndExtraHeaders -= OnSetUploadBytesAndExtraHeaders;
            }
        }

        /// <summary>
        /// Copies the supplied body and headers into static members shared by every
        /// CefWinWebControl and turns interception on; nothing is set while the placeholder is null
        /// or CEF is not initialized.
        /// </summary>
        private void OnSetUploadBytesAndExtraHeaders(byte[] uploadBytes, Dictionary<string, string> extraHeader)
        {
            if (cefPlaceHolder != null && Cef.IsInitialized)
            {
                CefWinWebControl.ExtraHeaders = extraHeader;
                CefWinWebControl.UploadBytes = uploadBytes;
                CefWinWebControl.interceptionEnabled = true;
                // string.Empty is passed as the fallback value for the key lookup.
                CefWinWebControl.decodedURL = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, key, string.Empty);
            }
        }

        /// <summary>
        /// Reports under the feature name OrderHistory, tagged as a background exception in the
        /// context dictionary.
        /// </summary>
        private void SendErrorReportInBackground(Exception ex)
        {
            string feature = ORDER_HISTORY_CACHE_FOLDER_NAME;
            var context = new Dictionary<string, string>()
            {
                { "BackgroundException", Boolean.TrueString },
                { "Feature", feature }
            };
            ProblemReporterService.Instance.SendReportInBackground(this, ex, feature, context, false);
        }

        /// <summary>
        /// Progress events may be raised off the UI thread, and Mouse.OverrideCursor must be set on
        /// it, hence Dispatcher.Invoke.
        /// </summary>
        private void CEFWebControl_ShowProgress()
        {
            this.Dispatcher.Invoke(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait;
            });
        }

        private void CEFWebControl_CloseProgress()
        {
            // Restores the cursor captured at construction rather than resetting it to null.
            this.Dispatcher.Invoke(() =>
            {
                Mouse.OverrideCursor = defaultCursor;
            });
        }

        #region ICefHandlers member

        /// <summary>
        /// Does nothing, and never invokes the callback.
        /// </summary>
        public void OnBeforeResourceLoad(IRequest request, Action<bool> callback)
        {
            //Empty Implementation
        }

        /// <summary>
        /// Always logs the termination status as an error, adding an info entry when the static
        /// IsCrashed flag is set; the window stays open.
        /// </summary>
        public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
            if (CefWinWebControl.IsCrashed)
            {
                Logger.Instance().Info("OrderHistory::OnRenderProcessTerminated - CEF View Crashed");
            }
            var errorStatus = status.ToString();
            Logger.Instance().Error($"OrderHistory::OnRenderProcessTerminated: Failed with Termination Status: {errorStatus}");
        }
        #endregion //ICefHandlers member
    }
}
