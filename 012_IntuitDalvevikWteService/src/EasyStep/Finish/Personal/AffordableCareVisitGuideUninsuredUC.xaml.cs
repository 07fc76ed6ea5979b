/*
 * Drives a guide screen for uninsured users that only lets the user go back or finish. The control
 * creates a view model with or without a ViewExecutionContext. ActionCommand forwards the button
 * parameter to ExecuteAction, which sets a PrevScreen or NextScreen result code on the resolved
 * interview.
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
    /// Interaction logic for AffordableCareVisitGuideUninsuredUC.xaml
    /// </summary>
    public partial class AffordableCareVisitGuideUninsuredUC : UserControl
    {
        public AffordableCareVisitGuideUninsuredUC()
        {
            this.InitializeComponent();
            this.DataContext = new AffordableCareVisitGuideUninsuredVM();
        }

        public AffordableCareVisitGuideUninsuredUC(ViewExecutionContext env)
        {
            this.InitializeComponent();
            this.DataContext = new AffordableCareVisitGuideUninsuredVM(env);
        }

    }

    class AffordableCareVisitGuideUninsuredVM : ViewModelBase
    {
        private RelayCommand<String> myActionCommand;

        public AffordableCareVisitGuideUninsuredVM()
        {
            // Only the parameterless view model sends this metrics event, tagged
            // AffordableCareVisitGuideUninsuredScreen and carrying an empty dictionary.
            EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("AffordableCareVisitGuideUninsuredScreen", new Dictionary<string, string>()));
        }

        public AffordableCareVisitGuideUninsuredVM(ViewExecutionContext env)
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
                // Lazy creation happens only when no command is stored yet, so the one set in the
                // context constructor is what the view gets.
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
            // Matching is exact string equality, so a parameter such as back or Done sets no
            // result code and is only written to the log.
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
