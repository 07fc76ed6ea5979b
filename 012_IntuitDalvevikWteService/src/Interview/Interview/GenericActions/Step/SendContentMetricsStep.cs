/*
 * Handles the "sendmetrics" step action by building a metrics event from the step's key/value
 * pairs and publishing it, but only for event names beginning with the import prefixes. Along the
 * way, a name beginning with "1040Import1099" also sets the 1099 type on the import service. The
 * constructor registers the handler with the generic-actions registry and Release removes it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
  internal class SendContentMetricsStep
  {
    private const string kSendMetrics       = "sendmetrics";
    private const string kActionKey         = "action";
    private const string kMetricsEventKey   = "MetricsEventName";
    private const string kGenericContentMetric = "ContentMetric";
    private const string kActiveFormset            = "FedFormset";
    private const string kUnnamedMetricDetail      = "_UnnamedDetail";
    private const string import1099 = "1040Import1099";
    private const string import1040FDI = "1040_FDI";


    public SendContentMetricsStep()
    {
      var pGenericActions = Map.Factory.Ioc.TryResolve<IGenericActions>();
      if (pGenericActions != null)
      {
        pGenericActions.AddStepHandler(kSendMetrics, SendContentMetricsStepHandler);
      }
    }

    public void Release()
    {
      var pGenericActions = Map.Factory.Ioc.TryResolve<IGenericActions>();
      if (pGenericActions != null)
      {
        pGenericActions.RemoveStepHandler(kSendMetrics);
      }
    }

    internal GenericStepResult SendContentMetricsStepHandler(Dictionary<string, string> keyValuePairs)
    {
      var pHandlerResult = new GenericStepResult();
      string pMetricsEventName = String.Empty;

      //Create Dictionary for Metrics event.
      Dictionary<string, string> pMetricDetails = new Dictionary<string, string>();

      if (keyValuePairs.ContainsKey(kMetricsEventKey))
      {
        pMetricsEventName = keyValuePairs[kMetricsEventKey];
        if (String.IsNullOrEmpty(pMetricsEventName))
        {
          Logger.Instance().Error("SendContentMetricsStep request from Content has null or empty MetricsEventName");
        }
        else
        {
          // This prefix test is case-sensitive, while the publish test below ignores case, so
          // "1040import1099INT" is published but does not set the import type.
          if (pMetricsEventName.StartsWith(import1099))
          {
            var pImService = Map.Factory.Ioc.Resolve<IImportService>();
            // The pattern captures the alphanumeric tail after "1040Import" up to the end:
            // "1040Import1099INT" stores "1099INT", while a name with a hyphen or space after the
            // prefix does not match and leaves the import type unchanged.
            Match pMatch = Regex.Match(pMetricsEventName, @"1040Import([A-Za-z0-9]+)$", RegexOptions.IgnoreCase);
            if (pMatch.Success)
            {
              pImService.Import1099TypeFromInterview = pMatch.Groups[1].Value;
            }
          }
        }
      }
      else
      {
        Logger.Instance().Error("SendContentMetricsStep request from Content doesn't have the MetricsEventName key");
      }

      //Assign default values
      if (String.IsNullOrEmpty(pMetricsEventName))
      {
        pMetricsEventName = kGenericContentMetric;
        var pTDM = Map.Factory.Ioc.TryResolve<ITaxDataModelService>();
        if (pTDM != null)
        {
          pMetricDetails.Add(kActiveFormset, pTDM.ActiveFormsetId);
        }
      }

      //Transfer remaining details from the token to the details dictionary.
      foreach (var pKeyValue in keyValuePairs)
      {
        // Every other pair except the action and event-name keys becomes a detail, with an empty
        // key renamed to the unnamed-detail key.
        if (pKeyValue.Key != kActionKey && pKeyValue.Key != kMetricsEventKey)
        {
          string pMetricKey = !String.IsNullOrEmpty(pKeyValue.Key) ? pKeyValue.Key : kUnnamedMetricDetail;
          pMetricDetails.Add(pMetricKey, pKeyValue.Value);
        }
      }

      // Send the metrics event.
      if (pMetricsEventName.ToLower().StartsWith(import1099.ToLower()) || 
          pMetricsEventName.ToLower().StartsWith(import1040FDI.ToLower()))
      { 
        var pMetricsArgs = new MetricsAggregatorEventArgs(pMetricsEventName, pMetricDetails);
        EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, pMetricsArgs);
      }

      // The step is reported as handled whether or not an event was published or the name was
      // valid.
      pHandlerResult.Handled = true;
      return pHandlerResult;
    }
  }
}
