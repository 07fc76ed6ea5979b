/*
 * Handles a "1099-nec-upload" generic step by preparing the shared upload service for a 1099-NEC
 * import, opening the generic import view, and publishing a landing metric. When the uuid key is
 * present, it fills a new ImportExtractDataContext that replaces
 * ExtractFileDataUploadService.Instance.Context. The view is both injected through an event and
 * returned as the step's location, with Resume turned off.
 */
using System.Collections.Generic;

using Intuit.Dalvevik.Map.Factory;

using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Import;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Analytics.Import;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    public class Upload1099NEC
    {
        private const string kupload1099Nec = "1099-nec-upload";
        private const string kuuid = "uuid";

        public Upload1099NEC()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            genericActions?.AddStepHandler(kupload1099Nec, Upload1099NECStepHandler);
        }

        public void Release()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            genericActions?.RemoveStepHandler(kupload1099Nec);
        }

        private GenericStepResult Upload1099NECStepHandler(Dictionary<string, string> hashMap)
        {
            var result = new GenericStepResult();
            // Without a uuid the shared context is left as it was, and the metric below reads
            // importType from whatever context the service already holds.
            if (hashMap.ContainsKey(kuuid))
            {

                ImportExtractDataContext importData = new ImportExtractDataContext();
                importData.typeUUID = hashMap[kuuid];
                importData.finacialImportName = "1099-NEC Uploaded Data";
                importData.importType = "1099-NEC";
                importData.importName = "F1099NEC";
                importData.extractionType = "1099-NEC";
                importData.importViewHeaderName = "1099-NEC";

                ExtractFileDataUploadService.Instance.Context = importData;

            }

            var tax = Ioc.TryResolve<ITaxDataModelService>();
            string currYear = string.Empty;
            string lastYear = string.Empty;
            if (tax != null)
            {
                currYear = tax.ActiveFormsetId;
                lastYear = tax.FederalFormsetId;

            }

            InjectEasyStepViewEventArgs injectImportView = new InjectEasyStepViewEventArgs("easystep\\EP_IMPORTFUEGO.xml", "GenericImportView");
            // The injected view and the returned location name the same map file and entry.
            ServiceMediator.EventMediator.Publish(InjectEasyStep.View, this, injectImportView);

            result.GenericLocation.MapId = "easystep\\EP_IMPORTFUEGO.xml";
            result.GenericLocation.EntryId = "GenericImportView";

            result.Handled = true;
            result.Resume = false;
            // The metric records the Landing step for the flow named by the current context's
            // importType, for example "1099-NEC" after a uuid was supplied.
            UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill
            {
                Step = "Landing",
                Flow = ExtractFileDataUploadService.Instance.Context.importType 
            };

            // Published with a null sender and with the forwarding flag set on the event args.
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) {SendToSplunk = true});
            return result;
        }
    }
}
