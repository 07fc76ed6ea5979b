/*
 * Static helpers ask a review interop, resolved from the IoC container, about federal return
 * errors. ReturnHasErrors turns the interop's boolean into the string "kEPRC_True" or
 * "kEPRC_False" and publishes a metrics event carrying the error count. GetNumberOfFederalErrors
 * returns that count as a string.
 */
using System;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Map.Factory;
namespace Intuit.Dalvevik.Wte.Service.EasyStep.FederalReview
{
    public static class FederalReview
    {
        public static String ReturnHasErrors(String param1, String param2,string param3)
        {
            String returnVal = "kEPRC_False";
            var interops = Map.Factory.Ioc.TryResolve<Service.Filing.IReviewInterop>();
            if (interops == null)
            {
                // With no interop registered the result is "kEPRC_False" and no metrics event is
                // published.
                return returnVal;
            }
            returnVal = interops.ReturnHasErrors(param1, param2) ? "kEPRC_True" : "kEPRC_False";
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            // This call resolves the interop again through GetNumberOfFederalErrors.
            parameters["NumberOfError"] = FederalReview.GetNumberOfFederalErrors();
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new Map.MetricsAggregatorEventArgs("FederalReview", parameters));
            return returnVal;
        }

        public static String GetNumberOfFederalErrors()
        {
            int returnVal = 0;
            var interops = Map.Factory.Ioc.TryResolve<Service.Filing.IReviewInterop>();
            if (interops != null)
            {
                returnVal = interops.CountFederalErrors(false);
            }

            // When no interop is registered the count stays 0, so callers get "0".
            return returnVal.ToString();
        }

    }
}
