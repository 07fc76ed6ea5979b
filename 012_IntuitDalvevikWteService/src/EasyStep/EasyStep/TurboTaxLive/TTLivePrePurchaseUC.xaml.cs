/*
 * Shows the pre-purchase expert screen. The parameterless constructor publishes a
 * ShowPrePurchaseScreen metric whose topic is review when isFile is set and start otherwise. The
 * BackOnly and IsFile setters store their value and pass it to the TTLivePrePurchaseViewModel in
 * DataContext when DataContext holds one. The constructor that takes a ViewExecutionContext sends
 * no metric.
 */
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Analytics.TTLive;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.TurboTaxLive
{
    public partial class TTLivePrePurchaseUC : UserControl
    {
        private bool backOnly = false;
        private bool isFile = false;

        public TTLivePrePurchaseUC()
        {
            InitializeComponent();
            TTLivePrePurchaseViewModel viewModel = new TTLivePrePurchaseViewModel();
            this.DataContext = viewModel;

            LiveTaxAdviceMetrix metrix = new LiveTaxAdviceMetrix
            {
                screen = TTLiveScreen.PrePurchase.ToString(),
                eventName = TTLiveEvent.ShowPrePurchaseScreen.ToString(),
                efstatus = ElectronicFilingStatus.GetEFileStatusText()
            };

            // The topic is read from the isFile field as it stands during construction, before any
            // setter can run.
            if (isFile)
            {
                metrix.topic = TTLiveTopic.review.ToString();
            }
            else
            {
                metrix.topic = TTLiveTopic.start.ToString();
            }

            // send to old analytics
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(metrix) { SendToSplunk = true });
        }

        public TTLivePrePurchaseUC(ViewExecutionContext env)
        {
            InitializeComponent();
            this.DataContext = new TTLivePrePurchaseViewModel(env);
        }

        public bool BackOnly
        {
            get
            {

                return backOnly;
            }
            set
            {
                backOnly = value;

                // If DataContext is not this view model type the cast gives null, and only the
                // stored field changes.
                TTLivePrePurchaseViewModel viewModel = this.DataContext as TTLivePrePurchaseViewModel;
                if (viewModel != null)
                {
                    viewModel.SetBackOnlyValue(backOnly);
                }
            }
        }

        public bool IsFile
        {
            get
            {

                return isFile;
            }
            set
            {
                isFile = value;

                // This follows the same null-checked hand-off as BackOnly, so the field and the
                // view model agree whenever the view model is present.
                TTLivePrePurchaseViewModel viewModel = this.DataContext as TTLivePrePurchaseViewModel;
                if (viewModel != null)
                {
                    viewModel.SetIsFileValue(isFile);
                }
            }
        }
    }
}
