using System;
using Intuit.Dalvevik.Map;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.OII
{
    /// <summary>
    /// Class representing OII Experiment.
    /// </summary>
    public class OIIExperiment : Experiment
    {
        #region Member_Variables

        /// <summary>
        /// Server-side experiment name. The user counts as assigned only when the bucket is exactly
        /// "Enable", compared case-sensitively.
        /// </summary>
        private const string OII_EXPERIMENT_NAME = "OIIExperiment";
        private const string BUCKET_NAME = "Enable";        
        private static OIIExperiment instance = null;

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
        /// Gets an instance of this OII experiment class.
        /// </summary>
        public static OIIExperiment Instance
        {
            // Construction already initializes once. Later accesses call Initialize again, so each
            // check reads the assignment as Initialize sets it at that time.
            get
            {
                if (instance == null)
                {
                    instance = new OIIExperiment();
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
        ///  Method to update the experiment field in the user profile.
        /// </summary>
        private void UpdateExperiement()
        {
            Initialize();
        }

        /// <summary>
        /// Method to check if user has been assigned for OII experiment
        /// </summary>
        /// <returns></returns>
        public bool IsUserAssignedForExperiment()
        {
            // Any exception while reading the bucket is logged and reported as not assigned, so
            // callers never see it thrown.
            bool isUSerAssigned = false;

            try
            {
                if (CurrentBucketName == BUCKET_NAME)
                {
                    isUSerAssigned = true;
                }
            }
            catch (Exception ex)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error("Error in OIIExperiment.IsExperimentOn() : " + ex);
            }
            return isUSerAssigned;
        }

        #endregion Union_Methods

        #region Member_Methods

        /// <summary>
        /// Constructor
        /// </summary>
        private OIIExperiment()
        {
            Initialize();
            Intuit.Dalvevik.Map.Logger.Instance().Info("OIIExperiment::OIIExperiment : Part of OII Experiment - " + IsExperimentValid());
        }

        #endregion Member_Methods
    }
}
