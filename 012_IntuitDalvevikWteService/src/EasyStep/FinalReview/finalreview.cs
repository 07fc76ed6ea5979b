using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.FinalReview
{
    /// <summary>
    /// Each action takes three unused string parameters and returns a "kEPRC_" code string, and the
    /// calling flow branches on that string.
    /// </summary>
    public static class FinalReview
    {
        /// <summary>
        /// Check to see if diagnostics pass and fail appropriately.
        /// Returns:
        /// kEPRC_False if there are no errors that are detected.
        /// kEPRC_Button1 if there are federal errors that are detected.
        /// kEPRC_Button2 if there are state errors that are detected.
        /// </summary>
        /// <param name="param1">NA</param>
        /// <param name="param2">NA</param>
        /// <param name="param3">NA</param>
        /// <returns>See above</returns> 
        public static string ReturnsHaveDiagnosticErrors(string param1, string param2, string param3)
        {
            string result = "kEPRC_False";
            // When no review service is registered, the method returns "kEPRC_False" early, so no
            // metrics are published on that path.
            IReviewInterop reviewInterop = Ioc.TryResolve<IReviewInterop>();
            if (reviewInterop == null)
            {
                return result;
            }

            // Federal errors take priority; state errors are neither checked nor recorded while
            // any federal error exists.
            if (reviewInterop.CountFederalErrors(true) > 0)
            {
                result = "kEPRC_Button1";
            }
            else
            {
                List<string> formSetIdsWithStateErrors = reviewInterop.StatesWithErrors(true);
                if (formSetIdsWithStateErrors.Count > 0)
                {
                    foreach (string formSetId in formSetIdsWithStateErrors)
                    {
                        // Each state form set in error is queued so
                        // FinalRevStateSetPendingFormSetActive can open it next.
                        StatesErrorManager.AddFormSetInError(new StateInfo() { FormsetId = formSetId });
                    }
                    result = "kEPRC_Button2";
                }
            }
            // publish with metrics
            IDictionary<string, string> metricsData = new Dictionary<string, string>();
            // The published count covers federal and all state errors, fetched separately from the
            // interop, whichever branch was taken above.
            metricsData["NumberOfError"] = GetNumberOfErrors();
            Intuit.Dalvevik.Wte.UseCase.UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new Intuit.Dalvevik.Map.MetricsAggregatorEventArgs("FinalReview", metricsData));

            return result;
        }

        /// <summary>
        /// Checks if any state return has diagnostic errors and records those states.
        /// </summary>
        /// <param name="param1">NA</param>
        /// <param name="param2">NA</param>
        /// <param name="param3">NA</param>
        /// <returns>kEPRC_Button1 if a state has errors, kEPRC_False if not.</returns> 
        public static string StateReturnsHaveDiagnosticErrors(string param1, string param2, string param3)
        {
            string result = "kEPRC_False";
            IReviewInterop reviewInterop = Ioc.TryResolve<IReviewInterop>();
            if (reviewInterop == null)
            {
                return result;
            }
            // This repeats the state part of ReturnsHaveDiagnosticErrors, but here a state error
            // is reported as "kEPRC_Button1" rather than "kEPRC_Button2".
            List<string> formSetIdsWithStateErrors = reviewInterop.StatesWithErrors(true);
            if(formSetIdsWithStateErrors.Count > 0)
            {
                foreach (string formSetId in formSetIdsWithStateErrors)
                {
                    StatesErrorManager.AddFormSetInError(new StateInfo() { FormsetId = formSetId });
                }
                result = "kEPRC_Button1";
            }

            return result;
        }

        /// <summary>
        /// Makes a state form set active and will display the correct worksheet
        /// </summary>
        /// <param name="param1">NA</param>
        /// <param name="param2">NA</param>
        /// <param name="param3">NA</param>
        /// <returns>kEPRC_True if the next state exists, kEPRC_False if not</returns> 
        public static string FinalRevStateSetPendingFormSetActive(string param1, string param2, string param3)
        {
            // "kEPRC_Unknown" is returned only when the filing service cannot be resolved;
            // otherwise the result is "kEPRC_True" or "kEPRC_False".
            string result = "kEPRC_Unknown";
            IElectronicFilingInterop electronicFilingProxy = Ioc.TryResolve<IElectronicFilingInterop>();
            if (electronicFilingProxy == null)
            {
                return result;
            }
            string formsetToStart = null;
            if (StatesErrorManager.HasFormSetsInError)
            {
                // Make the state with errors active so diagnostics can be cleaned up
                StateInfo stateInstance = StatesErrorManager.FormSetInError;
                result = "kEPRC_True";
                // The form set is made active before its interview is started below, and that
                // start is what makes the switch take effect.
                electronicFilingProxy.SetStateFormset(stateInstance.FormsetId, false);
                formsetToStart = stateInstance.FormsetId;
            }
            else
            {
                // Return the federal formset back to active.
                result = "kEPRC_False";
                electronicFilingProxy.RestoreFederalFormset();
            }
            // The active formset will not be updated until you call start, this will be overwritten by SetEasyStepsFormset later
            if (!string.IsNullOrEmpty(formsetToStart))
            {
                electronicFilingProxy.StartStateInterview(formsetToStart);
            }
            return result;
        }

        /// <summary>
        /// Get the number of all errors
        /// </summary>
        /// <returns>string of number of errors</returns> 
        public static string GetNumberOfErrors()
        {
            // Returns "0" when the review service is unavailable.
            int result = 0;
            IReviewInterop reviewInterop = Ioc.TryResolve<IReviewInterop>();
            if (reviewInterop != null)
            {
                result += reviewInterop.CountFederalErrors(true);
                result += reviewInterop.CountAllStateErrors(true);
            }
            return result.ToString();
        }


        /// <summary>
        /// Check if there are any questions to answer using Easystep flow
        /// </summary>
        /// <param name="param1">NA</param>
        /// <param name="param2">NA</param>
        /// <param name="param3">NA</param>
        /// <returns>kEPRC_Button#</returns> 
        public static string IsUnansweredQuestionsAvailable(string param1, string param2, string param3)
        {
            string result = "kEPRC_False";
            // Outside the amend experience, a regular product gives "kEPRC_Button1" and any other
            // gives "kEPRC_Button2"; amend always gives "kEPRC_False".
            if(EasyStepActions.IsAmendExperience(null, null, null) == "kEPRC_False")
            {
                if (EasyStepActions.IsRegularProduct(null, null, null) == "kEPRC_True")
                {
                    result = "kEPRC_Button1";
                }
                else
                {
                    result = "kEPRC_Button2";
                }
            }
            return result;
        }
    }
}
