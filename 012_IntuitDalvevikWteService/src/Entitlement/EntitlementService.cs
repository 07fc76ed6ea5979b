/*
 * Keeps in memory, behind one lazily created instance, the entitlements, cached prices, e-file
 * count and last billing address of the session. Entitlements enter only through SetEntitlement,
 * which ProcessResponse, ProcessResponseUtil, VerifyPhoneEntitlement and GrantFreeStateEntitlement
 * call. IsEntitled and its wrappers read that same list through Matches. Prices come from the
 * default price list in configuration and are cached per ProductType until DeleteAllPrices clears
 * them. Response holds the answer of the last processing or pricing call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map.Factory;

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
        /// <summary>
        /// Set on the first read of Instance.
        /// </summary>
        private static EntitlementService myInstance;
        private const string SettingPrefix = "Intuit.Dalvevik.Wte.Service.Entitlement.";
        /// <summary>
        /// Every read and write in this class takes lock(myEntitlements).
        /// </summary>
        private readonly List<EntitlementItem> myEntitlements = new List<EntitlementItem>();
        /// <summary>
        /// Cached price per product type, including "" when the list has none. It is guarded by
        /// lock(myPrices).
        /// </summary>
        private readonly Dictionary<ProductType, string> myPrices = new Dictionary<ProductType, string>();
        /// <summary>
        /// Changed only by UpdateEFileCount and reset to 0 by TaxReturnProjectCreated.
        /// </summary>
        private int myEFileCount;

        public static EntitlementService Instance
        {
            get { return myInstance ?? (myInstance = new EntitlementService()); }
        }

        public EntitlementResponse Response { get; private set; }

        /// <summary>
        /// Unknown means nothing is persisted, and EntitledEdition then falls back to
        /// configuration.
        /// </summary>
        public VariantConst.EditionNames PersistedEntitledEdition { get; set; }

        /// <summary>
        /// The edition an upgrade entitled, else the edition the product was configured with.
        /// </summary>
        public VariantConst.EditionNames EntitledEdition
        {
            get
            {
                VariantConst.EditionNames edition;
                // A persisted Deluxe is returned as it is. With Unknown and a configured
                // "premier", the case-insensitive parse gives Premier. An empty or unparseable
                // setting gives Unknown.
                if (PersistedEntitledEdition != VariantConst.EditionNames.Unknown)
                    return PersistedEntitledEdition;
                string configured = ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes, "Edition", string.Empty);
                return Enum.TryParse(configured, true, out edition) ? edition : VariantConst.EditionNames.Unknown;
            }
        }

        public string MachineId
        {
            // Read from the preferences on every call; "" when unset.
            get { return ConfigManager.GetString(ConfigConst.WntaPreferences, MachineIdKey, string.Empty); }
        }

        public CommerceContext GetGenericContextForCurrentTaxReturn()
        {
            // Each call gets a new TransactionId (32 hex digits in "N" format) and the free states
            // remaining at that moment. Items is empty and Request keeps its default, BaseExecute.
            return new CommerceContext
            {
                SKU = EntitledEdition.ToString(),
                MachineId = MachineId,
                FreeState = GetAvailableFreeStates().ToString(),
                TransactionId = Guid.NewGuid().ToString("N"),
                Channel = ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes, "Channel", string.Empty),
                PriorityCode = ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes, "PriorityCode", string.Empty),
                Platform = "win"
            };
        }

        public string ContentTypeHeader
        {
            // The JSON header is used when no value is configured.
            get { return Setting("ContentTypeHeader", "Content-Type:application/json"); }
        }

        /// <summary>
        /// Each of these URLs is "" when its setting is missing.
        /// </summary>
        public string EntitlementPurchaseURL() { return Setting("Purchase", string.Empty); }
        public string EntitlementOrderHistoryURL() { return Setting("OrderHistory", string.Empty); }
        public string ECommerceEntitlementOrderHistoryURL() { return Setting("ECommerceOrderHistory", string.Empty); }
        public string ECommerceStatePurchaseURL() { return Setting("ECommerceStatePurchase", string.Empty); }
        public string ECommerceUpgradePurchaseURL() { return Setting("ECommerceUpgradePurchase", string.Empty); }
        public string ECommerceStateEFilePurchaseURL() { return Setting("ECommerceStateEFilePurchase", string.Empty); }
        public string ECommerceAuditDefensePurchaseURL() { return Setting("ECommerceAuditDefensePurchase", string.Empty); }
        public string ECommerceTTLivePurchaseURL() { return Setting("ECommerceTTLivePurchase", string.Empty); }
        public string ECommerceStateEFileAndADPurchaseURL() { return Setting("ECommerceStateEFileAndADPurchase", string.Empty); }
        public string ECommerceRestorePurchaseURL() { return Setting("ECommerceRestorePurchase", string.Empty); }

        private static string Setting(string name, string defaultValue)
        {
            // For example, Setting("Purchase", "") reads the key
            // "Intuit.Dalvevik.Wte.Service.Entitlement.Purchase" from ProductUrlConfiguration.
            return ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, SettingPrefix + name, defaultValue);
        }

        /// <summary>
        /// What the store's purchase and history pages are posted: the context as JSON.
        /// </summary>
        public byte[] RequestPostData(CommerceContext context)
        {
            // Passing null names sends every value GetECommerceData builds.
            return Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(GetECommerceData(context, null)));
        }

        /// <summary>
        /// The values of the context the store page asks for by name (all of them when names is null).
        /// </summary>
        public Dictionary<string, object> GetECommerceData(CommerceContext context, List<string> names)
        {
            // Items are sent as product type names only, and null Items becomes an empty list.
            // Request and RequestSubType are sent as their enum names.
            Dictionary<string, object> all = new Dictionary<string, object>
            {
                { "request", context.Request.ToString() }, { "requestSubType", context.RequestSubType.ToString() },
                { "machineId", context.MachineId }, { "sku", context.SKU }, { "fedFormsetId", context.PrimaryFormsetId },
                { "transactionId", context.TransactionId }, { "freeState", context.FreeState },
                { "items", (context.Items ?? new List<ICommerceItem>()).Select(i => i.GetProductType.ToString()).ToList() }
            };
            // Requested names that are not among the keys are skipped; ["sku", "missing"] gives
            // one entry.
            return names == null ? all : all.Where(p => names.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
        }

        public string GetSingleItemDescription(CommerceContext context)
        {
            // Only the first item is described, and the result is "" when there are no items.
            return context.Items != null && context.Items.Count > 0 ? context.Items[0].Description : string.Empty;
        }

        /// <summary>
        /// With force true every product type is read again; with false only the types not yet
        /// cached are read.
        /// </summary>
        public void GetAllPrices(bool force)
        {
            lock (myPrices)
            {
                foreach (ProductType type in Enum.GetValues(typeof(ProductType)))
                {
                    // For State the XPath is //Item[@Type='State']/@Price, and the result is ""
                    // when no such Item exists.
                    if (force || !myPrices.ContainsKey(type))
                        myPrices[type] = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, DefaultPricesKey, "//Item[@Type='" + type + "']/@Price", string.Empty);
                }
            }
        }

        public void DeleteAllPrices()
        {
            lock (myPrices)
                myPrices.Clear();
        }

        /// <summary>
        /// Takes the entitlements out of the store's answer page: its ttin:TurboTaxCommerce document must be for this
        /// machine; each ttin:Item (Name, State, Upgrade, Price, PricePaid attributes) is recorded as entitled.
        /// </summary>
        public bool ProcessResponse(string htmldoc, CommerceContext context)
        {
            // Response is replaced before any check, so a failed call leaves an empty Response
            // that is not entitled.
            Response = new EntitlementResponse();
            // The commerce element is located inside the surrounding HTML. A null document, a
            // missing opening tag or a missing closing tag returns false.
            int start = htmldoc == null ? -1 : htmldoc.IndexOf("<ttin:TurboTaxCommerce", StringComparison.Ordinal);
            int end = start < 0 ? -1 : htmldoc.IndexOf("</ttin:TurboTaxCommerce>", start, StringComparison.Ordinal);
            if (end < 0)
                return false;
            try
            {
                // With a null XmlResolver, XmlDocument fetches no external DTDs or entities while
                // loading.
                XmlDocument document = new XmlDocument { XmlResolver = null };
                // The length reaches past the closing tag: with start 10, end 50 and a
                // 24-character tag, 64 characters are taken, ending at the final '>'.
                document.LoadXml(htmldoc.Substring(start, end - start + "</ttin:TurboTaxCommerce>".Length));
                XmlElement root = document.DocumentElement;
                // local-name() ignores the namespace prefix, and the first MachineId anywhere in
                // the document is used. It is trimmed and compared to the context's id without
                // case. A mismatch returns false with nothing recorded.
                XmlNode machine = root.SelectSingleNode("//*[local-name()='MachineId']");
                if (machine == null || !string.Equals(machine.InnerText.Trim(), context.MachineId, StringComparison.OrdinalIgnoreCase))
                    return false;
                foreach (XmlElement item in root.SelectNodes("//*[local-name()='ResponseDetail']/*[local-name()='Item']"))
                {
                    // XmlElement.GetAttribute gives "" for a missing attribute. Every item on this
                    // page is recorded as Paid.
                    EntitlementItem entitlement = new EntitlementItem { Name = item.GetAttribute("Name"), Price = item.GetAttribute("Price"), PricePaid = item.GetAttribute("PricePaid"), PaymentMethod = PaymentMethod.Paid };
                    if (item.HasAttribute("State"))
                        entitlement.AddAttribute("state", item.GetAttribute("State"));
                    if (item.HasAttribute("Upgrade"))
                        entitlement.AddAttribute("upgrade", item.GetAttribute("Upgrade"));
                    // GetEntitlementsByMessageId selects on this attribute.
                    entitlement.AddAttribute("transactionId", context.TransactionId);
                    entitlement.AddAttribute("purchasedFrom", "PurchasePage");
                    SetEntitlement(entitlement);
                    Response.ResponseItems.Add(entitlement);
                }
            }
            catch (XmlException ex)
            {
                Logger.Instance().Error("EntitlementService.ProcessResponse: unreadable store answer", ex);
                return false;
            }
            // True only if at least one Item was recorded.
            Response.Entitled = Response.ResponseItems.Count > 0;
            return Response.Entitled;
        }

        /// <summary>
        /// Records the lines of an online-store order whose product type is one the context asked for.
        /// </summary>
        public bool ProcessResponseUtil(OrderResponse orderResponse, CommerceContext context)
        {
            // Response is replaced first; a null orderResponse gives a null ResponseType.
            Response = new EntitlementResponse { ResponseType = orderResponse?.type, ReentitlementResponse = context.RequestSubType == TransactionSubType.Reentitlement };
            // The billing address is kept even when no line matches below.
            if (orderResponse?.billingAddress != null)
                myBillingAddress = orderResponse.billingAddress;
            if (orderResponse == null || orderResponse.entitledItems == null || context.Items == null)
                return false;
            foreach (LineItem line in orderResponse.entitledItems)
            {
                // A line matches an asked item when its type equals the asked product type's name,
                // ignoring case, so "state" matches a StateItem. Lines for types not asked are
                // skipped. The entitlement takes the enum's spelling as its Name, which Matches
                // compares exactly.
                ICommerceItem asked = context.Items.FirstOrDefault(i => string.Equals(i.GetProductType.ToString(), line.type, StringComparison.OrdinalIgnoreCase));
                if (asked == null)
                    continue;
                EntitlementItem entitlement = new EntitlementItem { Name = asked.GetProductType.ToString(), Price = line.price, PricePaid = line.price, PaymentMethod = PaymentMethod.Paid };
                // The line's attributes are copied in. The two added after them overwrite any line
                // attribute of the same name, since keys ignore case.
                foreach (KeyValuePair<string, string> attribute in line.attributes ?? new Dictionary<string, string>())
                    entitlement.AddAttribute(attribute.Key, attribute.Value);
                entitlement.AddAttribute("transactionId", context.TransactionId);
                entitlement.AddAttribute("purchasedFrom", "OnlineStore");
                SetEntitlement(entitlement);
                Response.ResponseItems.Add(entitlement);
            }
            Response.Entitled = Response.ResponseItems.Count > 0;
            return Response.Entitled;
        }

        private CommerceContext.Address myBillingAddress;

        /// <summary>
        /// The billing address of the last online-store order, or null when no order gave one.
        /// </summary>
        public ECommerceAddress GetBillingAddress()
        {
            CommerceContext.Address address = myBillingAddress;
            if (address == null)
                return null;
            // Copies the stored order address into the ECommerceAddress field names.
            return new ECommerceAddress { addressLine1 = address.AddressLine1, addressLine2 = address.AddressLine2, city = address.City,
                stateOrProvince = address.StateOrProvince, postalCode = address.PostalCode, country = address.Country };
        }

        /// <summary>
        /// The entitlements the store's answers of one transaction granted.
        /// </summary>
        public IList<EntitlementItem> GetEntitlementsByMessageId(string transactionId, string cookies)
        {
            // The comparison uses string equality. Phone and free-state entitlements carry no
            // transactionId, so only a null id returns them.
            lock (myEntitlements)
                return myEntitlements.Where(e => e.GetAttribute("transactionId") == transactionId).ToList();
        }

        public bool OfferPhonePurchase(CommerceContext context)
        {
            // The answer depends only on whether the PhonePurchase setting is non-empty.
            return !string.IsNullOrEmpty(Setting("PhonePurchase", string.Empty));
        }

        public bool OfferReentitlement(CommerceContext context)
        {
            // True only for the Reentitlement subtype.
            return context.RequestSubType == TransactionSubType.Reentitlement;
        }

        /// <summary>
        /// A phone purchase of the context's items: the number and hours to call, the price of each item.
        /// </summary>
        public PhoneInfo StartPhoneSession(CommerceContext context)
        {
            PhoneInfo info = new PhoneInfo { CommerceContext = context, PhoneNumber = Setting("PhoneNumber", string.Empty), Hours = Setting("PhoneHours", string.Empty) };
            foreach (ICommerceItem item in context.Items ?? new List<ICommerceItem>())
                info.Items.Add(new PhonePurchaseItem { ProductType = item.GetProductType, CommerceItem = item, Price = GetSingleItemPrice(item) });
            return info;
        }

        /// <summary>
        /// Records the phone items whose confirmation the engine validated; true only when all were.
        /// </summary>
        public bool VerifyPhoneEntitlement(PhoneInfo phoneInfo)
        {
            // All or nothing: an empty list, or any item not validated, records nothing.
            if (phoneInfo.Items.Count == 0 || phoneInfo.Items.Any(i => !i.Validated))
                return false;
            foreach (PhonePurchaseItem item in phoneInfo.Items)
            {
                EntitlementItem entitlement = new EntitlementItem { Name = item.ProductType.ToString(), Price = item.Price, PricePaid = item.Price, PaymentMethod = PaymentMethod.Paid };
                // Only state items get a state attribute; no phone entitlement gets a
                // transactionId.
                StateItem state = item.CommerceItem as StateItem;
                if (state != null)
                    entitlement.AddAttribute("state", state.StateId);
                SetEntitlement(entitlement);
            }
            return true;
        }

        public void EndPhoneSession(PhoneInfo info)
        {
            // Only the session's items are cleared; the entitlements already recorded stay.
            info.Items.Clear();
        }

        public int GetEFileCount()
        {
            return myEFileCount;
        }

        public bool UpdateEFileCount(int value)
        {
            // A negative value is refused and leaves the count unchanged; zero is accepted.
            if (value < 0)
                return false;
            myEFileCount = value;
            return true;
        }

        public PrepType LastFiling { get; private set; }

        public bool TrackFiling(PrepType prepType)
        {
            // The kind of the last filing is recorded and true is returned.
            LastFiling = prepType;
            return true;
        }

        /// <summary>
        /// A new return starts with no e-files counted and prices fetched anew.
        /// </summary>
        public void TaxReturnProjectCreated()
        {
            // The entitlements of the session are kept.
            myEFileCount = 0;
            DeleteAllPrices();
        }

        public void sendPurchaseCompletedMetrics(string productType, string sku, string source, bool success)
        {
            // success is sent as "True" or "False" through bool.ToString.
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("PurchaseCompleted",
                new Dictionary<string, string> { { "productType", productType }, { "sku", sku }, { "source", source }, { "success", success.ToString() } }));
        }

        /// <summary>
        /// Prices each item of the context from the default price list; nothing in the answer is entitled.
        /// </summary>
        public EntitlementResponse GetSpecificPrices(CommerceContext context)
        {
            EntitlementResponse response = new EntitlementResponse();
            foreach (ICommerceItem item in context.Items ?? new List<ICommerceItem>())
            {
                // Priced items are marked None and are never passed to SetEntitlement, so
                // IsEntitled ignores them. Response is replaced with this answer.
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
            lock (myPrices)
            {
                string price;
                // Fetched once per type, and "" is cached too, so a missing price is not read
                // again until the cache is cleared.
                if (!myPrices.TryGetValue(item.GetProductType, out price))
                    myPrices[item.GetProductType] = price = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, DefaultPricesKey, "//Item[@Type='" + item.GetProductType + "']/@Price", string.Empty);
                return price;
            }
        }

        public bool IsEntitled(ICommerceItem item)
        {
            // An entitlement counts when Matches accepts it for the item.
            lock (myEntitlements)
                return myEntitlements.Any(e => Matches(e, item));
        }

        /// <summary>
        /// A trial product (ProductEntitlementAttributes Attributes.Trial) stays a trial until the store grants its purchase.
        /// </summary>
        public bool IsTrial()
        {
            // When the Trial setting is false the product is never a trial.
            return ConfigManager.GetBoolean(ConfigConst.ProductEntitlementAttributes, "Attributes.Trial", false) && !IsEntitled(new TrialItem());
        }

        public bool IsStateEntitled(string formsetId)
        {
            return IsEntitled(new StateItem { StateId = formsetId });
        }

        /// <summary>
        /// The entitlements the store granted in this session.
        /// </summary>
        public IList<EntitlementItem> Entitlements
        {
            // A copy, so callers can iterate without holding the lock.
            get { lock (myEntitlements) return myEntitlements.ToList(); }
        }

        /// <summary>
        /// Records one entitlement the store granted.
        /// </summary>
        public void SetEntitlement(EntitlementItem item)
        {
            // Duplicates are not checked, so the same item added twice is counted twice, for
            // example by GetAvailableFreeStates.
            lock (myEntitlements)
                myEntitlements.Add(item);
        }

        /// <summary>
        /// The free states of the edition (ProductEntitlementAttributes FreeStates) less those already granted.
        /// </summary>
        public int GetAvailableFreeStates()
        {
            int included;
            // An unparseable value leaves included at 0. With FreeStates "1" and one free state
            // granted, the result is max(0, 1 - 1) = 0; paid states are not counted.
            int.TryParse(ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes, "FreeStates", "0"), out included);
            lock (myEntitlements)
                return Math.Max(0, included - myEntitlements.Count(e => e.State && e.PaymentMethod == PaymentMethod.Free));
        }

        public bool GrantFreeStateEntitlement(string formsetId)
        {
            // Refused for an empty id, for a state already entitled (free or paid) and when no
            // free states remain.
            if (string.IsNullOrEmpty(formsetId) || IsStateEntitled(formsetId) || GetAvailableFreeStates() <= 0)
                return false;
            // Marked Free, so it uses up one of the free states.
            EntitlementItem state = new EntitlementItem { Name = ProductType.State.ToString(), PaymentMethod = PaymentMethod.Free, Price = "0.00", PricePaid = "0.00" };
            state.AddAttribute("state", formsetId);
            SetEntitlement(state);
            return true;
        }

        /// <summary>
        /// Basic, Deluxe and Premier can be upgraded; Home and Business is the top edition.
        /// </summary>
        public bool IsUpgradable()
        {
            VariantConst.EditionNames edition = EntitledEdition;
            // Every other edition, Unknown included, gives false.
            return edition == VariantConst.EditionNames.Basic || edition == VariantConst.EditionNames.Deluxe || edition == VariantConst.EditionNames.Premier;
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
            // The setting is a comma-separated list; entries are trimmed and compared without
            // case, so "A, B" matches the partner "b". An empty partner gives false.
            return !string.IsNullOrEmpty(partner) && retailers.Split(',').Any(r => r.Trim().Equals(partner, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True when the license carries a voucher promotion.
        /// </summary>
        public bool IsVoucherValidForDiscount()
        {
            List<Activation.EntitledPromotions> promotions = ProductConfigurationService.Instance.GetProductConfigProperties().voucherCodes;
            // True when any promotion has the type "VOUCHER" (case ignored) and a non-empty code.
            return promotions != null && promotions.Any(p => "VOUCHER".Equals(p.PromoCodeType, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(p.PromoCode));
        }

        public void sendVoucherMetrics(string action, string result, string intuitTid, string voucherName)
        {
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs("Voucher",
                new Dictionary<string, string> { { "action", action }, { "result", result }, { "intuit_tid", intuitTid }, { "voucher", voucherName } }));
        }

        /// <summary>
        /// Handler of the "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceGetMapValue" command: fills each
        /// lookup of the EntitlementEventArgs from the return's formset map and hands the args back.
        /// </summary>
        public static object GetMapValue(object sender, EventArgs args)
        {
            // Args of another type return null. Without the tax data service, the args come back
            // unfilled.
            EntitlementEventArgs lookups = args as EntitlementEventArgs;
            ITaxDataModelService taxData = Ioc.TryResolve<ITaxDataModelService>();
            if (lookups != null && taxData != null)
            {
                foreach (KeyValueMap map in lookups.StateMapList)
                    map.TargetKeyValue = taxData.GetFormsetInfoMapValue(map.SourceKey, map.SourceKeyValue, map.TargetKey);
            }
            return lookups;
        }

        private static bool Matches(EntitlementItem entitlement, ICommerceItem item)
        {
            // The Name must equal the product type's enum name exactly, with case.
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
