using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Keeps the entitlements the store granted in this session. Nothing is entitled until the store
    /// answers a purchase (SetEntitlement) or a free state is granted while free states remain.
    /// </summary>
    public class EntitlementService : IEntitlementService
    {
        public const string DefaultPricesKey = "Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementService.DefaultPrices";
        private const string MachineIdKey = "Intuit.Dalvevik.Wte.Service.Activation.MachineId";
        private static EntitlementService myInstance;
        private readonly List<EntitlementItem> myEntitlements = new List<EntitlementItem>();

        public static EntitlementService Instance
        {
            get { return myInstance ?? (myInstance = new EntitlementService()); }
        }

        public EntitlementResponse Response { get; private set; }

        public VariantConst.EditionNames PersistedEntitledEdition { get; set; }

        /// <summary>
        /// The edition an upgrade entitled, else the edition the product was configured with.
        /// </summary>
        public VariantConst.EditionNames EntitledEdition
        {
            get
            {
                VariantConst.EditionNames edition;
                if (PersistedEntitledEdition != VariantConst.EditionNames.Unknown)
                    return PersistedEntitledEdition;
                string configured = ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes, "Edition", string.Empty);
                return Enum.TryParse(configured, true, out edition) ? edition : VariantConst.EditionNames.Unknown;
            }
        }

        public string MachineId
        {
            get { return ConfigManager.GetString(ConfigConst.WntaPreferences, MachineIdKey, string.Empty); }
        }

        public CommerceContext GetGenericContextForCurrentTaxReturn()
        {
            return new CommerceContext
            {
                SKU = EntitledEdition.ToString(),
                MachineId = MachineId,
                FreeState = GetAvailableFreeStates().ToString()
            };
        }

        /// <summary>
        /// Prices each item of the context from the default price list; nothing in the answer is entitled.
        /// </summary>
        public EntitlementResponse GetSpecificPrices(CommerceContext context)
        {
            EntitlementResponse response = new EntitlementResponse();
            foreach (ICommerceItem item in context.Items ?? new List<ICommerceItem>())
            {
                EntitlementItem priced = new EntitlementItem { Name = item.GetProductType.ToString(), Price = GetSingleItemPrice(item), PaymentMethod = PaymentMethod.None };
                StateItem state = item as StateItem;
                if (state != null)
                    priced.AddAttribute("state", state.StateId);
                UpgradeItem upgrade = item as UpgradeItem;
                if (upgrade != null)
                    priced.AddAttribute("upgrade", upgrade.TargetUpgrade.ToString());
                response.ResponseItems.Add(priced);
            }
            Response = response;
            return response;
        }

        /// <summary>
        /// The price of the item's product type in the default price list (an Item element with Type and Price
        /// attributes), or "" when the list has none.
        /// </summary>
        public string GetSingleItemPrice(ICommerceItem item)
        {
            string xpath = "//Item[@Type='" + item.GetProductType + "']/@Price";
            return ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, DefaultPricesKey, xpath, string.Empty);
        }

        public bool IsEntitled(ICommerceItem item)
        {
            lock (myEntitlements)
                return myEntitlements.Any(e => Matches(e, item));
        }

        public bool IsStateEntitled(string formsetId)
        {
            return IsEntitled(new StateItem { StateId = formsetId });
        }

        /// <summary>
        /// Records one entitlement the store granted.
        /// </summary>
        public void SetEntitlement(EntitlementItem item)
        {
            lock (myEntitlements)
                myEntitlements.Add(item);
        }

        /// <summary>
        /// The free states of the edition (ProductEntitlementAttributes FreeStates) less those already granted.
        /// </summary>
        public int GetAvailableFreeStates()
        {
            int included;
            int.TryParse(ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes, "FreeStates", "0"), out included);
            lock (myEntitlements)
                return Math.Max(0, included - myEntitlements.Count(e => e.State && e.PaymentMethod == PaymentMethod.Free));
        }

        public bool GrantFreeStateEntitlement(string formsetId)
        {
            if (string.IsNullOrEmpty(formsetId) || IsStateEntitled(formsetId) || GetAvailableFreeStates() <= 0)
                return false;
            EntitlementItem state = new EntitlementItem { Name = ProductType.State.ToString(), PaymentMethod = PaymentMethod.Free, Price = "0.00", PricePaid = "0.00" };
            state.AddAttribute("state", formsetId);
            SetEntitlement(state);
            return true;
        }

        public bool IsTTLiveEnabled()
        {
            return IsEntitled(new TTLiveItem());
        }

        /// <summary>
        /// True when the license's partner is one of the club retailers listed in ProductEntitlementAttributes.
        /// </summary>
        public bool IsClubMemberRetailer()
        {
            string partner = ProductConfigurationService.Instance.GetProductConfigProperties().partner;
            string retailers = ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes, "ClubMemberRetailers", string.Empty);
            return !string.IsNullOrEmpty(partner) && retailers.Split(',').Any(r => r.Trim().Equals(partner, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True when the license carries a voucher promotion.
        /// </summary>
        public bool IsVoucherValidForDiscount()
        {
            List<Activation.EntitledPromotions> promotions = ProductConfigurationService.Instance.GetProductConfigProperties().voucherCodes;
            return promotions != null && promotions.Any(p => "VOUCHER".Equals(p.PromoCodeType, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(p.PromoCode));
        }

        public void sendVoucherMetrics(string action, string result, string intuitTid, string voucherName)
        {
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("Voucher",
                new Dictionary<string, string> { { "action", action }, { "result", result }, { "intuit_tid", intuitTid }, { "voucher", voucherName } }));
        }

        private static bool Matches(EntitlementItem entitlement, ICommerceItem item)
        {
            if (entitlement.Name != item.GetProductType.ToString())
                return false;
            StateItem state = item as StateItem;
            if (state != null)
                return string.Equals(entitlement.StateId, state.StateId, StringComparison.OrdinalIgnoreCase);
            UpgradeItem upgrade = item as UpgradeItem;
            if (upgrade != null)
                return entitlement.UpgradeIdAsNumeric == upgrade.TargetUpgrade;
            return true;
        }
    }
}
