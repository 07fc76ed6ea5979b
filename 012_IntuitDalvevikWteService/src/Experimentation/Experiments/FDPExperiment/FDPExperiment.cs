using System;
using System.Linq;
using Intuit.Dalvevik.Map;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.FDPExperiment
{
    /// <summary>
    /// Class representing FDP Experiment.
    /// </summary>
    public class FDPExperiment : Experiment
    {
        #region Member_Variables

        /// <summary>
        /// Experiment name. The provider list itself is read from the payload's "providerIds" key.
        /// </summary>
        private const string FDP_EXPERIMENT_NAME = "FDP";
        private const string BUCKET_NAME = "FDP109x";        
        private static FDPExperiment instance = null;
     
        #endregion Member_Variables

        #region Properties & Indexers


        /// <summary>
        /// Gets the name of the experiment.
        /// </summary>
        public override string ExperimentName
        {
            get { return FDP_EXPERIMENT_NAME; }
        }

        /// <summary>
        /// Gets an instance of this FDP experiment class.
        /// </summary>
        public static FDPExperiment Instance
        {
            get
            {

                if (instance == null)
                {
                    instance = new FDPExperiment();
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
        /// Method to check if user has been assigned for FDP experiment
        /// </summary>
        /// <returns></returns>
        public bool IsUserAssignedForExperiment()
        {
            bool isUSerAssigned = false;

            try
            {
                // Assignment means a valid experiment and a non-null payload. The bucket name is
                // not consulted.
                if (IsExperimentValid() && (payload != null))
                {
                    isUSerAssigned = true;
                }
            }
            catch (Exception ex)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error("Error in FDPExperiment.IsExperimentOn() : " + ex);
            }
            return isUSerAssigned;
        }

        /// <summary>
        /// Method to fetch the BankType Checks from the payload
        /// </summary>
        /// <returns></returns>
        public bool isFDPWorkflow(string providerId)
        {
            bool isBank = false;
            try
            {
                // Expects {"providerIds":[...]}. Each entry is compared as text, exactly and
                // case-sensitively, so numeric 123 and string "123" both match providerId "123". A
                // null providerId never matches. Malformed JSON or a missing key is caught and
                // yields false.
                JToken bucket = JObject.Parse(payload)["providerIds"];
                foreach (JToken bankCode in bucket)
                {
                    if (bankCode.ToString() == providerId)
                    {
                        return true;
                    }
                }
                return isBank;
            }
            catch
            {
                return false;
            }
        }

        #endregion Union_Methods

        #region Member_Methods

        /// <summary>
        /// Constructor
        /// </summary>
        private FDPExperiment()
        {
            Initialize();
            Intuit.Dalvevik.Map.Logger.Instance().Info("FDPExperiment::FDPExperiment : Part of FDPExperiment - " + IsExperimentValid());
        }

        #endregion Member_Methods

        #region Static_Methods

        /// <summary>
        /// Method to check if given bank code is a FDP bank
        /// </summary>
        /// <returns></returns>
        public static bool isFDP(string providerId)
        {
            // Instance re-runs Initialize on every call after the first. Unassigned users always
            // get false, and the payload is never parsed for them.
            FDPExperiment instance = FDPExperiment.Instance;
            bool isBankType = false;
            if (instance.IsUserAssignedForExperiment())
            {
                isBankType = instance.isFDPWorkflow(providerId);
            }
            return isBankType;
        }

        #endregion Static_Methods
    }
}
