/*
 * Handles the "gotoImportSummary" step action: it records the form and field ids given in the
 * step's key/value pairs on the import service and sends the interview to the import summary
 * screen. The constructor registers the handler with the generic-actions registry and Release
 * removes it; when no registry is resolved, both do nothing.
 */
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Outline;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
  internal class GoToImportSummary
  {
    private const string kGotoImportSummary = "gotoImportSummary";

    public GoToImportSummary()
    {
      var pGenericActions = Map.Factory.Ioc.TryResolve<IGenericActions>();
      if (pGenericActions != null)
      {
        pGenericActions.AddStepHandler(kGotoImportSummary, GotoImportSummaryHandler);
      }
    }

    public void Release()
    {
      var pGenericActions = Map.Factory.Ioc.TryResolve<IGenericActions>();
      if (pGenericActions != null)
      {
        pGenericActions.RemoveStepHandler(kGotoImportSummary);
      }
    }

    public GenericStepResult GotoImportSummaryHandler(Dictionary<string, string> keyValuePairs)
    {
      var pHandlerResult = new GenericStepResult();
      var pReader = new Map.KeyValueParser { KeyValuePairs = keyValuePairs };

      // Both ids are kept on the shared import service rather than in the result, which carries
      // only the target location.
      Map.Factory.Ioc.Resolve<IImportService>().ImportSummaryForm = pReader.Find("formid");
      Map.Factory.Ioc.Resolve<IImportService>().ImportSummaryField = pReader.Find("impfieldid");

      pHandlerResult.GenericLocation.MapId = "easystep\\EP_IMPORT.xml";
      pHandlerResult.GenericLocation.EntryId = "ImportSummaryScreen";
      pHandlerResult.Handled = true;

      return pHandlerResult;
    }
  }
}
