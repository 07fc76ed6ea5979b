/*
 * Handles the "jumpto" step action by turning key/value pairs into an interview location, either
 * through a fixed table of named entry points or through an explicit map id and entry id. The
 * constructor registers the handler with the generic-actions registry and Release removes it; when
 * no registry is resolved, both do nothing.
 */
using Intuit.Dalvevik.Wte.Service.Outline;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
  public class JumpToStep
  {
    private const string kJumpToStep = "jumpto";
    
    /// <summary>
    /// Named entry points keyed by the value of "namedentrypoint"; lookups use the default
    /// case-sensitive comparer, so "Wrapup" finds nothing.
    /// </summary>
    private Dictionary<string, EZStepLocation> jumpTable = new Dictionary<string, EZStepLocation>()
    {      
      {"thankyou", new EZStepLocation() { EntryId = "EFThankYou", MapId = "easystep\\EP_FILINGRECORDS.xml" }},
      {"filing",    new EZStepLocation() { EntryId = "FilingWelcome",    MapId = "easystep\\EP_FILING.xml" }},
      {"wrapup",    new EZStepLocation() { EntryId = "FinalReviewCategory",   MapId = "easystep\\EP_FINALREVIEW.xml" }},
      {"statetaxes",    new EZStepLocation() { EntryId = "StateInstallTest",   MapId = "easystep\\EP_STATE.xml" }}
    };

    public JumpToStep()
    {
      var pGenericActions = Map.Factory.Ioc.TryResolve<IGenericActions>();
      if (pGenericActions != null)
      {
        pGenericActions.AddStepHandler(kJumpToStep, JumpToStepHandler);
      }
    }
    public void Release()
    {
      var pGenericActions = Map.Factory.Ioc.TryResolve<IGenericActions>();
      if (pGenericActions != null)
      {
        pGenericActions.RemoveStepHandler(kJumpToStep);
      }
    }
    public GenericStepResult JumpToStepHandler(Dictionary<string, string> keyValuePairs)
    {    
       var pHandlerResult = new GenericStepResult();
       var pReader = new Map.KeyValueParser { KeyValuePairs = keyValuePairs };

      string namedEntryPoint = pReader.Find("namedentrypoint");
      string entryPointMapId = pReader.Find("epmapid");
      string entryPointPointId = pReader.Find("eppointid");

      // A non-empty named entry point takes precedence: if it is not in the table, the result
      // stays unhandled even when epmapid and eppointid are supplied. For example, "wrapup" yields
      // entry FinalReviewCategory in the final review map, while the explicit branch needs both
      // ids to be non-empty.
      if (!string.IsNullOrEmpty(namedEntryPoint))
      {
        if (jumpTable.ContainsKey(namedEntryPoint))
        {
          pHandlerResult.GenericLocation = jumpTable[namedEntryPoint];
          pHandlerResult.Handled = true;
        }
      }
      else if (!string.IsNullOrEmpty(entryPointMapId) && !string.IsNullOrEmpty(entryPointPointId))
      {
        pHandlerResult.GenericLocation.MapId = entryPointMapId;
        pHandlerResult.GenericLocation.EntryId = entryPointPointId; 
        pHandlerResult.Handled = true;
      }
      return pHandlerResult;
    }
  }
}
