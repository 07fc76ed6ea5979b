/*
 * Handles the "payment" and "invokepayment" step actions by starting purchases through
 * EntitlementPresenter and writing the outcome into the tax data as "1" for success or "0" for
 * failure, at the form and field named by resultformid and resultfieldid. The constructor
 * registers both handlers with the generic-actions registry and Release removes both. "payment"
 * always attempts a state e-file purchase, while "invokepayment" chooses the purchase from the
 * producttype value.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
  internal class PaymentStep
  {
    internal const string kInvokePaymentAction = "invokepayment";
    internal const string kProductType = "producttype";
    internal const string kAuditDefense = "auditdefense";
    internal const string kAuditDefenseAndStateEfile = "auditdefense@stateefile";
    internal const string kStateEFile = "stateefile";
    internal const string kProductCode = "productcode";
    internal const string kSourceCode = "sourcecode";
    internal const string kDuration = "duration";
    internal const string kDurationSolo = "solo";
    internal const string kDurationLifetime = "lifetime";
    internal const string kDurationAnnual = "annual";
    internal const string kPayment = "payment";
    internal const string kResultFormId    = "resultformid";
    internal const string kResultFieldId   = "resultfieldid";

    public PaymentStep()
    {
      var pGenericActions = Map.Factory.Ioc.TryResolve<IGenericActions>();
      if (pGenericActions != null)
      {
        pGenericActions.AddStepHandler(kPayment, PaymentStepHandler);
        pGenericActions.AddStepHandler(kInvokePaymentAction, InvokePaymentStepHandler);
      }
    }

    public void Release()
    {
      var pGenericActions = Map.Factory.Ioc.TryResolve<IGenericActions>();
      if (pGenericActions != null)
      {
        pGenericActions.RemoveStepHandler(kPayment);
        pGenericActions.RemoveStepHandler(kInvokePaymentAction);
      }
    }

    /// <summary>
    /// Runs the purchase matching producttype and records its outcome; the result is handled only
    /// for a recognised product type.
    /// </summary>
    public GenericStepResult InvokePaymentStepHandler(Dictionary<string, string> keyValuePairs)
    {
      var pHandlerResult = new GenericStepResult();
      var pReader = new Map.KeyValueParser { KeyValuePairs = keyValuePairs };
      string resultFormId = pReader.Find(kResultFormId);
      string resultFieldId = pReader.Find(kResultFieldId);
      string productType = pReader.Find(kProductType);
      bool success = true;

      // The service is resolved up front but is optional: without it the purchase still runs and
      // its outcome is simply not recorded.
      var pTaxDataModelService = Map.Factory.Ioc.TryResolve<ITaxDataModelService>();

      // The values are compared case-sensitively; a null producttype falls to the default case
      // like any unknown value.
      switch (productType)
      {
        case kAuditDefense:
          var pDurationA = pReader.Find(kDuration);
          success = EntitlementPresenter.PurchaseAuditDefense();
          pHandlerResult.Handled = true;
          break;

        case kAuditDefenseAndStateEfile:
          success = EntitlementPresenter.PurchaseAuditDefenseAndStateEFile();
          pHandlerResult.Handled = true;
          break;

        case kStateEFile:
          success = EntitlementPresenter.PurchaseStateEFile();
          pHandlerResult.Handled = true;
          break;

        // An unknown product type buys nothing and leaves the step unhandled, yet still writes "0"
        // to the result field below.
        default:
          success = false;
          pHandlerResult.Handled = false;
          break;
      }

      if (pTaxDataModelService != null)
      {
        // The value goes to index 0 of the field; for example a successful state e-file purchase
        // writes "1".
        pTaxDataModelService.SetFormFieldValue(resultFormId, resultFieldId, 0, success ? "1" : "0");
      }
      return pHandlerResult;
    }

    /// <summary>
    /// Maps an audit defense duration to a purchase: only "solo" attempts one, while "lifetime",
    /// "annual", any other value and a null or empty duration log a warning and return false
    /// without purchasing.
    /// </summary>
    private bool InvokeAuditDefensePurchase(string duration)
    {
      bool success = false;
      if (String.IsNullOrEmpty(duration))
      {
        Logger.Instance().Warn("InvokeAuditDefensePurchase: Duration is null or empty! eStore purchase aborted");
        return false;
      }

      switch (duration)
      {
        case kDurationSolo:
          success = EntitlementPresenter.PurchaseAuditDefense();
          break;
        case kDurationLifetime:
          Logger.Instance().Warn("InvokeAuditDefensePurchase: can't purchase lifetime bundle from eStore now");
          success = false;
          break;
        case kDurationAnnual:
          Logger.Instance().Warn("InvokeAuditDefensePurchase: can't purchase lifetime bundle from eStore now");
          success = false;
          break;
        default:
          Logger.Instance().Warn("InvokeAuditDefensePurchase: Duration is null or empty! eStore purchase aborted");
          success = false;
          break;
      }
      return success;
    }

    public GenericStepResult PaymentStepHandler(Dictionary<string, string> keyValuePairs)
    {
      var pHandlerResult = new GenericStepResult();
      var pReader = new Map.KeyValueParser { KeyValuePairs = keyValuePairs };
      string resultFormId = pReader.Find(kResultFormId);
      string resultFieldId = pReader.Find(kResultFieldId);
      bool success = true;

      // No product type is read here, so keys other than the result form and field do not change
      // what is bought.
      success = EntitlementPresenter.PurchaseStateEFile();

      var pTaxDataModelService = Map.Factory.Ioc.TryResolve<ITaxDataModelService>();
      if (pTaxDataModelService != null)
      {
        pTaxDataModelService.SetFormFieldValue(resultFormId, resultFieldId, 0, success ? "1" : "0");
      }
      // Handled is set whether or not the purchase succeeded; failure is reported only through the
      // "0" in the result field.
      pHandlerResult.Handled = true;
      return pHandlerResult;
    }
  }  
}
