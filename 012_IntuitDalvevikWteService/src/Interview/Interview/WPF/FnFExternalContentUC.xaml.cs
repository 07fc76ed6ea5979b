using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Awesomium.Core;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using ContextMenu = System.Windows.Controls.ContextMenu;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF
{
    /// <summary>
    /// Interaction logic for FnFExternalContentUC.xaml
    /// </summary>
    public partial class FnFExternalContentUC : UserControl
    {
        private const string EXTERNAL_CONTENT_CACHE_FOLDER_NAME = "FnFExternalContent";

        /// <summary>
        /// Declaring dependency property.
        /// </summary>
        public static readonly DependencyProperty CacheFolderNameProperty =
          DependencyProperty.Register("CacheFolderName", typeof(string), typeof(FnFExternalContentUC),
              new PropertyMetadata(EXTERNAL_CONTENT_CACHE_FOLDER_NAME));


        private Cursor myCursor;
        private FnFExternalContentViewModel myViewModel;


        /// <summary>
        /// Gets or sets a CacheFolderName property.
        /// </summary>
        public string CacheFolderName
        {
            get { return (string)GetValue(CacheFolderNameProperty); }
            set { SetValue(CacheFolderNameProperty, value); }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FnFExternalContentUC(string fileName)
        {
            // Set before InitializeComponent so XAML sees the cache folder name when the web
            // control is created.
            this.CacheFolderName = EXTERNAL_CONTENT_CACHE_FOLDER_NAME;
            myViewModel = new FnFExternalContentViewModel(fileName);
            // Subscribed before DataContext is set, because binding the view model's URI is what
            // invokes this handler.
            myViewModel.SetUploadBytesAndExtraHeaders += OnSetUploadBytesAndExtraHeaders;
            this.InitializeComponent();
            InitializeWebBrowser();

            this.DataContext = myViewModel;
            this.Loaded += ExternalContentUC_Loaded;
            this.Unloaded += ExternalContentUC_Unloaded;
        }

        void ExternalContentUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Recorded on Loaded so OnNavigatedPage can restore this control's cursor after the
            // wait cursor.
            myCursor = this.Cursor;
        }

        void ExternalContentUC_Unloaded(object sender, RoutedEventArgs e)
        {
            Logger.Instance().Info("FnFExternalContentUC::ExternalContentUC_Unloaded");
            // Every handler is removed on unload, so a control that is loaded again will not
            // re-register these events.
            this.Loaded -= ExternalContentUC_Loaded;
            this.Unloaded -= ExternalContentUC_Unloaded;

            if (myViewModel != null)
            {
                myViewModel.SetUploadBytesAndExtraHeaders -= OnSetUploadBytesAndExtraHeaders;
            }

            this.UnregisterWebBrowserEvents();
        }

        #region Awesomium

        /// <summary>
        /// Initializes the Awesomium Web Browser.
        /// </summary>
        private void InitializeWebBrowser()
        {
            // Bind Awesomium Events to deal with web content crashes and failure to load web content.
            Logger.Instance().Info("FnFExternalContentUC::InitializeWebBrowser");
            // Events are only hooked on a live, uncrashed view; a crashed one never gets the
            // navigation cursor handlers.
            if (this.awesomiumWebControl != null && !this.awesomiumWebControl.IsCrashed)
            {
                Logger.Instance().Info("FnFExternalContentUC::InitializeWebBrowser - Register Events");
                this.awesomiumWebControl.LoadingFrameFailed += awesomiumWebControl_LoadingFrameFailed;
                this.awesomiumWebControl.Crashed += awesomiumWebControl_Crashed;
                this.awesomiumWebControl.NavigatingPage += OnNavigatingPage;
                this.awesomiumWebControl.NavigatedPage += OnNavigatedPage;
            }
        }

        /// <summary>
        /// Removes the web browser event handlers.
        /// </summary>
        private void UnregisterWebBrowserEvents()
        {
            // Remove Awesomium Events
            try
            {
                if (this.awesomiumWebControl != null)
                {
                    Logger.Instance().Info("FnFExternalContentUC::UnregisterWebBrowserEvents - Unregister Events");
                    this.awesomiumWebControl.LoadingFrameFailed -= awesomiumWebControl_LoadingFrameFailed;
                    this.awesomiumWebControl.Crashed -= awesomiumWebControl_Crashed;
                    this.awesomiumWebControl.NavigatingPage -= OnNavigatingPage;
                    this.awesomiumWebControl.NavigatedPage -= OnNavigatedPage;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("FnFExternalContentUC::UnregisterWebBrowserEvents: Error on unregister WebControl events" + ex);
            }
        }

        /// <summary>
        /// Logs a failure of the web browser to load content.
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event arguments</param>
        void awesomiumWebControl_LoadingFrameFailed(object sender, LoadingFrameFailedEventArgs e)
        {
            Logger.Instance().Info("FnFExternalContentUC::awesomiumWebControl_LoadingFrameFailed - Loading Frame Failed");

            if (e != null && e.Url != null)
            {
                string url = e.Url.GetLeftPart(UriPartial.Path);
                Logger.Instance().Error(string.Format("FnFExternalContentUC::awesomiumWebControl_LoadingFrameFailed: Failed to load the upgrade external content. URL: {0}, Error Code: {1}", url, e.ErrorCode));
            }
        }

        void awesomiumWebControl_Crashed(object sender, CrashedEventArgs e)
        {
            Logger.Instance().Info("FnFExternalContentUC::awesomiumWebControl_Crashed - Awesomium View Crashed");
            if (e != null)
            {
                string status = e.Status.ToString();
                Logger.Instance().Error(string.Format("FnFExternalContentUC::awesomiumWebControl_Crashed: Failed to load the upgrade external content. Termination Status: {0}", status));
            }

            // After a crash the handlers are dropped, so later navigation events no longer change
            // the cursor.
            this.UnregisterWebBrowserEvents();
        }

        private void OnNavigatingPage(object sender, RoutedEventArgs e)
        {
            // Change cursor to waiting until the whole page is loaded.
            Mouse.OverrideCursor = Cursors.Wait;
        }

        private void OnNavigatedPage(object sender, RoutedEventArgs e)
        {
            // Set the cursor back.
            Mouse.OverrideCursor = myCursor;
        }

        /// <summary>
        /// Hook into the Awesoium resource interceptor so we can add some extra headers to the 
        /// "main_frame" request. If we need to add additional headers to the other resources like
        /// CSS, scripts, images etc., we need to create a new request in the interceptor.
        /// </summary>
        /// <param name="uploadBytes"> data to send separated with a&</param>
        /// <param name="extraHeader"> Extra header data will need to be added in the in the header</param>
        private void OnSetUploadBytesAndExtraHeaders(byte[] uploadBytes, Dictionary<string, string> extraHeader)
        {
            // Nothing is intercepted if the web core is not yet initialized, so the page then
            // loads without the POST body or headers.
            if (WebCore.IsInitialized)
            {
                // Want to intercept the Awesomium requests and modify the headers and the upload bytes
                AwesomiumResourceInterceptor.ExtraHeaders = extraHeader;
                AwesomiumResourceInterceptor.UploadBytes = uploadBytes;
                AwesomiumResourceInterceptor.InterceptionEnabled = true;
            }
        }
        #endregion
    }
}
