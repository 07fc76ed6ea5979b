/*
 * Registers a "getadvantagebundlestatus" step whose handler does the same work as the club-credit
 * step. When a tax data model service resolves, EasyStepActions writes the voucher discount into
 * form fields, and the step is reported handled regardless.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.Interview.GenericActions;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    internal class GetAdvantageBundleStatus
    {
        internal const string kInvokegetGetAdvantageBundleStatus = "getadvantagebundlestatus";

        public GetAdvantageBundleStatus()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            // If IGenericActions does not resolve, nothing is registered and no error is raised;
            // Release removes the registration by the same name.
            genericActions?.AddStepHandler(kInvokegetGetAdvantageBundleStatus, InvokeGetAdvantageBundleStatusHandler);

        }

        public void Release()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            genericActions?.RemoveStepHandler(kInvokegetGetAdvantageBundleStatus);
        }

        public GenericStepResult InvokeGetAdvantageBundleStatusHandler(Dictionary<string, string> keyValuePairs)
        {
            var result = new GenericStepResult();
            var parser = new Map.KeyValueParser() { KeyValuePairs = keyValuePairs };
            var tax = Ioc.TryResolve<ITaxDataModelService>();
            if(tax != null)
                EasyStepActions.SetVoucherDiscountInFormsFields();
            result.Handled = true;
            return result;
        }
    }
}
