using System;
using System.Linq;
using Intuit.Dalvevik.Map;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.URLFallback
{
    /// <summary>
    /// Class representing URLFallback Experiment.
    /// </summary>
    public class URLFallbackExperiment : Experiment
    {
        #region Member_Variables

        /// <summary>
        /// Experiment name. BUCKET_NAME here is the JSON key of the URL list inside the payload,
        /// not a value compared to CurrentBucketName.
        /// </summary>
        private const string URLFALLBACK_EXPERIMENT_NAME = "URLFallback";
        private const string BUCKET_NAME = "URLS";        
        private static URLFallbackExperiment instance = null;
     
        #endregion Member_Variables

        #region Properties & Indexers


        /// <summary>
        /// Gets the name of the experiment.
        /// </summary>
        public override string ExperimentName
        {
            get { return URLFALLBACK_EXPERIMENT_NAME; }
        }

        /// <summary>
        /// Gets an instance of this URLFallback experiment class.
        /// </summary>
        public static URLFallbackExperiment Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new URLFallbackExperiment();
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
        /// Method to check if user has been assigned for URLFallback experiment
        /// </summary>
        /// <returns></returns>
        public bool IsUserAssignedForExperiment()
        {
            bool isUSerAssigned = false;

            try
            {
                // Assignment needs a valid experiment and a non-null payload. The bucket name is
                // not checked.
                if (IsExperimentValid() && (payload != null))
                {
                    isUSerAssigned = true;
                }
            }
            catch (Exception ex)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error("Error in URLFallbackExperiment.IsExperimentOn() : " + ex);
            }
            return isUSerAssigned;
        }

        /// <summary>
        /// Method to fetch the url from payload for respective endpoint
        /// </summary>
        /// <returns></returns>
        public string GetUrl(string endpoint)
        {          
            try
            {
                // Expects {"URLS":[{"endpoint":…,"enabled":true,"url":…},…]}. A missing key,
                // malformed JSON or an unreadable enabled flag on a matching entry ends in the
                // catch and returns empty.
                JToken bucket = JObject.Parse(payload)[BUCKET_NAME];
                string url = string.Empty;
                foreach (JToken urls in bucket)
                {
                    // Every entry is scanned and the last enabled match wins. For example, two
                    // enabled entries for endpoint "a" with urls u1 then u2 return u2. Disabled
                    // entries are skipped.
                    if (((string)urls["endpoint"]) == endpoint && ((bool)urls["enabled"]) == true)
                    {
                        url = (string)urls["url"];
                    }
                }
                return url;
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion Union_Methods

        #region Member_Methods

        /// <summary>
        /// Constructor
        /// </summary>
        private URLFallbackExperiment()
        {
            Initialize();
            Intuit.Dalvevik.Map.Logger.Instance().Info("URLFallbackExperiment::URLFallbackExperiment : Part of URLFallbackExperiment - " + IsExperimentValid());
        }

        #endregion Member_Methods

        #region Static_Methods

        /// <summary>
        /// Method to fetch the fallback url for respective enpoint
        /// </summary>
        /// <returns></returns>
        public static string GetFallbackURL(string endpoint)
        {
            // Reading Instance calls Initialize again on each call after the first. An unassigned
            // user gets empty, the same result as no matching entry.
            URLFallbackExperiment instance = URLFallbackExperiment.Instance;
            string urlFallBack = string.Empty;
            if (instance.IsUserAssignedForExperiment())
            {
                urlFallBack = instance.GetUrl(endpoint);
            }
            return urlFallBack;
        }

        #endregion Static_Methods
    }
}
