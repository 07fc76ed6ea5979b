/*
 * A WPF user control shows a federal review error screen, bound to a view model that sets its
 * header text and the TT Live upsell flag once, at construction. The header uses the federal error
 * count from FederalReview and picks singular or plural wording. Buttons send an action string
 * through ActionCommand, and ExecuteAction turns it into an interview result code. Metrics events
 * go out when the parameterless control is built and when details are viewed.
 */
using Intuit.Dalvevik.Map.ViewModel;
using System.Windows.Controls;
using System.Web.Script.Serialization;
using System;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Logging;
using System.Windows.Input;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FederalReview
{
    /// <summary>
    /// Interaction logic for StepReviewError.xaml
    /// </summary>
    public partial class StepReviewError : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StepReviewError()
        {
            InitializeComponent();
            StepReviewErrorViewModel viewModel = new StepReviewErrorViewModel();
            DataContext = viewModel;
            // The upsell-screen metric is published only by this constructor, and is sent whether
            // or not the view model enables the upsell.
            var reviewFieldMetrix = new Analytics.TTLive.LiveTaxAdviceMetrix()
            {
                screen = Analytics.TTLive.TTLiveScreen.PrePurchase.ToString(),
                eventName = Analytics.TTLive.TTLiveEvent.ShowUpsellScreen.ToString(),
                topic = Analytics.TTLive.TTLiveTopic.smartCheck.ToString(),
                efstatus = ElectronicFiling.ElectronicFilingStatus.GetEFileStatusText()
            };
            Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(reviewFieldMetrix) { SendToSplunk = true });
        }

        public StepReviewError(ViewExecutionContext env)
        {
            InitializeComponent();
            // This constructor publishes no metrics event.
            this.DataContext = new StepReviewErrorViewModel(env);
        }
    }

    /// <summary>
    /// View model for the error screen. Its header and upsell properties raise PropertyChanged, so
    /// setting them updates the bound view.
    /// </summary>
    class StepReviewErrorViewModel : Interview.Interview.ViewModel.CommandViewModelBase
    {

        private bool showTTLiveUpsell;

        private string errorHeader;

        /// <summary>
        /// Generic command to be used for the RelayCommand
        /// </summary>
        RelayCommand<string> myActionCommand;

        public StepReviewErrorViewModel()
        {
            // myActionCommand stays null here, so the ActionCommand getter later creates a command
            // that routes to ExecuteAction.
            SetDefaultValues();
        }

        public StepReviewErrorViewModel(ViewExecutionContext env)
        {
            // Because the field is already set, the ActionCommand getter returns this command,
            // whose delegate ignores its argument and never reaches ExecuteAction.
            myActionCommand = new RelayCommand<string>((o) => { });

            SetDefaultValues();
        }

        private void SetDefaultValues()
        {
            // The count comes back as a string and is parsed below. A count above 1 selects the
            // plural format, and anything else, 0 included, selects the singular one; for example
            // "3" gives the multiple-error text with 3 and "1" the single-error text.
            string numOfFederalErrors = FederalReview.GetNumberOfFederalErrors();
            // Is1099W2 returns a string, so only the exact value "true" selects the forms wording
            // over the federal wording.
            if (EasyStepActions.Is1099W2() == "true")
            {
                ErrorHeader = int.Parse(numOfFederalErrors) > 1 ? string.Format(Wte.Service.Resources.XAML_Resource.multipleFormsError, numOfFederalErrors) : string.Format(Wte.Service.Resources.XAML_Resource.singleFormsError, numOfFederalErrors);
            }
            else
            {
                ErrorHeader = int.Parse(numOfFederalErrors) > 1 ? string.Format(Wte.Service.Resources.XAML_Resource.multipleFederalError, numOfFederalErrors) : string.Format(Wte.Service.Resources.XAML_Resource.singleFederalError, numOfFederalErrors);
            }

            // The upsell defaults to hidden when no entitlement service is registered.
            var isTTLiveEntitled = false;
            var entitlementService = Map.Factory.Ioc.TryResolve<Wte.Service.Entitlement.IEntitlementService>();

            if (entitlementService != null)
            {
                isTTLiveEntitled = entitlementService.IsTTLiveEnabled();
            }

            // Thanks to short-circuiting, ShouldDisplayTTLivePurchaseScreen runs only for entitled
            // users, and the upsell shows only if it returns "kEPRC_True".
            ShowTTLiveUpsell = isTTLiveEntitled && EasyStepActions.ShouldDisplayTTLivePurchaseScreen(null, null,null) == "kEPRC_True";
        }

        public string ErrorHeader
        {
            get
            {
                return errorHeader;
            }

            set
            {
                errorHeader = value;
                OnPropertyChanged("ErrorHeader");
            }
        }

        public bool ShowTTLiveUpsell
        {
            get
            {
                return showTTLiveUpsell;
            }

            set
            {
                showTTLiveUpsell = value;
                OnPropertyChanged("ShowTTLiveUpsell");
            }
        }


        public ICommand ActionCommand
        {
            get
            {
                // The command is created on first access and cached in the field, so later
                // bindings share one instance.
                return myActionCommand ?? (myActionCommand = new RelayCommand<string>((o) =>
                {
                    ExecuteAction(o);
                }));
            }
        }

        /// <summary>
        /// This method just passes any action back to the interview
        /// 
        /// It allows us to just know an action is requested but allows for tweaks later on if the view layer wants to be handle an action.
        /// </summary>
        /// <param name="param">Action needed to execute</param>
        private void ExecuteAction(string param)
        {
           
            // Each known action sets its own result code: "Back" gives 1004, "Check" gives 1005
            // and "ViewDetails" gives 1007. Any other string does nothing.
            if (param == "Back")
            {
                Map.Factory.Ioc.Resolve<IInterview>().SetUserControlResultCode(1004);
            }
            if (param == "Check")
            {
                Map.Factory.Ioc.Resolve<IInterview>().SetUserControlResultCode(1005);
            }
            if(param == "ViewDetails")
            {
                Map.Factory.Ioc.Resolve<IInterview>().SetUserControlResultCode(1007);
                // Viewing details also publishes a ShowDetails metric on the same pre-purchase
                // smartCheck topic.
                var reviewFieldMetrix = new Analytics.TTLive.LiveTaxAdviceMetrix()
                {
                    screen = Analytics.TTLive.TTLiveScreen.PrePurchase.ToString(),
                    eventName = Analytics.TTLive.TTLiveEvent.ShowDetails.ToString(),
                    topic = Analytics.TTLive.TTLiveTopic.smartCheck.ToString(),
                    efstatus = ElectronicFiling.ElectronicFilingStatus.GetEFileStatusText()
                };
                Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Map.ImprovedMetricsAggregatorEventArgs(reviewFieldMetrix) { SendToSplunk = true });
            }
        }


    }
}
