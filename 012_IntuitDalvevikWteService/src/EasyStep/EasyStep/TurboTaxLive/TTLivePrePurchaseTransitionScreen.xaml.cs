/*
 * Shows the interstitial screen before purchase. Either constructor sets
 * EasyStepActions.IsTTLivePrePurchaseTransitionScreenShownOnce and publishes the
 * OnTTLivePrePurchasedTransitionShown command. Only the parameterless constructor also sends a
 * ShowExtraScreen metric. Its view model maps the Second_Back and Second_Continue button
 * parameters to interview result codes 1007 and 1008.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Analytics.TTLive;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.TurboTaxLive
{
    public partial class TTLivePrePurchaseTransitionScreen : UserControl
    {
        public TTLivePrePurchaseTransitionScreen()
        {
            InitializeComponent();
            TTLivePrePurchaseTransitionViewModel viewModel = new TTLivePrePurchaseTransitionViewModel();
            this.DataContext = viewModel;
            // The flag is set whenever the screen is built, before the command is published, so
            // listeners of the command see it set already.
            EasyStepActions.IsTTLivePrePurchaseTransitionScreenShownOnce = true;
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.OnTTLivePrePurchasedTransitionShown", null, null);

            //track event
            LiveTaxAdviceMetrix metrix = new LiveTaxAdviceMetrix
            {
                screen = TTLiveScreen.PrePurchase.ToString(),
                topic = TTLiveTopic.start.ToString(),
                eventName = TTLiveEvent.ShowExtraScreen.ToString(),
                efstatus = ElectronicFilingStatus.GetEFileStatusText()
            };
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new Intuit.Dalvevik.Map.ImprovedMetricsAggregatorEventArgs(metrix) { SendToSplunk = true });
        }

        public TTLivePrePurchaseTransitionScreen(ViewExecutionContext env)
        {
            InitializeComponent();
            // This path does not publish the ShowExtraScreen metric.
            this.DataContext = new TTLivePrePurchaseTransitionViewModel(env);
            EasyStepActions.IsTTLivePrePurchaseTransitionScreenShownOnce = true;
            ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.OnTTLivePrePurchasedTransitionShown", null, null);
        }
    }

    internal class TTLivePrePurchaseTransitionViewModel : CommandViewModelBase
    {
        public TTLivePrePurchaseTransitionViewModel()
        {
        }

        /// <summary>
        /// Filling myActionCommand here makes the ActionCommand getter return this command instead
        /// of building one that calls ExecuteAction.
        /// </summary>
        public TTLivePrePurchaseTransitionViewModel(ViewExecutionContext env)
        {
            myActionCommand = new RelayCommand<string>(delegate (string o)
            {
            });
        }

        RelayCommand<string> myActionCommand;
        public System.Windows.Input.ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>(delegate (string o)
                    {
                        ExecuteAction(o);
                    });
                }

                return (System.Windows.Input.ICommand)myActionCommand;
            }
        }

        /// <summary>
        /// Parameters other than the two literals are ignored, and no result code is set for them.
        /// </summary>
        private void ExecuteAction(string param)
        {
            if (param == "Second_Back")
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode(1007);
            }
            else if (param == "Second_Continue")
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode(1008);
            }
        }
    }
}
