/*
 * Registers a "getclubcreditstatus" step whose handler, when a tax data model service resolves,
 * has EasyStepActions write the voucher discount into form fields, and reports the step as handled
 * either way. Construction adds the handler and Release removes it. Both use the null-conditional
 * call, so a missing IGenericActions is skipped without error.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using Intuit.Dalvevik.Wte.Service.Interview.GenericActions;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    internal class ClubCreditStatus
    {
        internal const string kInvokegetclubcreditstatus = "getclubcreditstatus";

        public ClubCreditStatus()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            genericActions?.AddStepHandler(ClubCreditStatus.kInvokegetclubcreditstatus, InvokeClubCreditStatusHandler);

        }

        public void Release()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            genericActions?.RemoveStepHandler(ClubCreditStatus.kInvokegetclubcreditstatus);
        }

        public GenericStepResult InvokeClubCreditStatusHandler(Dictionary<string, string> keyValuePairs)
        {
            var result = new GenericStepResult();
            var parser = new Map.KeyValueParser() { KeyValuePairs = keyValuePairs };
            var tax = Ioc.TryResolve<ITaxDataModelService>();
            if(tax != null)
                EasyStepActions.SetVoucherDiscountInFormsFields();
            // Handled is set whether or not the discount write ran.
            result.Handled = true;
            return result;
        }
    }
}
