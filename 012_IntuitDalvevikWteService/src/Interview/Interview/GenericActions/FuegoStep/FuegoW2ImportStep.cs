using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.FuegoStep
{
    /// <summary>
    /// Registers "fuegow2import", which takes the web player's W-2 topic into the W-2 import (the employer's
    /// EIN first) of the web player's import map, the import marked as the web player's.
    /// </summary>
    public class FuegoW2ImportStep
    {
        private const string kFuegoW2Import = "fuegow2import";

        public FuegoW2ImportStep()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                genericActions.AddStepHandler(kFuegoW2Import, FuegoW2ImportStepHandler);
            }
        }

        public void Release()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                genericActions.RemoveStepHandler(kFuegoW2Import);
            }
        }

        public GenericStepResult FuegoW2ImportStepHandler(Dictionary<string, string> keyValuePairs)
        {
            var importService = Ioc.TryResolve<IImportService>();
            if (importService != null)
            {
                importService.IsFuegoImport = true;
            }

            var result = new GenericStepResult { Handled = true };
            result.GenericLocation.MapId = FuegoGenericStepConsts.kGenericStepFuegoImportMapId;
            result.GenericLocation.EntryId = FuegoGenericStepConsts.kGenericStepW2ImportEntryId;
            return result;
        }
    }
}
