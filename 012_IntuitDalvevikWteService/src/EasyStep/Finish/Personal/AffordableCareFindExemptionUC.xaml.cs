/*
 * Backs a screen that shows the individual shared responsibility penalty and offers Back and Done
 * actions. The control builds its view model with or without a ViewExecutionContext. The view
 * model turns the parameter sent through ActionCommand into a PrevScreen or NextScreen result code
 * for the active interview.
 */
namespace Intuit.Dalvevik.Wte.Service.EasyStep.Finish.Personal
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Map.ViewModel;
    using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
    using Intuit.Dalvevik.Wte.Service.Interview;
    using Kernel;
using Intuit.Dalvevik.Wte.Kernel.Core;
    
    /// <summary>
    /// Interaction logic for AffordableCareFindExemptionUC.xaml
    /// </summary>
    public partial class AffordableCareFindExemptionUC :UserControl
    {
        public AffordableCareFindExemptionUC()
        {
            this.InitializeComponent();
            this.DataContext = new AffordableCareFindExemptionVM();
        }

        public AffordableCareFindExemptionUC(ViewExecutionContext env)
        {
            this.InitializeComponent();
            this.DataContext = new AffordableCareFindExemptionVM(env);
        }

    }

    class AffordableCareFindExemptionVM : ViewModelBase
    {
        private RelayCommand<String> myActionCommand;

        public AffordableCareFindExemptionVM()
        {
            // Publishes a metrics event named for this screen with an empty property dictionary;
            // the constructor that takes a context publishes none.
            EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("AffordableCareFindExemptionScreen", new Dictionary<string, string>()));
        }

        public AffordableCareFindExemptionVM(ViewExecutionContext env)
            : base(env)
        {
            myActionCommand = new RelayCommand<string>((o) =>
            {
            });
        }

        /// <summary>
        /// Returns a 4 digit string representation of the Tax Year
        /// e.g. 2015.
        /// </summary>
        public String CY4Digit
        {
            get
            {
                return "2015.";
            }
        }

        /// <summary>
        /// Reads the penalty again on every get. PenaltyAmount converts the form value to whole
        /// dollars and gives 0 when the field is empty or reading fails, so 695.40 shows as $695
        /// and a failure as $0.
        /// </summary>
        public String PenaltyAmountText { get { return "$" + AffordableCareActHelper.PenaltyAmount(); } }

        #region UI Commands
        public ICommand ActionCommand
        {
            get
            {
                // The command is created only while the field is null, so a command already stored
                // by a constructor is returned unchanged.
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
            // Only the exact, case-sensitive values Back and kEPRC_Done set a result code; any
            // other parameter, including null, is only logged.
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
