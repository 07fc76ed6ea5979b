/*
 * Hosts the print preview. A view model built from the temp file path supplies a URI, which is
 * loaded in an embedded Chromium control inside a WinForms host when the CEF setting is on
 * (default true). The preview element is registered with the field masker. The browser's progress
 * events switch between the wait cursor and the cursor saved at construction. The unload handler
 * is attached only when CEF is on; it unmasks the element, unhooks the control's events and
 * disposes the hosted content.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Printer.ViewModel;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare;
using Intuit.Dalvevik.Wte.Service.Reporter;
using CefSharp;

namespace Intuit.Dalvevik.Wte.Service.Printer.Wpf
{
    public partial class PreviewWindow : Window, ICefHandlers
    {
        private PrintPreviewViewModel viewModel;
        /// <summary>
        /// The cursor override in effect at construction, restored when progress closes so the wait
        /// cursor does not outlive loading.
        /// </summary>
        private Cursor defaultCursor;

        private string tempFilePath = "";
        bool cefEnabled = false;
        List<UIElement> listOfElementsToMask = new List<UIElement>();

        public PreviewWindow(string path)
        {
            tempFilePath = path;
            viewModel = new PrintPreviewViewModel(tempFilePath);
            InitializeComponent();

            // Captured after InitializeComponent, before any browser exists that could raise
            // ShowProgress.
            defaultCursor = Mouse.OverrideCursor;
            DataContext = viewModel;


            var configuration = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // A missing key counts as enabled.
            cefEnabled = configuration.GetBoolean("Intuit.Dalvevik.Wte.Service.CefEnabled", true);
            listOfElementsToMask.Add(printPreviewWindow);
            GlanceFieldMasker.Instance.MaskElements(listOfElementsToMask);
            if (cefEnabled)
            {
                InitializeWebBrowser();
                // Hooked only together with the browser, because OnUnloaded casts
                // cefPlaceHolder.Content to the WindowsFormsHost that InitializeWebBrowser
                // creates.
                Unloaded += OnUnloaded;
            }
        }
        private void InitializeWebBrowser()
        {
            CefWinWebControl myBrowser = new CefWinWebControl(viewModel.URI.AbsoluteUri);
            
            // A WindowsFormsHost is needed to place the WinForms browser control inside WPF
            // content.
            var host = new System.Windows.Forms.Integration.WindowsFormsHost { Child = myBrowser };
            cefPlaceHolder.Content = host;

            if (myBrowser != null)
            {
                myBrowser.AllowDrop = false;
                // Registers this window as the browser's ICefHandlers, so OnBeforeResourceLoad and
                // OnRenderProcessTerminated receive its callbacks.
                myBrowser.SetHandlers(this);
                myBrowser.ShowProgress += OnShowProgress;
                myBrowser.CloseProgress += OnCloseProgress;
                myBrowser.LoadError += CefWebControl_LoadError;
            }
        }

        void OnCloseProgress(object sender, RoutedEventArgs e)
        {
            CEFWebControl_CloseProgress();
        }

        void OnShowProgress(object sender, RoutedEventArgs e)
        {
            CEFWebControl_ShowProgress();
        }

        private void CefWebControl_LoadError(object sender, LoadErrorEventArgs e)
        {
            Logger.Instance().Debug("LoadError of Preview PDF triggered");
            if (e != null && e.Frame != null)
            {
                // The cursor is reset only when some URL is known and the error code is not None;
                // otherwise the wait cursor stays until CloseProgress fires.
                if (!string.IsNullOrWhiteSpace(e.Frame.Url) || !string.IsNullOrWhiteSpace(e.FailedUrl))
                {
                    if (viewModel != null && sender is CefWinWebControl && e.ErrorCode != CefErrorCode.None)
                    {
                        CEFWebControl_CloseProgress();
                    }
                }
            }
            Logger.Instance().Debug("LoadError of Preview PDF completed");
        }

        /// <summary>
        /// Accepts null, and any exception is logged rather than rethrown so that OnUnloaded still
        /// reaches disposal.
        /// </summary>
        private void UnregisterWebBrowserEvents(CefWinWebControl cefWinWebControl = null)
        {
            try
            {
                if (cefWinWebControl != null)
                {
                    Logger.Instance().Info(" Preview PDF::UnregisterWebBrowserEvents - Unregister Events");
                    cefWinWebControl.LoadError -= CefWebControl_LoadError;
                    cefWinWebControl.ShowProgress -= OnShowProgress;
                    cefWinWebControl.CloseProgress -= OnCloseProgress;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Preview PDF::UnregisterWebBrowserEvents: Error on unregister WebControl events" + ex);
            }
        }

        internal void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Unhooks itself first, so a repeated Unloaded event does not unmask or dispose a
            // second time.
            Unloaded -= OnUnloaded;
            GlanceFieldMasker.Instance.UnMaskElements(listOfElementsToMask);
            System.Windows.Forms.Integration.WindowsFormsHost web = (System.Windows.Forms.Integration.WindowsFormsHost)cefPlaceHolder.Content;
            UnregisterWebBrowserEvents((CefWinWebControl)web.Child);
            CefWinExtensions.DisposeCefContentControl(cefPlaceHolder);
        }

        /// <summary>
        /// Tags the report as a background exception of the Preview PDF feature.
        /// </summary>
        private void SendErrorReportInBackground(Exception ex)
        {
            const string feature = "Preview PDF";
            Dictionary<string, string> features = new Dictionary<string, string>()
            {
                {"BackgroundException", "True"},
                {"Feature", feature}
            };
            ProblemReporterService.Instance.SendReportInBackground(this, ex, feature, features);
        }

        private void CEFWebControl_ShowProgress()
        {
            // Dispatcher.Invoke runs the cursor change on the window's UI thread and blocks the
            // caller until it is done.
            Dispatcher.Invoke(()=>
            {
                Mouse.OverrideCursor = Cursors.Wait;
            });
        }
        private void CEFWebControl_CloseProgress()
        {
            Dispatcher.Invoke(()=>
            {
                Mouse.OverrideCursor = defaultCursor;
            });
        }

        public void OnBeforeResourceLoad(IRequest request, Action<bool> callback) {}

        /// <summary>
        /// Only logs: an info line when the control reports a crash, then an error carrying the
        /// termination status in every case. The window is neither closed nor reloaded.
        /// </summary>
        public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
            if (CefWinWebControl.IsCrashed)
            {
                Logger.Instance().Info("PDF Preview::OnRenderProcessTerminated - CEF View Crashed");
            }
            var sStatus = status.ToString();
            Logger.Instance().Error(string.Format("PDF Preview::OnRenderProcessTerminated: Failed with Termination Status: {0}", sStatus));
        }
    }
}
