/*
 * Answers a "documentavailability" generic step by looking up a partner's document list through
 * IImportService. It copies the initial and final availability dates of one document type into two
 * form fields named by the step. Six keys are required; if any is missing or empty, the handler
 * logs a warning and returns without querying. Dates are reformatted by GetTPSStringFormat before
 * being written, and every exit path, including a caught exception, returns a result marked
 * handled.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Wte.Kernel;
    using Intuit.Dalvevik.Wte.Service.Import;
    using Intuit.Dalvevik.Wte.Service.Outline;
    using Intuit.Dalvevik.Wte.Service.TaxDataModel;

    public class DocumentAvailabilityStep
    {
        private const string kDocAvailability = "documentavailability";

        public DocumentAvailabilityStep()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                genericActions.AddStepHandler(kDocAvailability, DocumentAvailabilityHandler);
            }
        }

        public void Release()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            if (genericActions != null)
            {
                genericActions.RemoveStepHandler(kDocAvailability);
            }
        }

        public GenericStepResult DocumentAvailabilityHandler(Dictionary<string, string> keyValuePairs)
        {
            var result = new GenericStepResult();
            // Set before any work, so the early returns and the exception path all report the step
            // as handled.
            result.Handled = true;

            try
            {
                var parser = new KeyValueParser { KeyValuePairs = keyValuePairs };
                var partnerId = parser.Find("partnerId");
                var documentId = parser.Find("documentId");
                var initialAvailabilityDateForm = parser.Find("initialAvailabilityDateForm");
                var initialAvailabilityDateField = parser.Find("initialAvailabilityDateField");
                var finalAvailabilityDateForm = parser.Find("finalAvailabilityDateForm");
                var finalAvailabilityDateField = parser.Find("finalAvailabilityDateField");

                if (string.IsNullOrEmpty(partnerId) || string.IsNullOrEmpty(documentId) || string.IsNullOrEmpty(initialAvailabilityDateField) ||
                    string.IsNullOrEmpty(initialAvailabilityDateForm) || string.IsNullOrEmpty(finalAvailabilityDateForm) || string.IsNullOrEmpty(finalAvailabilityDateField))
                {
                    Logger.Instance().Warn("DocumentAvailabilityHandler:Missing key values");
                    return result;
                }
                
                // Progress is published only after the keys pass validation, so a rejected step
                // shows no progress notice.
                ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("Document Availability", "Working...") { });

                // Run Query to get the doc ids availability dates.
                var dataModel = Ioc.TryResolve<ITaxDataModelService>();

                if (dataModel != null)
                {
                    // Looked up only when a tax data model is available; without one, nothing is
                    // queried or written.
                    var importDataService = Ioc.Resolve<IImportService>();

                    if (importDataService == null)
                    {
                        return result;
                    }

                    // The partner id selects which list is fetched; the document id is then
                    // compared case-insensitively with each entry's DocumentType.
                    var availabilityDates = importDataService.GetDocsList(partnerId);
                    foreach (var availData in availabilityDates)
                    {
                        // Only the first matching entry is used, because both the success and
                        // failure paths below break out of the loop.
                        if (availData.DocumentType.Equals(documentId, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // GetTPSStringFormat returns an empty string for an unparsable date.
                            // The check that follows then skips the write, leaving the field
                            // unchanged while still logging the success message. A failed write
                            // logs a warning but does not stop the final date from being tried.
                            string partAvail = GetTPSStringFormat(availData.PartialAvailDate);
                            // Save partial availability (initial)
                            if (string.IsNullOrEmpty(partAvail) || dataModel.SetFormFieldValue(initialAvailabilityDateForm, initialAvailabilityDateField, 0, partAvail))
                            {
                                Logger.Instance().Info("DocumentAvailabilityHandler:Saved intial availability date to form field, value=" + partAvail); 
                            }
                            else
                            {
                                Logger.Instance().Warn("DocumentAvailabilityHandler:Failed to save intial availability date to form field, value=" + partAvail);
                            }
                            // Save Final availability.
                            string finalAvail = GetTPSStringFormat(availData.FullAvailDate);
                            // Same rule as the initial date: an empty value skips the write and is
                            // logged as saved.
                            if (string.IsNullOrEmpty(finalAvail) || dataModel.SetFormFieldValue(finalAvailabilityDateForm, finalAvailabilityDateField, 0, finalAvail))
                            {
                                Logger.Instance().Info("DocumentAvailabilityHandler:Saved final availability date to form field, value=" + finalAvail);
                            }
                            else
                            {
                                Logger.Instance().Warn("DocumentAvailabilityHandler:Failed to save final availability date to form field, value=" + finalAvail);
                                break;
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from parsing, the import service or the data model is logged by
                // message only, and the step still returns handled.
                Logger.Instance().Error("DocumentAvailabilityHandler:Exception raised, message=" + e.Message);
            }

            result.Handled = true;

            return result;
        }

        /// <summary>
        /// Returns an empty string for input DateTime.TryParse rejects; parsing uses the invariant
        /// culture, e.g. "2024-02-03" becomes "02/03/2024".
        /// </summary>
        private string GetTPSStringFormat(string dateTime)
        {
            string returnDateTimeString = string.Empty;
            DateTime parsedPartialAvailabilityDateTime;

            if (DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedPartialAvailabilityDateTime))
            {
                returnDateTimeString = parsedPartialAvailabilityDateTime.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            }

            return returnDateTimeString;
        }
    }
}
