/*
 * Handles the "progress" step action: when a prompt is supplied it publishes a progress event
 * carrying that prompt and then asks the tax data model service to complete its calculations. The
 * constructor registers the handler with the generic-actions registry and Release removes it.
 */
using System.Collections.Generic;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Outline;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
  internal class ProgressAnimationStep
  {
    private const string kProgressAnimationStep = "progress";
    private const string kPrintFiling           = "easystep\\EP_FILINGRECORDS.xml";
    private const string kThankYou              = "EFThankYou";
    
    public ProgressAnimationStep()
    {
      var pGenericActions = Map.Factory.Ioc.TryResolve<IGenericActions>();
      if (pGenericActions != null)
      {
        pGenericActions.AddStepHandler(kProgressAnimationStep, ProgressAnimationStepHandler);
      }
    }

    public void Release()
    {
      var pGenericActions = Map.Factory.Ioc.TryResolve<IGenericActions>();
      if (pGenericActions != null)
      {
        pGenericActions.RemoveStepHandler(kProgressAnimationStep);
      }
    }

    public GenericStepResult ProgressAnimationStepHandler(Dictionary<string, string> keyValuePairs)
    {
      var pHandlerResult = new GenericStepResult();
      var pReader = new Map.KeyValueParser { KeyValuePairs = keyValuePairs };

      string prompt = pReader.Find("prompt");

      // Without a non-empty prompt nothing is published, no calculations run and the result stays
      // unhandled.
      if (!string.IsNullOrEmpty(prompt))
      {
        // The event is published before CompleteCalculations is called; the calculations are
        // skipped if no tax data model service is resolved, but the step still counts as handled.
        EventMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceEvents.Progress", null, new ProgressEventArgs("ProgressAnimationStep", prompt));
        var pTaxDataModelService = Map.Factory.Ioc.TryResolve<ITaxDataModelService>();

        if (pTaxDataModelService != null)
        {
          pTaxDataModelService.CompleteCalculations();
        }
        
        pHandlerResult.Handled = true;        
      }
      return pHandlerResult;
    }
  }
}
