// Stand-in for the native engine's entitlement interop (EntitlementInterop.EntitlementImpl), a host that can't be had: keeps what it is told, validates no phone purchase, records no e-file payment.
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace EntitlementInterop
{
    public class EntitlementImpl
    {
        private static EntitlementImpl sInstance;
        private readonly Dictionary<string, PaymentMethod> mStateEFilePayments = new Dictionary<string, PaymentMethod>(StringComparer.OrdinalIgnoreCase);

        public static EntitlementImpl Instance()
        {
            return sInstance ?? (sInstance = new EntitlementImpl());
        }

        public VariantConst.EditionNames EntitledEdition { get; private set; }

        public string EntitledEditionTitle { get; private set; }

        /// <summary>
        /// The states the return holds that are not yet entitled; the engine's own list, empty here.
        /// </summary>
        public List<string> RecommendedStates { get; } = new List<string>();

        public void SetEntitledEditon(VariantConst.EditionNames edition)
        {
            EntitledEdition = edition;
        }

        public void SetEntitledEditionTitle(string title)
        {
            EntitledEditionTitle = title;
        }

        /// <summary>
        /// How the state's e-file was paid, None until the engine records a payment.
        /// </summary>
        public PaymentMethod GetStateEFilePaidWith(string formsetId, bool extension)
        {
            PaymentMethod method;
            return mStateEFilePayments.TryGetValue(formsetId + (extension ? "/ext" : ""), out method) ? method : PaymentMethod.None;
        }

        /// <summary>
        /// The engine checks the confirmation number of a phone purchase; the stand-in can check none and refuses.
        /// </summary>
        public bool PhonePurchaseSessionValidate(PhonePurchaseItem item)
        {
            return false;
        }

        /// <summary>
        /// The engine writes the fees into the return's forms; the stand-in holds no forms.
        /// </summary>
        public void PopulateFeesInFormset()
        {
        }

        public List<string> UnentitledRecommendedStates()
        {
            return new List<string>(RecommendedStates.FindAll(s => !EntitlementService.Instance.IsStateEntitled(s)));
        }
    }
}
