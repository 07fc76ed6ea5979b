using System.Collections.Generic;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Finish.Personal
{
    internal class AffordableCareVisitGuideInsuredCmsVM : ViewModelBase
    {
        //Command.
        private RelayCommand<string> myActionCommand;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AffordableCareVisitGuideInsuredCmsVM()
        {
            ServiceMediator.EventMediator.Publish(
                "Intuit.Dalvevik.Map.MetricsEvent",
                this,
                new MetricsAggregatorEventArgs("AffordableCareVisitGuideInsuredCmsScreen",
                    new Dictionary<string, string>()));
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="env">ViewExecutionContext object.</param>
        public AffordableCareVisitGuideInsuredCmsVM(ViewExecutionContext env) : base(env)
        {
            // Pre-creating a do-nothing command means ActionCommand never falls back to
            // ExecuteAction for this overload, so no result code is set.
            myActionCommand = new RelayCommand<string>(delegate { });
        }

        /// <summary>
        /// Gets the command invoked when the user presses the back or continue button.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    // Created lazily only when the parameterless constructor left the field null.
                    myActionCommand = new RelayCommand<string>(o => ExecuteAction(o));
                }

                return myActionCommand;
            }
        }

        /// <summary>
        /// This method is used to check whether the back or cont button pressed based on that
        /// it is moving to the next screen.
        /// </summary>
        /// <param name="param">string object.</param>
        private void ExecuteAction(string param)
        {
            Logger.Instance().Info("Execute Action: " + param);
            // Only "Back" and "kEPRC_Done" set a result code; any other parameter, including null,
            // is logged and ignored.
            if (param == "Back")
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode(ResultCodes.kEPRC_Back);
            }
            else if (param == "kEPRC_Done")
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode(ResultCodes.kEPRC_Done);
            }
        }
    }
}
