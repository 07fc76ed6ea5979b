/*
 * Shows the Import W2 PDF overlay at most once to a user who is in the experiment, and only when a
 * configuration switch allows it. ShowImportW2PDFExperimentDialog checks assignment through
 * ImportW2PDFExperiment.Instance, then the switch, then a display counter kept in the preferences
 * configuration. On the first showing it sends an impression, publishes the overlay holding
 * ImportW2PDFUC, and stores the raised counter so later calls skip the overlay.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Overlay;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.ImportW2PDF
{
    /// <summary>
    /// Class to handle Import W2 PDF Experiment flow
    /// </summary>
    public static class ImportW2PDFExperimentHandler
    {
        #region Member_Variables

        /// <summary>
        /// Preferences key for how many times the overlay has been shown; it is read with a default
        /// of 0 when absent.
        /// </summary>
        private const string IMPORT_W2_PDF_EXPERIMENT_DISPLAY_COUNT = "Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.ImportW2PDFExperimentDisplayCount";
        private const string IS_IMPORT_W2_PDF_SUPPORTED = "Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.ImportW2PDFExperiment.IsImportW2PDFExperimentSupported";       

        #endregion Member_Variables

        #region Property_Indexers

        static bool IsImportW2PDFExperimentSupported
        {
            get
            {
                try
                {
                    return ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetBoolean(IS_IMPORT_W2_PDF_SUPPORTED);
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("Error in ImportW2PDFExperimentHandler.IsImportW2PDFExperimentSupported : " + e);
                    // A missing or unreadable switch counts as supported, so a configuration error
                    // does not hide the overlay from assigned users.
                    return true;
                }
                
            }
        }
        #endregion Property_Indexers

        #region Union_Methods

        /// <summary>
        /// Method to invoke Import W2 Dialog.
        /// </summary>
        public static void ShowImportW2PDFExperimentDialog()
        {
            try
            {
                // Assignment is checked first, and because of && the switch is read only for
                // assigned users.
                if (ImportW2PDFExperiment.Instance.IsUserAssignedForExperiment() && IsImportW2PDFExperimentSupported)
                {
                    var wntaPreferencesConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                    double displayCount = wntaPreferencesConfiguration.GetDouble(IMPORT_W2_PDF_EXPERIMENT_DISPLAY_COUNT, 0);
                    // Example: the first call reads 0, passes, and stores 1; every later call
                    // reads 1 and does nothing.
                    if (displayCount < 1)
                    {
                        displayCount++;
                        ImportW2PDFExperiment.Instance.SendImpression();
                        ServiceMediator.CommandMediator.Publish(ServiceCommands.ShowAppOverlay, null, new ShowAppOverlayEventArgs { OverlayContent = new ImportW2PDFUC() });
                        // The counter is stored only after Publish returns; if showing the overlay
                        // throws, nothing is saved and a later call tries again.
                        wntaPreferencesConfiguration.SetDouble(IMPORT_W2_PDF_EXPERIMENT_DISPLAY_COUNT, displayCount);
                        ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, wntaPreferencesConfiguration);
                    }                    
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers never see a failure from showing the
                // dialog.
                Logger.Instance().Error("Error in ImportW2PDFExperimentHandler.ShowImportW2PDFExperimentDialog : " + ex);
            }
        }     

        #endregion Union_Methods
    }
}
