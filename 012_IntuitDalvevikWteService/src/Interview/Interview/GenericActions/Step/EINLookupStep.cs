using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    /// <summary>
    /// Registers "einlookup", which hands the employer's EIN entered in the interview ("ein") to
    /// the import (EINFromInterview), where the W-2 import and its partner lookup read it.
    /// </summary>
    public class EINLookupStep
    {
        private const string kEINLookup = "einlookup";
        private const string kEIN = "ein";

        public EINLookupStep()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                genericActions.AddStepHandler(kEINLookup, EINLookupStepHandler);
            }
        }

        public void Release()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();
            if (genericActions != null)
            {
                genericActions.RemoveStepHandler(kEINLookup);
            }
        }

        public GenericStepResult EINLookupStepHandler(Dictionary<string, string> keyValuePairs)
        {
            var result = new GenericStepResult();
            string ein = new KeyValueParser { KeyValuePairs = keyValuePairs }.Find(kEIN);
            var importService = Ioc.TryResolve<IImportService>();
            if (importService != null && !string.IsNullOrEmpty(ein))
            {
                importService.EINFromInterview = ein.Trim();
                result.Handled = true;
                result.Resume = true;
            }
            return result;
        }
    }
}
