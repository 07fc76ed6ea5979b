/*
 * Backs a guide screen for insured users whose only actions are Back and Done. The control builds
 * the view model with or without a ViewExecutionContext. The view model maps the parameter sent
 * through ActionCommand to a PrevScreen or NextScreen result code for the active interview.
 */
namespace Intuit.Dalvevik.Wte.Service.EasyStep.Finish.Personal
{
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Map.ViewModel;
    using Intuit.Dalvevik.Wte.Service.Interview;
    using Kernel;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Kernel.Core;

    /// <summary>
    /// Interaction logic for AffordableCareVisitGuideInsuredUC.xaml
    /// </summary>
    public partial class AffordableCareVisitGuideInsuredUC : UserControl
    {
        public AffordableCareVisitGuideInsuredUC()
        {
            this.InitializeComponent();
            this.DataContext = new AffordableCareVisitGuideInsuredVM();
        }

        public AffordableCareVisitGuideInsuredUC(ViewExecutionContext env)
        {
            this.InitializeComponent();
            this.DataContext = new AffordableCareVisitGuideInsuredVM(env);
        }

    }

    class AffordableCareVisitGuideInsuredVM : ViewModelBase
    {
        private RelayCommand<String> myActionCommand;

        public AffordableCareVisitGuideInsuredVM()
        {
            // Building the view model without a context publishes a metrics event tagged
            // AffordableCareVisitGuideInsuredScreen with no extra properties; the context
            // constructor sends no such event.
            EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("AffordableCareVisitGuideInsuredScreen", new Dictionary<string, string>()));
        }

        public AffordableCareVisitGuideInsuredVM(ViewExecutionContext env)
            : base(env)
        {
            myActionCommand = new RelayCommand<string>((o) =>
            {

            });
        }

        #region UI Commands
        public ICommand ActionCommand
        {
            get
            {
                // The handler is created lazily, and only if the field is still null, so bindings
                // receive any command a constructor has already stored.
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>((o) =>
                    {
                        ExecuteAction(o);
                    });
                }
                return myActionCommand;
            }
        }

        #endregion

        private void ExecuteAction(string param)
        {
            Logger.Instance().Info("Execute Action: " + param);
            // Parameters are compared exactly: Back sets the previous-screen code and kEPRC_Done
            // the next-screen code. Anything else, including null, leaves the interview untouched
            // after logging.
            if (param == "Back")
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode((int)EasyStepResultCodeType.PrevScreen);
            }
            //we are not a next-able screen yet, so no use in monitoring NavButtonNames.Next clicks
            else if (param == "kEPRC_Done")
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode((int)EasyStepResultCodeType.NextScreen);
            }
        }
    }
}
