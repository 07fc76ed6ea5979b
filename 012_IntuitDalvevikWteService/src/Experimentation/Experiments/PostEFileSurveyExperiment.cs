using System;
using Intuit.Dalvevik.Map;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments
{
    /// <summary>
    /// Class representing PostEFileSurvey Experiment.
    /// </summary>
    public class PostEFileSurveyExperiment : Experiment
    {
        #region Member_Variables

        /// <summary>
        /// Experiment name used to look up this user's assignment. The bucket names below are
        /// compared to CurrentBucketName verbatim and case-sensitively, spelling included.
        /// </summary>
        private const string OII_EXPERIMENT_NAME = "Qualtrics-survey";
        private const string BUCKET_NAME_QUALTRICS = "Qualtrics";
        private const string BUCKET_NAME_IAF = "referFriend";
        private const string BUCKET_NAME_BAZAARVOICE = "bazarVoice";
        private static PostEFileSurveyExperiment instance = null;

        #endregion Member_Variables

        #region Properties & Indexers

        /// <summary>
        /// Gets the name of the experiment.
        /// </summary>
        public override string ExperimentName
        {
            get { return OII_EXPERIMENT_NAME; }
        }

        /// <summary>
        /// Gets an instance of this PostEFile Survey experiment class.
        /// </summary>
        public static PostEFileSurveyExperiment Instance
        {
            // The first access constructs the instance. Every later access calls Initialize again,
            // so the bucket checks read whatever Initialize sets at that moment, not a value fixed
            // at construction.
            get
            {
                if (instance == null)
                {
                    instance = new PostEFileSurveyExperiment();
                }
                else
                {
                    instance.UpdateExperiement();
                }
                return instance;
            }
        }

        #endregion Properties & Indexers

        #region Union_Methods

        /// <summary>
        /// Method to update the experiment field in the user profile.
        /// </summary>
        private void UpdateExperiement()
        {
            Initialize();
        }

       
       
        /// <summary>
        /// Method to check if survery TYPE is qualtrics in case of PostEFile Experiment
        /// Qualtrics is the URL hosting feedback and survery.
        /// </summary>
        /// <returns></returns>
        public bool IsSurveyQualtrics()
        {
            // The user holds one bucket at a time, so at most one of the three checks returns
            // true. Any other bucket, or none, makes all three false.
            bool isSurveyQualtrics = false;
            // A failure reading the bucket is logged and reported as not in this bucket rather
            // than thrown to the caller.
            try
            {
                if (CurrentBucketName == BUCKET_NAME_QUALTRICS)
                {
                    isSurveyQualtrics = true;
                }
            }
            catch (Exception ex)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error("Error in PostEFileSurveyExperiment.IsSurveyQualtrics() : " + ex);
            }
            return isSurveyQualtrics;
        }

        /// <summary>
        /// Method to check if Invite a friend in other experiment
        /// </summary>
        /// <returns></returns>
        public bool ShowIAF()
        {
            bool showIAF = false;
            try
            {
                if (CurrentBucketName == BUCKET_NAME_IAF)
                {
                    showIAF = true;
                }
            }
            catch (Exception ex)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error("Error in PostEFileSurveyExperiment.ShowIAF() : " + ex);
            }
            return showIAF;
        }      

        /// <summary>
        /// Method to check if survery TYPE is BazaarVoice in case of PostEFile Experiment
        /// </summary>
        /// <returns></returns>
        public bool IsSurveyBazaarVoice()
        {
            bool isSurveyBazarVoice = false;
            try
            {
                if (CurrentBucketName == BUCKET_NAME_BAZAARVOICE)
                {
                    isSurveyBazarVoice = true;
                }
            }
            catch (Exception ex)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error("Error in PostEFileSurveyExperiment.IsSurveyBazaarVoice() : " + ex);
            }
            return isSurveyBazarVoice;
        }

        #endregion Union_Methods

        #region Member_Methods

        /// <summary>
        /// Constructor
        /// </summary>
        private PostEFileSurveyExperiment()
        {
            // Initialize runs before the log line, so the logged IsExperimentValid result is taken
            // after initialization.
            Initialize();
            Intuit.Dalvevik.Map.Logger.Instance().Info("PostEFileSurveyExperiment::PostEFileSurveyExperiment : Part of PostEFileSurveyExperiment Experiment - " + IsExperimentValid());
        }

        #endregion Member_Methods
    }
}
