using System.Collections.Generic;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    /// <summary>
    /// Registers "einlookup", which hands the employer's EIN entered in the interview ("ein") to
    /// the import (EINFromInterview), looks the employer up, and writes the first payroll partner
    /// the lookup answers (empty when none) to FONLINE.SOURCEID, the import source that the W-2
    /// import reads.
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
                string response = ImportRegistryManager.GetEINLookupResponseXml(importService.EINFromInterview);
                if (!string.IsNullOrEmpty(response))
                {
                    XElement partner = XElement.Parse(response).Element("partner");
                    Ioc.TryResolve<ITaxDataModelService>()?.SetFormFieldValue("FONLINE", "SOURCEID", 0, partner == null ? string.Empty : (string)partner.Attribute("id"));
                }

                result.Handled = true;
                result.Resume = true;
            }
            return result;
        }
    }
}
