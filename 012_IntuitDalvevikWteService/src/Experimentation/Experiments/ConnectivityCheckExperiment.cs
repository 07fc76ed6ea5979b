using System;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments
{
    /// <summary>
    /// Class for connectivity check experiment.
    /// </summary>
    public class ConnectivityCheckExperiment : Experiment
    {
        /// <summary>
        /// Check id recording that the experiment was shown.
        /// </summary>
        public const string ExperimentShownCheckId = "ConnectivityExperimentShown";

        /// <summary>
        /// Action name for going online.
        /// </summary>
        public const string GoOnlineAction = "GoOnline";

        /// <summary>
        /// Action name for going offline.
        /// </summary>
        public const string GoOfflineAction = "GoOffline";

        /// <summary>
        /// Declaring unique experiment name.
        /// </summary>
        private const string connectivityCheckExperiment = "ConnectivityCheckExperiment";

        /// <summary>
        /// Declaring the bucket name for the experiment being on.
        /// </summary>
        private const string bucketName = "ON";

        /// <summary>
        /// Global variable for singleton instance of experiment.
        /// </summary>
        private static ConnectivityCheckExperiment instance;

        /// <summary>
        /// Gets name of experiment.
        /// </summary>
        public override string ExperimentName
        {
            get { return connectivityCheckExperiment; }
        }

        /// <summary>
        /// Gets instance of experiment.
        /// </summary>
        public static ConnectivityCheckExperiment Instance
        {
            get
            {
                // Lazy creation is not synchronised, so two threads racing here could each build
                // an instance and call Initialize twice.
                if (instance == null)
                {
                    instance = new ConnectivityCheckExperiment();
                }

                return instance;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectivityCheckExperiment"/> class.
        /// </summary>
        private ConnectivityCheckExperiment()
        {
            this.Initialize();
        }

        /// <summary>
        /// Gets a value whether exp on(alwayson) or not.
        /// </summary>
        /// <returns>Returns whether exp is on or not</returns>
        public bool IsExperimentOn()
        {
            try
            {
                // The impression is sent before the bucket is checked, so every call counts as an
                // impression even when the result is false.
                this.SendImpression();

                // Bucket is null or empty means the application is not eligible for the experiment.
                if (string.IsNullOrEmpty(this.CurrentBucketName))
                {
                    return false;
                }

                // Bucket is On mean experiment is on.
                if (this.CurrentBucketName == bucketName)
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("Error in ConnectivityCheckExperiment.IsExperimentOn() : " + exception);
            }

            return false;
        }
    }
}
