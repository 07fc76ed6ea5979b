/*
 * View model behind the forms availability list. It loads the availability rows and the hard-stop
 * flag from FormStatus. It exposes visibility values derived from FAStatus, StateReview and the
 * view execution context. It turns button clicks into interview result codes, history navigation,
 * metrics events or opened URLs. The control's buttons all invoke ActionCommand with one of the
 * command-parameter strings declared here, so those strings link view and view model. Only the
 * parameterless constructor loads data and publishes the page-view metric.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.UseCase;


namespace Intuit.Dalvevik.Wte.Service.EasyStep.FormsAvailable
{
    public class FormsAvailableViewModel : ViewModelBase
    {
        private ObservableCollection<FormsAvailableInfo> myFormsAvailableCollection;
        private bool myShowBothDates;
        private bool myIsHardStop;
        private RelayCommand<string> myActionCommand;
        /// <summary>
        /// Each string identifies one action in ExecuteAction and is compared by exact string
        /// equality; the code-behind passes the public and internal ones as CommandParameter
        /// values.
        /// </summary>
        public string kBackButtonCommandParameter = "FormsAvailableBack";
        public string kContinueCommandParameter = "FormsAvailableContinue";
        public string kContinueWhereILeftOffCommandParameter = "FormsAvailableContinueWhereILeftOff";
        public string kUpdateNowCommandParameter = "FormsAvailableUpdateNow";
        private string kEmailMeCommandParameter = "FormsAvailableEmailMe";
        private string kSupportSiteCommandParameter = "FormsAvailableSupportSite";
        public string kExitAppCommandParameter = "FormsAvailableExitApp";
        internal string kSaveAndComeBackCommandParameter = "FormsAvailableComeBack";   // State Review

        public FormsAvailableViewModel()
        {

            // Runs before the design-mode check, so the hard-stop flag comes from FormStatus even
            // in a designer.
            myIsHardStop = FormStatus.HasHardStop();

            if (!IsInDesignMode)
            {
                // The list from FormStatus is copied item by item into a new ObservableCollection.
                // A missing service yields an empty list and so an empty collection.
                List<FormsAvailableInfo> fAvail = FormStatus.GetFormsAvailableInfo();

                FormsAvailableCollection = new ObservableCollection<FormsAvailableInfo>();
                foreach (FormsAvailableInfo fa in fAvail)
                {
                    FormsAvailableCollection.Add(fa);
                }

                ShowBothDates = true;   // Two column view
            }


            // The page-view metric is published on every construction through this constructor,
            // including design mode, with an empty data dictionary.
            IDictionary<string, string> data = new Dictionary<string, string>();
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new Intuit.Dalvevik.Map.MetricsAggregatorEventArgs("FormsAvailabilityPageViewEvent", data));
        }

        /// <summary>
        /// Only passes env to the base: no rows are loaded, no metric is published, and
        /// ShowBothDates and IsHardStop keep their false defaults.
        /// </summary>
        public FormsAvailableViewModel(ViewExecutionContext env) : base(env)
        {           
           
        }

        /// <summary>
        /// Visible while FAStatus is false and collapsed once it is true; UpdateButtonVisibility
        /// follows the same rule.
        /// </summary>
        public Visibility EMailLinkVisibility
        {
            get
            {
                if (FAStatus == false)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public Visibility UpdateButtonVisibility
        {
            get
            {
                if (FAStatus == false)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public Visibility FileFedVisibility
        {
            get
            {
                // Outside the FormsAvailableFormUpdates context this value is always Visible.
                if (base.ViewExecutionContext != ViewExecutionContext.FormsAvailableFormUpdates)
                {
                    return Visibility.Visible;
                }

                // Inside that context it is Visible only in state review when
                // OnlyStateNonFinalForm is true. For example, StateReview true with only state
                // non-final forms gives Visible, while StateReview false gives Collapsed without
                // calling FormStatus.
                Visibility visibilityContext = Visibility.Collapsed;

                if (StateReview == true)
                {
                    if (FormStatus.OnlyStateNonFinalForm() == false)
                    {
                        visibilityContext = Visibility.Collapsed;
                    }
                    else
                    {
                        visibilityContext = Visibility.Visible;
                    }
                }


                return visibilityContext;
            }
        }

        public ObservableCollection<FormsAvailableInfo> FormsAvailableCollection
        {
            get { return myFormsAvailableCollection; }
            set { myFormsAvailableCollection = value; }
        }

        public bool ShowBothDates
        {
            get { return myShowBothDates; }
            set { myShowBothDates = value; }
        }

        public bool IsHardStop
        {
            get
            {
                return myIsHardStop;
            }
            set
            {
                myIsHardStop = value;
            }
        }

        public string CY4Digit
        {
            get
            {
                return "2023";
            }
        }

        public bool FAStatus { get; set; }
        public bool StateReview { get; set; }

        /// <summary>
        /// Primary command used to handle user action (click)
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                // Created on first access and then reused, so every OneTime binding in the
                // code-behind receives the same command.
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>(o => { ExecuteAction(o); });
                }
                return myActionCommand;
            }
        }

        /// <summary>
        /// Executes user action based on the parameter passed in
        /// </summary>
        /// <param name="param">Parameter used to determine user action</param>
        private void ExecuteAction(string param)
        {
            if (Intuit.Dalvevik.Map.Logger.Instance().IsTraceEnabled())
            {
                Intuit.Dalvevik.Map.Logger.Instance().Trace(string.Format("Execute Action: {0}", param));
            }


            // The first chain and the later if statements test distinct strings, so at most one
            // branch runs per click. An unknown parameter does nothing beyond the optional trace.
            if (param == kBackButtonCommandParameter ||
                    param == kContinueWhereILeftOffCommandParameter)
            {
                EasyStepActions.GoToLastHistoryItem("", "", "");
            }
            else if (param == kContinueCommandParameter ||
                param == kExitAppCommandParameter)
            {
                // Exit App sets the same Continue result code as Continue. Only Continue also
                // publishes the CheckOnUpdates metric with SkipUpdate, matching
                // FormStatus.CaptureMetricsWithoutUpdate.
                IInterview interview = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>();
                interview.SetUserControlResultCode((int)UserControlResultCodes.Continue);
                if (param == kContinueCommandParameter)
                {
                    IDictionary<string, string> data = new Dictionary<string, string>();
                    data["SkipUpdate"] = "True";

                    UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new Intuit.Dalvevik.Map.MetricsAggregatorEventArgs("CheckOnUpdates", data));
                }
            }
            else if (param == kUpdateNowCommandParameter)
            {
                IInterview interview = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>();
                interview.SetUserControlResultCode((int)UserControlResultCodes.Update);
            }

            if (param == kEmailMeCommandParameter)
            {
                IDictionary<string, string> data = new Dictionary<string, string>();

                // The email link publishes its click metric before opening the notification
                // address; both URL branches return early.
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new Intuit.Dalvevik.Map.MetricsAggregatorEventArgs("FormsAvailabilityEmailClick", data));

                string url = FormStatus.GetFormsAvailabilityNotification();
                JumpToURL(url);
                return;
            }
            if (param == kSupportSiteCommandParameter)
            {
                string url = FormStatus.GetFormsAvailabilitySupport();
                JumpToURL(url);
                return;
            }
            if (param == kSaveAndComeBackCommandParameter)
            {
                IInterview interview = Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>();
                // Save & Come Back Later reports the Quit result code to the interview.
                interview.SetUserControlResultCode((int)UserControlResultCodes.Quit);
            }
        }

        /// <summary>
        /// Opens the browser at the given URL.
        /// </summary>
        /// <param name="url">The URL to open</param>
        private void JumpToURL(string url)
        {
            JumpToUrl.StartBrowserAtUrl(url); 
        }
    }
}
