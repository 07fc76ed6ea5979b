/*
 * Backs a feedback survey view. The constructor resolves a language service and a telemetry
 * service from ServiceContainer, then assigns resource keys to the label properties, whose setters
 * replace each key with the display string the language service returns. The user's choice and
 * comment arrive through ChosenRating and Comment, and every setter raises PropertyChanged so
 * bound views refresh. SendFeedBackCommand can run only while ChosenRating is above zero; running
 * it sends the rating and comment as telemetry and then sets Close to true for the view to
 * observe.
 */
#region Namespaces
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Intuit.DORLEDEX.ProFile.Esignature.Command;
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Intuit.DORLEDEX.Accelerators.ServiceContainer;
using Intuit.DORLEDEX.Accelerators.Services;
using Intuit.DORLEDEX.Accelerators.Telemetry;
#endregion

namespace Intuit.DORLEDEX.ProFile.Esignature.ViewModel
{
    public class FeedbackSurveyViewModel : INotifyPropertyChanged
    {
        #region Constants
        /// <summary>
        /// These are resource keys, not text; the label setters turn them into display strings when
        /// the constructor assigns them.
        /// </summary>
        private const string FeedbackQuestionTextKey = "Esig_FeedbackQuestion";
        private const string CommentHeaderTextKey = "Esig_CommentHeader";
        private const string RatingExtremelyUnlikelyKey = "PRS_Question1LabelExtremelyUnlikely";
        private const string RatingNeutralKey = "PRS_Question1LabelNeutral";
        private const string RatingExtremelyLikelyKey = "PRS_Question1LabelExtremelyLikely";
        #endregion

        #region Fields
        private Rating currentOption;
        private string ratingExtremelyUnlikely;
        private string ratingNeutral;
        private string ratingExtremelyLikely;
        private string comment;
        private string commentHeader;
        private string esigFeedbackQuestion;
        private ILanguageService languageService;
        private readonly ITelemetry telemetryService;
        /// <summary>
        /// Starts false, and only ExecuteSubmitMethod sets it to true.
        /// </summary>
        private bool close = false;

        #endregion

        #region PropertyChanged Event

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check skips raising the event when no handler is attached. Callers pass
        /// property names as literals, so each must match its property name exactly or bindings
        /// will not update.
        /// </summary>
        public void SetPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// The constructor sets this once to a RelayCommand that pairs ExecuteSubmitMethod with
        /// CanExecuteMethod.
        /// </summary>
        public ICommand SendFeedBackCommand
        {
            get; set;
        }
        public bool Close
        {
            get
            {
                return close;
            }
            set
            {
                close = value;
                SetPropertyChanged("Close");
            }
        }
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                this.comment = value;
                SetPropertyChanged("Comment");
            }
        }

        public string CommentHeader
        {
            get
            {
                return commentHeader;
            }
            set
            {
                // Stores what the language service returns for the assigned value, so reading the
                // property back gives the display string rather than the key that was assigned.
                this.commentHeader = this.languageService.GetDisplayString(value);
                SetPropertyChanged("CommentHeader");
            }
        }
        /// <summary>
        /// CanExecuteMethod reads this to gate submission, and ExecuteSubmitMethod sends its
        /// ToString text as telemetry.
        /// </summary>
        public Rating ChosenRating
        {
            get
            {
                return currentOption;
            }

            set
            {
                this.currentOption = value;
                SetPropertyChanged("ChosenRating");
            }
        }

        public string EsigFeedbackQuestion
        {
            get
            {
                return esigFeedbackQuestion;
            }
            set
            {
                this.esigFeedbackQuestion = languageService.GetDisplayString(value);
                SetPropertyChanged("EsigFeedbackQuestion");
            }
        }

        public string RatingExtremelyUnlikely
        {
            get
            {
                return ratingExtremelyUnlikely;
            }
            set
            {
                this.ratingExtremelyUnlikely = languageService.GetDisplayString(value);
                SetPropertyChanged("RatingExtremelyUnlikely");
            }
        }

        public string RatingNeutral
        {
            get
            {
                return ratingNeutral;
            }
            set
            {
                this.ratingNeutral = languageService.GetDisplayString(value);
                SetPropertyChanged("RatingNeutral");
            }
        }

        public string RatingExtremelyLikely
        {
            get
            {
                return ratingExtremelyLikely;
            }
            set
            {
                this.ratingExtremelyLikely = languageService.GetDisplayString(value);
                SetPropertyChanged("RatingExtremelyLikely");
            }
        }
        #endregion
        #region Constructor
        public FeedbackSurveyViewModel()
        {

            // These resolves must come first, because the label assignments below run setters that
            // call languageService, which would otherwise still be null.
            languageService = ServiceContainer.Resolve<ILanguageService>();
            telemetryService = ServiceContainer.Resolve<ITelemetry>();
            RatingExtremelyLikely = FeedbackSurveyViewModel.RatingExtremelyLikelyKey;
            RatingExtremelyUnlikely = FeedbackSurveyViewModel.RatingExtremelyUnlikelyKey;
            RatingNeutral = FeedbackSurveyViewModel.RatingNeutralKey;
            CommentHeader = FeedbackSurveyViewModel.CommentHeaderTextKey;
            EsigFeedbackQuestion = FeedbackSurveyViewModel.FeedbackQuestionTextKey;
            SendFeedBackCommand = new RelayCommand(ExecuteSubmitMethod, CanExecuteMethod);
        }
        #endregion
        /// <summary>
        /// Allows SendFeedBackCommand only when ChosenRating compares greater than zero; the
        /// argument is ignored.
        /// </summary>
        private bool CanExecuteMethod(object arg)
        {
            if (ChosenRating > 0) return true;
            return false;
        }
        
        private void ExecuteSubmitMethod(object obj)
        {
            // The payload holds a fixed Feedback marker, the rating's string form and the comment
            // as entered, which is null if the user never typed one.
            var telemetryData = new Dictionary<string, string>();
            telemetryData.Add("Feedback", "Feedback entered by user");
            telemetryData.Add("Rating", this.ChosenRating.ToString());
            telemetryData.Add("Comment", this.Comment);            
            // The call's result is not awaited here, so Close is set as soon as the call returns.
            telemetryService.TrackWithoutEnabledFeatureCheckAsync("ProEsignatureInfo", telemetryData);
            // Raises PropertyChanged for Close, which is the only signal this class gives that the
            // survey is finished.
            Close = true;
        }
    }
}
