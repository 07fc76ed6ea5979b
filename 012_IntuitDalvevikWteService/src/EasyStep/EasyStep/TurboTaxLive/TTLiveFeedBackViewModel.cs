/*
 * Backs a feedback window as one shared view model, reached through Instance. RegisterFeedBackLoop
 * stores the flow name and picks the window text, and DeRegisterFeedBackLoop clears both. The
 * comment text is kept in FeedbackUserData and exposed through Comments. ActionCommand sends the
 * window's button parameter to ExecuteAction. That method raises RequestClose and publishes a
 * metrics event on EventMediator tagged with the current flow name, so registration should come
 * before the window's buttons are used.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Mediator.Messages;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Analytics.TTLive;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.Resources;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Input;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.TurboTaxLive
{
    public class TTLiveFeedBackViewModel : Map.ViewModel.ViewModelBase
    {
        #region Variable

        private const string TTLIVE_FEEDBACK = "Intuit.Dalvevik.Wte.Service.TTLiveFeedback";

        /// <summary>
        /// Holds the lazily created single instance; the constructor is private, so Instance is the
        /// only way to obtain one.
        /// </summary>
        private static TTLiveFeedBackViewModel instance;

        /// <summary>
        /// Starts with an empty handler, so RequestClose.Invoke works even when no window has
        /// subscribed.
        /// </summary>
        public event EventHandler RequestClose = (a, b) => { };

        private string feedbackWindowContent;

        /// <summary>
        /// Added to every published feedback event; it is empty before registration and after
        /// DeRegisterFeedBackLoop.
        /// </summary>
        private string feedbackFlowName;

        private IFeedbackService myFeedbackService = FeedbackService.Instance;

        private FeedbackUserData myFeedbackUserData = new FeedbackUserData();

        private RelayCommand<string> myActionCommand;

        internal FeedbackUserData FeedbackUserData
        {
            get { return myFeedbackUserData; }
            set { myFeedbackUserData = value; }
        }

        #endregion

        #region Property

        public static TTLiveFeedBackViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TTLiveFeedBackViewModel();
                }

                return instance;
            }
        }

        /// <summary>
        /// The text defaults to the not-purchase resource and switches to the purchase resource
        /// only when the purchase-screen check returns "kEPRC_False".
        /// </summary>
        public void RegisterFeedBackLoop(string feedbackFlow)
        {
            this.feedbackFlowName = feedbackFlow;
            this.feedbackWindowContent = XAML_Resource.ttliveFeedBackWindowTextForNotPurchase;
            if (EasyStepActions.ShouldDisplayTTLivePurchaseScreen(null, null, null) == "kEPRC_False")
            {
                this.feedbackWindowContent = XAML_Resource.ttliveFeedBackWindowTextForPurchase;
            }
        }

        public void DeRegisterFeedBackLoop()
        {
            this.feedbackFlowName = string.Empty;
            this.feedbackWindowContent = string.Empty;
        }

        /// <summary>
        /// Sends a "Send Feedback" metrics event with the current Comments; ExecuteAction calls it
        /// only when those comments are not blank.
        /// </summary>
        internal void SetFeedbackConfirmation()
        {
            FeedBackData feedbackData = new FeedBackData
            {
                Comments = this.Comments,
                FeedBackAction = "Send Feedback",
                FeedBackFlow = this.feedbackFlowName,
            };           

            EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(feedbackData) { SendToSplunk = true });
        }

        public ICommand ActionCommand
        {
            get
            {
                if (this.myActionCommand == null)
                {
                    // The command is built once and cached, and its string parameter picks the
                    // branch in ExecuteAction.
                    this.myActionCommand = new RelayCommand<string>(o =>
                    {
                        this.ExecuteAction(o);
                    });
                }

                return this.myActionCommand;
            }
        }

        #endregion

        static TTLiveFeedBackViewModel()
        {
        }

        private TTLiveFeedBackViewModel()
        {
        }

        /// <summary>
        /// The value lives in FeedbackUserData.Comment, so setting FeedbackUserData changes what
        /// Comments returns without raising a property change.
        /// </summary>
        public string Comments
        {
            get { return FeedbackUserData.Comment; }
            set
            {
                FeedbackUserData.Comment = value;
                OnPropertyChanged("Comments");
            }
        }

        public string FeedBackContent
        {
            get
            {
                return feedbackWindowContent;
            }
        }

        private void ExecuteAction(string param)
        {
            if (string.Equals(param, "NoThanks", StringComparison.Ordinal))
            {
                // Closes first, then publishes; the comments are sent but not cleared on this
                // path.
                this.RequestClose.Invoke(this, new EventArgs());
                FeedBackData feedbackData = new FeedBackData
                {
                    Comments = this.Comments,
                    FeedBackAction = "Feedback No Thanks",
                    FeedBackFlow = this.feedbackFlowName,
                };

                EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(feedbackData) { SendToSplunk = true });
            }
            else if (string.Equals(param, "SendFeedback", StringComparison.Ordinal))
            {
                // Blank or whitespace-only input such as "  " closes the window without publishing
                // anything.
                if (!string.IsNullOrWhiteSpace(this.Comments))
                {
                    
                    this.SetFeedbackConfirmation();
                }

                // Clears the text so the shared instance opens empty next time; parameters other
                // than the two names do nothing.
                this.Comments = string.Empty;
                this.RequestClose.Invoke(this, new EventArgs());
            }
        }
    }
}
