/*
 * Hosts an Awesomium web view for upgrade content and ties its lifetime to the WPF load cycle.
 * Construction builds the XAML tree, then attaches crash and frame-failure handlers to the web
 * control. Loading publishes UpgradeScreenStatusChangedEvent with IsUpgradeScreen true. Unloading
 * publishes it with false, detaches the load handlers, unloads the view model held in DataContext,
 * and collapses and detaches the web control. A crash runs the same web-control teardown, and two
 * progress handlers publish Progress events to show or clear a loading indicator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using Awesomium.Windows.Controls;
using Awesomium.Core;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Upgrade
{
    /// <summary>
    /// Interaction logic for UpgradeExternalContentUC.xaml
    /// </summary>
    public partial class UpgradeExternalContentUC : UserControl
    {
        /// <summary>
        /// This is the default for CacheFolderName. It serves both as the dependency property's
        /// metadata default and as the value the constructor sets.
        /// </summary>
        private const string EXTERNAL_CONTENT_CACHE_FOLDER_NAME = "ExternalContent";

        public UpgradeExternalContentViewModel VM
        {
            get
            {
                // The view model is returned only when DataContext is an
                // UpgradeExternalContentViewModel. Any other or missing context yields null, which
                // the unload handler checks before use.
                if (this.DataContext != null && this.DataContext is UpgradeExternalContentViewModel)
                {
                    return this.DataContext as UpgradeExternalContentViewModel;
                }
                return (null);
            }
        }

        public string CacheFolderName
        {
            get { return (string)GetValue(CacheFolderNameProperty); }
            set { SetValue(CacheFolderNameProperty, value); }
        }
        public static readonly DependencyProperty CacheFolderNameProperty = DependencyProperty.Register("CacheFolderName", typeof(string), typeof(UpgradeExternalContentUC), new PropertyMetadata(EXTERNAL_CONTENT_CACHE_FOLDER_NAME));


        public UpgradeExternalContentUC()
        {
            // The value is set before InitializeComponent, so a value assigned in the XAML can
            // still replace it while the control is built.
            this.CacheFolderName = EXTERNAL_CONTENT_CACHE_FOLDER_NAME;
            InitializeComponent();

            // This must follow InitializeComponent, because awesomiumWebControl is a named element
            // created by the XAML and is null before it.
            InitializeWebBrowser();

            this.Loaded += new RoutedEventHandler(ExternalContentUC_Loaded);
            this.Unloaded += new RoutedEventHandler(ExternalContentUC_Unloaded);
        }

        /// <summary>
        /// This event occurs when the user control is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExternalContentUC_Loaded(object sender, RoutedEventArgs e)
        {
            UseCaseMeditor.EventMediator.Publish(UseCaseEvents.UpgradeScreenStatusChangedEvent, this, new UpgradeScreenStatusArgs { IsUpgradeScreen = true });
        }

        /// <summary>
        /// This event occurs when the user control is unloaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ExternalContentUC_Unloaded(object sender, RoutedEventArgs e)
        {
            UseCaseMeditor.EventMediator.Publish(UseCaseEvents.UpgradeScreenStatusChangedEvent, this, new UpgradeScreenStatusArgs { IsUpgradeScreen = false });

            Logger.Instance().Info("UpgradeExternalContentUC::ExternalContentUC_Unloaded");
            // Removal with new delegate instances works because delegates compare equal by target
            // and method. Once they are removed, loading the same control again no longer
            // publishes the upgrade status or tears anything down.
            this.Loaded -= new RoutedEventHandler(ExternalContentUC_Loaded);
            this.Unloaded -= new RoutedEventHandler(ExternalContentUC_Unloaded);

            //Unload the view model.
            if (this.VM != null)
            {
                Logger.Instance().Info("UpgradeExternalContentUC::ExternalContentUC_Unloaded - Unload ViewModel");
                // Drops the view model's ZoomLevelChanged subscription so the mediator stops
                // calling into it after the control is gone.
                this.VM.UnLoad();
            }

            // The teardown runs last, after the status event and the view-model unload. Its
            // failures are caught inside, so they cannot skip those earlier steps.
            UnregisterWebBrowserEvents();
        }

        /// <summary>
        /// This method initializes web browser and register the event handlers.
        /// </summary>
        private void InitializeWebBrowser()
        {
            Logger.Instance().Info("UpgradeExternalContentUC::InitializeWebBrowser");
            // A crashed or absent web control gets no handlers. The removals in the teardown path
            // then have nothing to detach.
            if (this.awesomiumWebControl != null && !this.awesomiumWebControl.IsCrashed)
            {
                Logger.Instance().Info("UpgradeExternalContentUC::InitializeWebBrowser - Register Events");
                this.awesomiumWebControl.LoadingFrameFailed += new Awesomium.Core.LoadingFrameFailedEventHandler(awesomiumWebControl_LoadingFrameFailed);
                this.awesomiumWebControl.Crashed += new Awesomium.Core.CrashedEventHandler(awesomiumWebControl_Crashed);
            }
        }

        /// <summary>
        /// This method will hide the Awesomium web control and unregister its events.
        /// </summary>
        private void UnregisterWebBrowserEvents()
        {
            try
            {
                Logger.Instance().Info("UpgradeExternalContentUC::UnregisterWebBrowserEvents - Unregister Events and Dispose Awesomium");
                if (awesomiumWebControl != null)
                {
                    Logger.Instance().Info("UpgradeExternalContentUC::UnregisterWebBrowserEvents - Unregister Awesomium Events");
                    // The control is hidden first so the page is no longer shown even if a handler
                    // removal below throws.
                    awesomiumWebControl.Visibility = Visibility.Collapsed;
                    awesomiumWebControl.LoadingFrameFailed -= awesomiumWebControl_LoadingFrameFailed;
                    awesomiumWebControl.Crashed -= awesomiumWebControl_Crashed;
                }
            }
            catch (Exception ex)
            {
                // Teardown errors are logged and sent as an ExternalContent.FailureEvent metric
                // through the async publisher rather than rethrown. Unload and crash handling
                // therefore carry on.
                Logger.Instance().Error("UpgradeExternalContentUC::UnregisterWebBrowserEvents: Error WebCore Dispose.\n" + ex);
                Dictionary<string, string> properties = new Dictionary<string,string>();
                properties.Add("Location", "WebCore Dispose");
                properties.Add("ExceptionType", ex.GetType().ToString());
                properties.Add("ExceptionMessage", ex.Message);
                ServiceMediator.EventMediator.AsyncPublish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("ExternalContent.FailureEvent", properties));
            }
        }

        /// <summary>
        /// This method gets called when Awesomium failed loading the web page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void awesomiumWebControl_LoadingFrameFailed(object sender, LoadingFrameFailedEventArgs e)
        {
            Logger.Instance().Info("UpgradeExternalContentUC::awesomiumWebControl_LoadingFrameFailed - Loading Frame Failed");

            if (e != null && e.Url != null)
            {
                // GetLeftPart with UriPartial.Path keeps the scheme, host, port and path, and
                // drops the query and fragment before the Url is logged.
                string gef_url = e.Url.GetLeftPart(UriPartial.Path);
                Logger.Instance().Error(string.Format("UpgradeExternalContentUC::awesomiumWebControl_LoadingFrameFailed: Failed to load the upgrade external content. URL: {0}, Error Code: {1}", gef_url, e.ErrorCode));
            }
        }

        /// <summary>
        /// Handles the Awesomium Crashed Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void awesomiumWebControl_Crashed(object sender, CrashedEventArgs e)
        {
            Logger.Instance().Info("UpgradeExternalContentUC::awesomiumWebControl_Crashed - Awesomium View Crashed");
            if (e != null)
            {
                string crashed_status = e.Status.ToString();
                Logger.Instance().Error(string.Format("UpgradeExternalContentUC::awesomiumWebControl_Crashed: Failed to load the upgrade external content. Termination Status: {0}", crashed_status));
            }

            // A crash collapses the control and removes both handlers, so no further failure or
            // crash events from the dead view are handled here.
            UnregisterWebBrowserEvents();
        }

        /// <summary>
        /// Event occurs when showing the progress bar for the external content to indicate the content is being loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AwesomiumWebControl_ShowProgress(object sender, RoutedEventArgs e)
        {
            // Publishes a Progress use-case event built from the upgrade label, the loading text
            // and a true flag.
            ProgressEventArgs progressArgs = new ProgressEventArgs("Upgrade", "Loading...", true);
            UseCaseMeditor.EventMediator.Publish(UseCaseEvents.Progress, this, progressArgs);
        }

        /// <summary>
        /// Event occurs when closing the progress bar for the external content.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AwesomiumWebControl_CloseProgress(object sender, RoutedEventArgs e)
        {
            // Publishes a Progress event built with the parameterless constructor, the counterpart
            // of the show handler above.
            ProgressEventArgs progressArgs = new ProgressEventArgs();
            UseCaseMeditor.EventMediator.Publish(UseCaseEvents.Progress, this, progressArgs);
        }
    }
}
