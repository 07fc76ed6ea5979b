/*
 * Backs a feedback window: the user's comment and email go into a FeedbackUserData, and submitting
 * sends it to the feedback service together with engine data collected from HelpContext. The
 * service's result callback marks the feedback as submitted and sets the confirmation icon and
 * text. On success, a DispatcherTimer closes the window after Interval seconds by running
 * CloseCommand, which stops the timer and invokes the CloseFeedback delegate that the owner
 * assigns. A failed submit shows an error message and leaves the window open.
 */
namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    using System;
    using System.Net;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Map.ViewModel;
    using Intuit.Dalvevik.Wte.Kernel;

    using Timer = System.Timers.Timer;
    using System.Windows.Threading;
    using System.Drawing;
    using Intuit.Dalvevik.Wte.Kernel.Config;

    public class FeedbackViewModel : ViewModelBase
    {
        /// <summary>
        /// Created only by StartTimer after a successful submit and null until then, which
        /// ExecuteCloseCommand allows for.
        /// </summary>
        private DispatcherTimer timer;
        private Double myInterval;
        private IFeedbackService myFeedbackService = FeedbackService.Instance;
        /// <summary>
        /// Set by whoever hosts the view so it can actually close the window; if it is left null,
        /// closing does nothing beyond stopping the timer.
        /// </summary>
        internal Action CloseFeedback;
        private RelayCommand mySubmitCommand;
        private RelayCommand myCloseCommand;
        private FeedbackUserData myFeedbackUserData = new FeedbackUserData();
 
        public FeedbackViewModel(FeedbackStartContext startContext, HelpContext helpContext)
        {
            HelpContext = helpContext;

            // Five seconds pass between a successful submit and the automatic close.
            Interval = 5;
        }

        public Double Interval
        {
            get
            {
                return myInterval;
            }
            set
            {
                myInterval = value;
                OnPropertyChanged("Interval");
            }
        }

        internal FeedbackUserData FeedbackUserData
        {
            get { return myFeedbackUserData; }
            set { myFeedbackUserData = value; }
        }

        internal HelpContext HelpContext
        {
            get;
            set;
        }

        public string Comments
        {
            get
            {
                return FeedbackUserData.Comment;
            }
            set
            {
                // Writes straight into the shared FeedbackUserData, so the object submitted later
                // carries the latest text.
                FeedbackUserData.Comment = value;
                OnPropertyChanged("Comments");
                if (SubmitCommand != null)
                {
                    SubmitCommand.CanExecute(null);
                }
            }
        }

        public string EMail
        {
            get
            {
                return FeedbackUserData.CustomerEmail;
            }
            set
            {
                FeedbackUserData.CustomerEmail = value;
                OnPropertyChanged("EMail");
            }
        }

        public ICommand SubmitCommand
        {
            get
            {
                return mySubmitCommand = mySubmitCommand ?? new RelayCommand(
                    () => ExecuteSubmitCommand(),
                    () => CanExecuteSubmitCommand());
            }
        }

        public void ExecuteSubmitCommand()
        {
            // Engine data is gathered from the current HelpContext at the moment of submit, not
            // when the window opened.
            FeedbackEngineService engineService = new FeedbackEngineService();
            
            FeedbackService.Instance.Submit(
                new SubmitResultHandler((result) =>
                {
                    // The callback sets IsFeedbackSubmitted whatever the result, so the submitted
                    // state also applies after a failure.
                    IsFeedbackSubmitted = true;
                    SetFeedbackConfirmation(result);
                }),
                FeedbackUserData,
                engineService.CollectEngineServiceData(HelpContext));
        }

        public bool CanExecuteSubmitCommand()
        {
            // Whitespace-only comments count as empty: "   " returns false and "ok" returns true.
            if (string.IsNullOrWhiteSpace(Comments))
            {
                return false;
            }

            return true;
        }

        public ICommand CloseCommand
        {
            get
            {
                return myCloseCommand = myCloseCommand ?? new RelayCommand(() => ExecuteCloseCommand());
            }
        }

        public void ExecuteCloseCommand()
        {
            // Stopping the timer first keeps a running timer from firing CloseCommand again after
            // the close.
            if (timer != null && timer.IsEnabled)
            {
                timer.Stop();
            }

            if (CloseFeedback != null)
            {
                CloseFeedback();
            }
        }

        private BitmapSource _feedbackIcon;
        public BitmapSource FeedbackIcon
        {
            get
            {
                return _feedbackIcon;
            }
            private set
            {
                _feedbackIcon = value;
                OnPropertyChanged("FeedbackIcon");
            }
        }

        private string _feedbackConfirmation;
        public string FeedbackConfirmation
        {
            get
            {
                return _feedbackConfirmation;
            }
            private set
            {
                _feedbackConfirmation = value;
                OnPropertyChanged("FeedbackConfirmation");
            }
        }

        private bool _isFeedbackSubmitted;
        public bool IsFeedbackSubmitted
        {
            get
            {
                return _isFeedbackSubmitted;
            }
            private set
            {
                _isFeedbackSubmitted = value;
                OnPropertyChanged("IsFeedbackSubmitted");
            }
        }

        public string GetSupportFeedbackURL
        {
            get
            {
                // The URL is HTML-encoded, so a query string containing & comes back with &amp;.
                return WebUtility.HtmlEncode(myFeedbackService.SupportFeedbackURL());
            }
        }

        internal void SetFeedbackConfirmation(bool result)
        {
            // Only the success branch starts the timer, so after a failure the window waits for
            // the user to close it.
            if (result)
            {
                FeedbackIcon = Imaging.CreateBitmapSourceFromHIcon(Images.tt_win_img.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                FeedbackConfirmation = "Thank you for your feedback! We look forward to making TurboTax better for you.";
                StartTimer();
            }
            else
            {
                FeedbackIcon = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Hand.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                FeedbackConfirmation = "Oops. It looks like the system is unavailable. We value your feedback, so please try again later.";
            }
        }

        internal void StartTimer()
        {
            timer = new DispatcherTimer();

            // Interval is read only once here, so changing it later does not alter a timer that is
            // already running.
            timer.Interval = TimeSpan.FromSeconds(Interval);
            timer.Tick += new EventHandler(OnTimerElapsed);
            timer.Start();
        }

        internal void OnTimerElapsed(object sender, EventArgs e)
        {
            // Closing through the command stops this timer, so the close runs on the first tick
            // only.
            if (CloseCommand != null)
            {
                CloseCommand.Execute(null);
            }
        }
    }
}
