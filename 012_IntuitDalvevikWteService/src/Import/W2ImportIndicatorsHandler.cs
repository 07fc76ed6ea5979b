using System;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// Encapsulates implementation of all functionalities for W2 import indicators handling.
    /// </summary>
    public class W2ImportIndicatorsHandler
    {
        /// <summary>
        /// W2 import indicator node name.
        /// </summary>
        internal const string W2FormId = "FW2";
        #region Maximum Attempts

        /// <summary>
        /// Maximum attempts for storing successful and un-successful attempts.
        /// </summary>
        private const int MaxAttemptCount = 999;

        #endregion

        #region Indicator Nodes

        /// <summary>
        /// Import result indicator node name.
        /// </summary>
        internal const string W2DownloadResultCd = "hResult";

        /// <summary>
        /// Import failed attempt count node name.
        /// </summary>
        private const string W2DownloadFailedAttemptCnt = "hNumAtt";

        #endregion

        #region Public Methods

        /// <summary>
        ///  This method set flags in WNTA config for W2 successul importation for current sourceID.
        /// </summary>
        /// <param name="sourceId">Source Id</param>
        public static void HandleSuccessfulImportIndicators(string sourceId)
        {
            try
            {
                var taxDataModelService = Ioc.Resolve<ITaxDataModelService>();
                // Without an active return, no count is read or reset and no field is written.
                if (taxDataModelService != null && taxDataModelService.ActiveTaxReturnProject != null)
                {
                    // Reading resets the count, so the value reflects failures since the last
                    // success. For example, after three failures this writes hNumAtt "3" and the
                    // stored key goes back to 0.
                    var unsuccessfulAttempts = GetUnsuccessfulAttemptCountAndReset(taxDataModelService.ActiveTaxReturnProject.Id, sourceId);
                    // Both fields go to the FW2 copy whose index equals the number of FW2 copies,
                    // always at field index 0.
                    var w2FormMaxIndex = taxDataModelService.GetNumOfFormCopies(W2FormId);

                    // Store Success indicators in the data store
                    taxDataModelService.SetFormFieldValue(W2FormId, w2FormMaxIndex, W2DownloadResultCd, 0, ImportState.Successful);
                    // The count is already persisted before these writes. If a write throws, the
                    // reset has still happened and the exception is only logged.
                    taxDataModelService.SetFormFieldValue(W2FormId, w2FormMaxIndex,
                        W2DownloadFailedAttemptCnt, 0, unsuccessfulAttempts.ToString());
                }
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("W2ImportIndicatorsHandler.HandleSuccessfulImportIndicators() - Exception : " + exception);
            }
        }

        #region W2 Importation Indicators

        /// <summary>
        /// This method store flags in WNTA config for W2 un-successful importation for current sourceID.
        /// </summary>
        /// <param name="sourceId">Source Id</param>
        public static void HandleUnsuccessfulImportIndicators(string sourceId)
        {
            try
            {
                var taxDataModelService = Ioc.Resolve<ITaxDataModelService>();
                if (taxDataModelService != null && taxDataModelService.ActiveTaxReturnProject != null)
                {
                    // Example: a stored 2 becomes 3 in preferences, and this writes hResult "1"
                    // and hNumAtt "3".
                    var unsuccessfulAttempts = GetAndIncrementUnsuccessfulAttemptCount(taxDataModelService.ActiveTaxReturnProject.Id, sourceId);
                    var w2FormMaxIndex = taxDataModelService.GetNumOfFormCopies(W2FormId);

                    // Store failed indicators in the data store
                    taxDataModelService.SetFormFieldValue(W2FormId, w2FormMaxIndex, W2DownloadResultCd, 0, ImportState.Unsuccessful);
                    taxDataModelService.SetFormFieldValue(W2FormId, w2FormMaxIndex,
                        W2DownloadFailedAttemptCnt, 0, unsuccessfulAttempts.ToString());
                }
            }
            catch (Exception exception)
            {
                Logger.Instance().Error("W2ImportIndicatorsHandler.HandleUnsuccessfulImportIndicators() - Exception : " + exception);
            }
        }

        #endregion

        #endregion

        #region Private Methods

        #region WNTA config: Import Attempts

        /// <summary>
        /// Returns current un-successful attempts which have been stored in WNTA preference.
        /// </summary>
        /// Also Reset the stored values.
        /// <param name="sourceId">Source Id</param>
        /// <returns>Un-successful attempts</returns>
        private static int GetUnsuccessfulAttemptCountAndReset(string returnId, string sourceId)
        {
            // With no preferences config this returns 0 and nothing is reset.
            var unsuccessfulAttemptCount = 0;
            var wntaPreferencesConfig = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            if (wntaPreferencesConfig != null)
            {
                var w2AttemptCountKey = CreateW2AttemptCountKey(returnId, sourceId);
                unsuccessfulAttemptCount = wntaPreferencesConfig.GetInteger(w2AttemptCountKey, 0);
                // Resets the value to zero
                wntaPreferencesConfig.SetInteger(w2AttemptCountKey, 0);
                // Persisted immediately, so the count carries over between calls for the same
                // return and source.
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, wntaPreferencesConfig);
            }

            // Only the returned value is capped. For example, a stored 1500 is reported as 999.
            if (unsuccessfulAttemptCount > MaxAttemptCount)
            {
                return MaxAttemptCount;
            }

            return unsuccessfulAttemptCount;
        }

        /// <summary>
        /// Creates name for attempt count key name.
        /// </summary>
        /// <param name="returnId">Return id.</param>
        /// <param name="sourceId">Source id.</param>
        /// <returns>Attempt Count Key</returns>
        private static string CreateW2AttemptCountKey(string returnId, string sourceId)
        {
            // One key per return and source, e.g. "W2-IMPORT-ATTEMPT-COUNT-R1-7", so each source
            // of a return counts separately.
            return string.Format("W2-IMPORT-ATTEMPT-COUNT-{0}-{1}", returnId, sourceId);
        }


        /// <summary>
        /// Returns current un-successful attempts which have stored in WNTA preference.
        /// 
        /// Also increment the attempt count for the next attempt.
        /// </summary>
        /// <param name="returnId">Return id.</param>
        /// <param name="sourceId">Source id.</param>
        /// <returns>Un-successful attempts</returns>
        private static int GetAndIncrementUnsuccessfulAttemptCount(string returnId, string sourceId)
        {
            var unsuccessfulAttemptCount = 0;
            var wntaPreferencesConfig = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            if (wntaPreferencesConfig != null)
            {
                var w2AttemptCountKey = CreateW2AttemptCountKey(returnId, sourceId);
                unsuccessfulAttemptCount = wntaPreferencesConfig.GetInteger(w2AttemptCountKey, 0);
                // Increment the attempt Count for next attempt
                wntaPreferencesConfig.SetInteger(w2AttemptCountKey, unsuccessfulAttemptCount + 1);
                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, wntaPreferencesConfig);
            }

            // Incremented even when preferences are missing, so such a call reports 1. The stored
            // value has no cap and keeps growing past 999 while the reported value stays at 999.
            unsuccessfulAttemptCount++;

            if (unsuccessfulAttemptCount > MaxAttemptCount)
            {
                return MaxAttemptCount;
            }

            return unsuccessfulAttemptCount;
        }

        #endregion

        #region Nested type: ImportState

        /// <summary>
        /// Import is successful if result is '0' else result is un-successful ('1').
        /// </summary>
        private class ImportState
        {
            /// <summary>
            /// Import is successful if result is '0'.
            /// </summary>
            public const string Successful = "0";

            /// <summary>
            /// Import is un-successful if result is '1'.
            /// </summary>
            public const string Unsuccessful = "1";
        }

        #endregion

        #endregion
    }
}
