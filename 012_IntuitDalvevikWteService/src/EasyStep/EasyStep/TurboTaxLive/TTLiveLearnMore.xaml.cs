/*
 * Shows a modal window that embeds the view model's URL in a Chromium-based WinForms web control,
 * hosted inside WPF through a WindowsFormsHost when the CEF setting allows it. Every construction
 * publishes a Learn More Pop-up click metric. The view-model constructor then wires the view
 * model's RequestClose event to Close. The Closing handler disposes the web control and its host.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.Factory;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Kernel.Config;
using ServiceMediator = Intuit.Dalvevik.Wte.Kernel.ServiceMediator;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.TurboTaxLive
{
    /// <summary>
    /// Interaction logic for TTLiveLearnMore.xaml
    /// </summary>
    public partial class TTLiveLearnMore : Window
    {
        /// <summary>
        /// Key looked up in ConfigConst.WntaConfiguration; when the key is absent the embedded
        /// browser counts as enabled, because the lookup defaults to true.
        /// </summary>
        private const string cefEnabledKey = "Intuit.Dalvevik.Wte.Service.CefEnabled";

        #region Constructor

        public TTLiveLearnMore()
        {
            InitializeComponent();

            Analytics.TTLive.TTLiveItemClick item = new Analytics.TTLive.TTLiveItemClick()
            {
                ItemCategory = Analytics.TTLive.ItemCategory.EasyStep.ToString(),
                ItemType = Analytics.TTLive.ItemType.TTLiveEasyStepLink.ToString(),
                ItemName = "Learn More Pop-up",
                TimeStamp = DateTime.Now.ToString()
            };
            // The metric is published on every construction, including through the view-model
            // constructor, which chains to this one first.
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(item) { SendToSplunk = true });
        }

        /// <summary>
        /// Create a new TTLiveLearnMore with a specified view model
        /// </summary>
        /// <param name="vm"></param>
        public TTLiveLearnMore(TTLiveLearnMoreViewModel vm)
            : this()
        {
            if (vm != null)
            {
                this.DataContext = vm;
                // Lets the view model close the window: raising RequestClose, as its CloseCommand
                // does, calls Close, which raises Closing and so disposes the browser control.
                vm.RequestClose += (a, b) =>
                {
                    Close();
                };
                this.ViewModel = vm;
            }

            // If configured, show the video in a CEF (Chromium Embedded Framework) browser control.
            bool cefEnabled = Map.ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(cefEnabledKey, defaultValue: true);

            InitializeComponent();

            if (cefEnabled)
            {
                // With no URL nothing is embedded, and the constructor returns before the Closing
                // handler is attached; in that case no control exists that would need disposing.
                if (vm == null || String.IsNullOrWhiteSpace(vm.URL))
                {
                    return;
                }

                // The control is a WinForms control, so it is placed in a WindowsFormsHost, and
                // the host is set as the content of cefPlaceHolder to show it in the WPF layout.
                cefWebControl = new Map.UI.WinForm.CefWinWebControl(vm.URL);
                cefWindowHost = new System.Windows.Forms.Integration.WindowsFormsHost();
                cefWindowHost.Child = cefWebControl;
                cefPlaceHolder.Content = cefWindowHost;
            }

            Closing += new System.ComponentModel.CancelEventHandler(TTLiveLearnMore_Closing);
        }

        private void TTLiveLearnMore_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The null-conditional calls cover the CEF-disabled case, where neither object was
            // created; the control is disposed before the host that contains it.
            cefWebControl?.Dispose();
            cefWindowHost?.Dispose();
        }

        #endregion

        #region Properties

        public TTLiveLearnMoreViewModel ViewModel { get; private set; }

        private Map.UI.WinForm.CefWinWebControl cefWebControl;
        private System.Windows.Forms.Integration.WindowsFormsHost cefWindowHost;

        #endregion
    }
}
