/*
 * Handles a "get_uuid" generic step by asking the tax data model for the UUID of a form copy and
 * writing that UUID into a result form field, both named by the step's keys. Construction
 * registers the handler and Release removes it.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    class GetUUIDData
    {
        private const string kformGuuid = "get_uuid";
        private const string kaction = "action";
        private const string kresultformid = "resultformid";
        private const string kresultfieldid = "resultfieldid";
        private const string kformid = "formid";
        private const string kcopynum = "copynum";
        public GetUUIDData()
        {
            IGenericActions genericActions = Ioc.TryResolve<IGenericActions>();

            if (genericActions != null)
                genericActions.AddStepHandler(kformGuuid, GetUUIDDataStepHandler);
        }

        private GenericStepResult GetUUIDDataStepHandler(Dictionary<string, string> hashMap)
        {
            GenericStepResult result = new GenericStepResult();
            string fieldId = string.Empty;
            string formId = string.Empty;
            string formFieldId = string.Empty;
            // Each key is optional. A missing formid, resultformid or resultfieldid leaves the
            // matching variable as an empty string, and a missing copynum means copy 0.
            if (hashMap.ContainsKey(kformid))
            {
                formFieldId = hashMap[kformid];
            }
            if (hashMap.ContainsKey(kresultformid))
            {
                formId = hashMap[kresultformid];
            }
            if (hashMap.ContainsKey(kresultfieldid))
            {
                fieldId = hashMap[kresultfieldid];
            }
            var copynum = 0;
            if (hashMap.ContainsKey(kcopynum))
            {
                // int.Parse throws on a non-numeric copynum, and nothing in this handler catches
                // it.
                copynum = int.Parse(hashMap[kcopynum]);
            }

            var tax = Ioc.TryResolve<ITaxDataModelService>();
            if (tax != null)
            {
                string guuid = tax.GetUUIdForm(formFieldId, copynum);
                // The UUID is written to copy 0 of the result field, whichever copy it was read
                // from.
                tax.SetFormFieldValue(formId, fieldId, 0, guuid);
            }
            result.Handled = true;
            return result;
        }
        public void Release()
        {
            IGenericActions genericActions = Ioc.TryResolve<IGenericActions>();

            if (genericActions != null)
                genericActions.RemoveStepHandler(kformGuuid);
        }
    }
}
