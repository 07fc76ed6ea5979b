using System;
using Intuit.Dalvevik.Map;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.ImportW2PDF
{
    /// <summary>
    /// Class representing ImportW2PDFExperiment.
    /// </summary>
    public class ImportW2PDFExperiment : Experiment
    {
        #region Member_Variables

        private const string IMPORT_W2_PDF_EXPERIMENT_NAME = "ImportW2PDFExperiment";
        private const string BUCKET_NAME = "Enable";
        private static ImportW2PDFExperiment instance = null;

        #endregion Member_Variables

        #region Properties & Indexers

        /// <summary>
        /// Gets the name of the experiment.
        /// </summary>
        public override string ExperimentName
        {
            get { return IMPORT_W2_PDF_EXPERIMENT_NAME; }
        }

        /// <summary>
        /// Gets an instance of this Import W2 PDF experiment class.
        /// </summary>
        public static ImportW2PDFExperiment Instance
        {
            // Unlike the other experiments here, Initialize runs only once, at first construction.
            // Later accesses return the same instance without calling it again.
            get
            {
                if (instance == null)
                {
                    instance = new ImportW2PDFExperiment();
                }
                return instance;
            }
        }

        #endregion Properties & Indexers

        #region Member_Methods

        /// <summary>
        /// Constructor
        /// </summary>
        private ImportW2PDFExperiment()
        {
            Initialize();
            Intuit.Dalvevik.Map.Logger.Instance().Info("ImportW2PDFExperiment::ImportW2PDFExperiment : Part of Import W2 PDF Experiment - " + IsExperimentValid());
        }

        /// <summary>
        /// Method to check if user has been assigned for Import W2 PDF experiment
        /// </summary>
        /// <returns></returns>
        internal bool IsUserAssignedForExperiment()
        {
            // True only for the exact bucket "Enable". A failure reading the bucket is logged and
            // yields false.
            bool isUserAssigned = false;

            try
            {
                if (CurrentBucketName == BUCKET_NAME)
                {
                    isUserAssigned = true;
                }
            }
            catch (Exception ex)
            {
                Intuit.Dalvevik.Map.Logger.Instance().Error("Error in ImportW2PDFExperiment.IsExperimentOn() : " + ex);
            }
            return isUserAssigned;
        }

        #endregion Member_Methods
    }
}
