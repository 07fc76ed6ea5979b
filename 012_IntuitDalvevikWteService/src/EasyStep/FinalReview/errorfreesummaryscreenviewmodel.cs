/*
 * Supplies the error-free summary screen with one entry for the federal return, one per state
 * return, and Back, Done and Help commands. The parameterless constructor fills the list through
 * Initialize and leaves the command fields null, so each property lazily builds a command that
 * acts. The context constructor skips Initialize and pre-fills commands that do nothing. Back and
 * Done report result codes to the interview manager, and Done also publishes a metrics event when
 * the entitlement service reports TTLive enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Analytics.TTLive;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FinalReview
{
    public class ErrorFreeSummaryScreenViewModel : ViewModelBase
    {
        /// <summary>
        /// Represents a collection of data member
        /// </summary>
        public ObservableCollection<ErrorFreeSummaryViewModel> ReturnCollection
        {
            // Stays null until Initialize runs; the context constructor never calls it.
            get;
            private set;
        }

        #region Constructors

        public ErrorFreeSummaryScreenViewModel()
        {
            Initialize();
        }

        public ErrorFreeSummaryScreenViewModel(ViewExecutionContext env) : base(env)
        {
            this.myBackCommand = new RelayCommand(() => { });
            this.myDoneCommand = new RelayCommand(() => { });
            this.myHelpCommand = new RelayCommand<string>((o) => { });
        }

        #endregion //Constructors

        /// <summary>
        /// Pre-filled with no-op commands by the context constructor and left null by the
        /// parameterless one.
        /// </summary>
        private RelayCommand myBackCommand, myDoneCommand;
        private RelayCommand<string> myHelpCommand;
        
        internal void Initialize()
        {
            List<string> statesToRun = Ioc.Resolve<IReviewInterop>().StatesToRun();
            List<ErrorFreeSummaryViewModel> summaryList = new List<ErrorFreeSummaryViewModel>();            
            // The federal entry always goes first, so the list is never empty and the federal
            // entry is last when no states run.
            ErrorFreeSummaryViewModel errorFreeFederalReturn = new ErrorFreeSummaryViewModel();
            summaryList.Add(errorFreeFederalReturn);

            if (statesToRun.Count > 0)
            {
                foreach (string state in statesToRun)
                {
                    // Only null or empty names are skipped, and the rest are trimmed. For example,
                    // ["CA ", "", "NY"] yields federal, CA, NY.
                    if (!String.IsNullOrEmpty(state))
                    {
                        errorFreeFederalReturn = new ErrorFreeSummaryViewModel(state.Trim());
                        summaryList.Add(errorFreeFederalReturn);
                    }
                }
            }

            if (summaryList.Count > 0)
            {
                // In that example NY gets the flag; with no states, the federal entry does.
                summaryList.Last().IsLastEntry = true;
            }

            ReturnCollection = new ObservableCollection<ErrorFreeSummaryViewModel>(summaryList);
        }

        #region Commands

        public ICommand BackCommand
        {
            get
            {
                if (myBackCommand == null)
                {
                    // Built on first read, which happens only after the parameterless constructor
                    // left the field null.
                    myBackCommand = new RelayCommand(() => this.ExecuteBack());                    
                }

                return myBackCommand;
            }
        }

        /// <summary>
        /// This functions gets fires when user clicks on Back command button
        /// </summary>
        private void ExecuteBack()
        {
            IInterview interviewManager = Ioc.Resolve<IInterview>();
            interviewManager.SetUserControlResultCode(ResultCodes.kEPRC_Back);
        }


        public ICommand DoneCommand
        {
            get
            {
                if (myDoneCommand == null)
                {
                    myDoneCommand = new RelayCommand(() => this.ExecuteDone());
                }

                return myDoneCommand;
            }
        }

        /// <summary>
        /// This functions gets fires when user clicks on Done command button
        /// </summary>
        private void ExecuteDone()
        {
            IInterview interviewManager = Ioc.Resolve<IInterview>();
            // The result code is set before the metrics check, so Done proceeds whether or not an
            // event is sent.
            interviewManager.SetUserControlResultCode(ResultCodes.kEPRC_Done);

            bool isTTLiveEnabled = false;
            // TryResolve can return null; the flag then stays false and nothing is published.
            IEntitlementService entitlementSDK = Ioc.TryResolve<IEntitlementService>();
            if (entitlementSDK != null)
            {
                isTTLiveEnabled = entitlementSDK.IsTTLiveEnabled();
            }

            if (isTTLiveEnabled)
            {
                TTLiveItemClick itemPar = new TTLiveItemClick()
                {
                    ItemCategory = ItemCategory.EasyStep.ToString(),
                    ItemType = ItemType.TTLiveEntryFromAnalysisTab.ToString(),
                    ItemName = "Done button in Analysis",
                    TimeStamp = DateTime.Now.ToString()
                };
                // Publishes the click record on the improved metrics event with SendToSplunk set.
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(itemPar){SendToSplunk = true});
            }
        }

        public ICommand HelpCommand
        {
            get
            {
                if (myHelpCommand == null)
                {
                    myHelpCommand = new RelayCommand<string>((o) => this.ExecuteHelp(o));
                }

                return myHelpCommand;
            }
        }

        /// <summary>
        /// This functions gets fires when user clicks on Help command button
        /// </summary>
        private void ExecuteHelp(string parameter)
        {
            InterviewPresenter interviewPresenter = Ioc.TryResolve<InterviewPresenter>();

            // Help appears only when an interview presenter resolves and the parameter names a
            // topic; otherwise the click does nothing.
            if (interviewPresenter != null && !String.IsNullOrEmpty(parameter))
            {
                HelpService.Instance.DisplayHelp(HelpType.StandardEasyStepTTP, parameter, false, false);
            }
        }
        #endregion // Commands
    }
}
