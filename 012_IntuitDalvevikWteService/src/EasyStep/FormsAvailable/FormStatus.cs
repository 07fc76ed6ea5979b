/*
 * Answers status questions about form availability for the step flow. Each collaborator service is
 * resolved through Factory.Ioc.TryResolve, and a fixed default is used when the service is not
 * registered. The methods with a three-string signature return the tokens "kEPRC_True",
 * "kEPRC_False" or, in one case, "kEPRC_Unknown" instead of a bool, and most of them ignore their
 * arguments. The private AnyNonFinalFormsOfType helper feeds AnyNonFinalForms and
 * ShouldDisplayFormStatusData, which in turn back GetFinalForms and HasHardStop.
 * FormsAvailableViewModel calls HasHardStop, GetFormsAvailableInfo, OnlyStateNonFinalForm and the
 * notification and support address getters.
 */
using System.Collections.Generic;
using System.Text;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.Service.Interview;
using System.Collections;


namespace Intuit.Dalvevik.Wte.Service.EasyStep.FormsAvailable
{
    public static class FormStatus
    {

        /// <summary>
        /// Returns false when no IFormsAvailability is registered, so every caller treats a missing
        /// service as "no non-final forms".
        /// </summary>
        private static bool AnyNonFinalFormsOfType(FormsTest type)
        {
            bool AnyNonFinalFormsOfType = false;
            IFormsAvailability formsAvailability = Factory.Ioc.TryResolve<IFormsAvailability>();
            if (formsAvailability != null)
            {
                AnyNonFinalFormsOfType = formsAvailability.AnyNonFinalFormsOfType(type);
            }

            return AnyNonFinalFormsOfType;
        }


        public static string AnyNonFinalForms(string param1, string param2, string param3)
        {
            // Only param1 selects the form type: "1" means federal, "2" means state, and anything
            // else, including null or empty, keeps Unknown, which is passed to the service
            // unchanged. param2 and param3 are ignored.
            FormsTest formType = FormsTest.Unknown;

            if (param1 == "1")
            {
                formType = FormsTest.FedNonFinalForm;
            }
            else if (param1 == "2")
            {
                formType = FormsTest.StateNonFinalForm;
            }

            if (AnyNonFinalFormsOfType(formType) == false)
            {
                return "kEPRC_False";
            }
            return "kEPRC_True";
        }

        public static void CaptureMetricsWithoutUpdate(string param1, string param2, string param3)
        {
            // Publishes the same CheckOnUpdates metric, with SkipUpdate set to "True", that the
            // view model's Continue action sends. The parameters are unused and nothing else
            // changes.
            IDictionary<string, string> data = new Dictionary<string, string>();
            data["SkipUpdate"] = "True";

            Intuit.Dalvevik.Wte.UseCase.UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new Intuit.Dalvevik.Map.MetricsAggregatorEventArgs("CheckOnUpdates", data));
        }

        public static string ShouldDisplayFormStatusData(string param1, string param2, string param3)
        {
            // A hard stop needs both signals: the interop service must report one, and the
            // availability service must report non-final forms of the Unknown type. If the interop
            // service is missing or either check is false, the answer is "kEPRC_False".
            bool HasHardStop = false;

            IFormsAvailabilityInterop formsAvailabilityInterop = Factory.Ioc.TryResolve<IFormsAvailabilityInterop>();
            if (formsAvailabilityInterop != null)
            {
                HasHardStop = formsAvailabilityInterop.HasHardStop();
                if (HasHardStop == true)
                {
                    // Overwrites the interop result, so HasHardStop() true with no non-final forms
                    // still ends as false.
                    HasHardStop = AnyNonFinalFormsOfType(FormsTest.Unknown);
                }
            }

            if (HasHardStop == false)
            {
                return "kEPRC_False";
            }
            return "kEPRC_True";
        }

        public static List<FormsAvailableInfo> GetFormsAvailableInfo()
        {
            IFormsAvailability formsAvailability = Factory.Ioc.TryResolve<IFormsAvailability>();
            if (formsAvailability != null)
            {
                // The true argument is passed straight to the service. With no service registered,
                // an empty list is returned rather than null, so callers can enumerate it
                // directly.
                return formsAvailability.GetFormsAvailabilityDisplayInfo(true);
            }

            return new List<FormsAvailableInfo>();
        }

        public static string GetFormsAvailabilityNotification()
        {
            IFormsAvailability formsAvailability = Factory.Ioc.TryResolve<IFormsAvailability>();
            if (formsAvailability != null)
            {
                return formsAvailability.GetFormsAvailabilityNotification();
            }

            // Gives an empty string when the service is missing; the view model passes this value
            // on to JumpToURL.
            return "";
        }

        public static string GetFormsAvailabilitySupport()
        {
            // Reads the OnLine.FormsAvailSupport key from the ProductUrlConfiguration section,
            // with an empty string as the default.
            return ConfigManager.GetString("ProductUrlConfiguration", "OnLine.FormsAvailSupport", "");
        }

        public static string AnyExpectedFormDate(string param1, string param2, string param3)
        {
            bool ret = false;

            ITaxDataModelService tdm = Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (tdm != null)
            {
                // The result stays false unless both the tax data model and the availability
                // service are registered; the lookup uses the active return's group template id.
                TaxReturnContext trc = tdm.ActiveTaxReturnContext;

                IFormsAvailability formsAvailability = Factory.Ioc.TryResolve<IFormsAvailability>();
                if (formsAvailability != null)
                {
                    ret = formsAvailability.FileExistsForFormset(trc.ActiveGroupTemplate.Id);
                }
            }
            if (ret == false)
            {
                return "kEPRC_False";
            }
            return "kEPRC_True";
        }

        public static string WithinRangeOfExpectedFormDate(string param1, string param2, string param3)
        {
            bool ret = false;

            IFormsAvailability formsAvailability = Factory.Ioc.TryResolve<IFormsAvailability>();
            if (formsAvailability != null)
            {
                ret = formsAvailability.FormsWithinExpectedDateRange();
            }
            if (ret == false)
            {
                return "kEPRC_False";
            }
            return "kEPRC_True";
        }

        public static string GetFinalForms(string param1, string param2, string param3)
        {
            // success starts true, so when no delivery service is registered the update step is
            // skipped and the method goes straight to the forms check.
            bool success = true;
            IDeliveryService DeliverySvc = Factory.Ioc.TryResolve<IDeliveryService>();
            if (DeliverySvc != null)
            {
                // The manual update is given the application's main WPF window as owner, through
                // its native handle wrapped in a Win32Window.
                System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow);
                System.Windows.Forms.IWin32Window win32Owner = new Win32Window(helper.Handle);
                success = DeliverySvc.ManualUpdate(win32Owner);
            }

            // The answer inverts AnyNonFinalForms with the same arguments. For param1 "1",
            // remaining federal non-final forms give "kEPRC_False" and none give "kEPRC_True". A
            // failed update gives "kEPRC_Unknown" without checking forms.
            if (success == true)
            {
                if (AnyNonFinalForms(param1, param2, param3) == "kEPRC_True")
                {
                    return "kEPRC_False";
                }
                return "kEPRC_True";
            }
            return "kEPRC_Unknown";
        }

        public static string AreAllFederalFormsAvailable(string param1, string param2, string param3)
        {
            bool ret = false;

            IFormsAvailability formsAvailability = Factory.Ioc.TryResolve<IFormsAvailability>();
            if (formsAvailability != null)
            {
                // The true argument is passed through to the service; with no service registered
                // the result is "kEPRC_False".
                ret = formsAvailability.AreAllNonFinalFormsAvailable(true);
            }
            if (ret == false)
            {
                return "kEPRC_False";
            }
            return "kEPRC_True";
        }

        public static bool OnlyStateNonFinalForm()
        {
            bool FailStateStopsDownload = false;

            IFormsAvailability formsAvailability = Factory.Ioc.TryResolve<IFormsAvailability>();
            if (formsAvailability != null)
            {
                // DisplayHardStateStop holds the federal result and isStateFormRequired the state
                // result. For example, federal false and state true gives true; every other
                // combination gives false, as does a missing service.
                bool DisplayHardStateStop = formsAvailability.AnyNonFinalFormsOfType(FormsTest.FedNonFinalForm);
                bool isStateFormRequired = formsAvailability.AnyNonFinalFormsOfType(FormsTest.StateNonFinalForm);

                // FailStateStopsDownload is true if Fed stops are NOT present and the State ones ARE
                FailStateStopsDownload = (!DisplayHardStateStop && isStateFormRequired ? true : false);
            }

            return FailStateStopsDownload;
        }

        public static bool HasHardStop()
        {
            // Compares case-insensitively against "kEPRC_True", so the bool mirrors
            // ShouldDisplayFormStatusData. The empty arguments are unused there.
            if (string.Compare(FormStatus.ShouldDisplayFormStatusData("", "", ""), "kEPRC_True", true) != 0)
                return false;

            return true;
        }

        public static string IsFederalFormset(string param1, string param2, string param3)
        {
            // Unlike the other checks this one defaults to true, so a missing tax data model
            // reports a federal formset.
            bool ret = true;

            ITaxDataModelService tdm = Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (tdm != null)
            {
                ret = tdm.IsActiveFormsetFederal;
            }
            if (ret == false)
            {
                return "kEPRC_False";
            }
            return "kEPRC_True";
        }

        public static string UserAllowsConnection(string param1, string param2, string param3)
        {
            bool ret = false;

            IDeliveryService DeliverySvc = Factory.Ioc.TryResolve<IDeliveryService>();
            if (DeliverySvc != null)
            {
                // Only Preference.Yes counts as allowing the connection; any other preference, or
                // a missing delivery service, gives "kEPRC_False".
                if (DeliverySvc.PreferenceLookup() == Preference.Yes)
                {
                    ret = true;
                }
            }
            if (ret == false)
            {
                return "kEPRC_False";
            }
            return "kEPRC_True";
        }
    }
}
