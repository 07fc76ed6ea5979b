using System;
using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// The product families the store sells.
    /// </summary>
    public enum ProductType
    {
        None,
        Basic,
        EasyStep,
        Federal,
        FederalPrep,
        FederalReentitle,
        File,
        PhoneSupport,
        State,
        StateEFileDocDefault,
        StateEFileDocIndependent,
        AuditDefense,
        AuditDefenseRTLTBundle,
        AuditDefenseRTOneYrBundle,
        TTLive,
        Trial,
        Upgrade,
        // the online store's names of the desktop product and of a state download
        ttdesktop,
        statedownload
    }

    /// <summary>
    /// How an entitlement was paid; NONE and DEFER_PMT are the engine's spellings.
    /// </summary>
    public enum PaymentMethod
    {
        None,
        NONE = None,
        Free,
        Paid,
        DEFER_PMT
    }

    public enum TransactionType
    {
        BaseExecute,
        History,
        Price,
        PurchaseStatePrice,
        Upgrade
    }

    public enum TransactionSubType
    {
        None,
        Reentitlement
    }

    public enum PrepType
    {
        Free,
        Paid
    }

    /// <summary>
    /// Something the user can buy.
    /// </summary>
    public interface ICommerceItem
    {
        ProductType GetProductType { get; }
        string Description { get; }
        string ShortDescription { get; }
    }

    public abstract class CommerceItem : ICommerceItem
    {
        protected CommerceItem(ProductType type, string description)
        {
            GetProductType = type;
            Description = description;
        }

        public ProductType GetProductType { get; private set; }
        public virtual string Description { get; set; }
        public virtual string ShortDescription { get { return Description; } }
        public string TaxReturnId { get; set; }
    }

    public class StateItem : CommerceItem
    {
        public StateItem() : base(ProductType.State, "State") { }
        public string StateId { get; set; }
        public override string Description { get { return string.IsNullOrEmpty(StateId) ? "State" : "State " + StateId; } }
    }

    public class StateEFileItem : CommerceItem
    {
        public StateEFileItem(bool extension) : base(extension ? ProductType.StateEFileDocIndependent : ProductType.StateEFileDocDefault, "State E-File")
        {
            Extension = extension;
        }
        public string StateId { get; set; }
        public bool Extension { get; private set; }
    }

    public class UpgradeItem : CommerceItem
    {
        public UpgradeItem() : base(ProductType.Upgrade, "Upgrade") { }
        public VariantConst.EditionNames TargetUpgrade { get; set; }
        public override string Description { get { return "Upgrade to " + TargetUpgrade; } }
    }

    public class TrialItem : CommerceItem
    {
        public TrialItem() : base(ProductType.Trial, "Trial") { }
        public string TargetSku { get; set; }
    }

    public class FedPrepItem : CommerceItem
    {
        public FedPrepItem() : base(ProductType.FederalPrep, "Federal preparation") { }
    }

    public class TTLiveItem : CommerceItem
    {
        public TTLiveItem() : base(ProductType.TTLive, "Live help") { }
    }

    public class AuditDefenseItem : CommerceItem
    {
        public AuditDefenseItem() : base(ProductType.AuditDefense, "Audit Defense") { }
    }

    public class AuditDefenseRTLifeTimeBundleItem : CommerceItem
    {
        public AuditDefenseRTLifeTimeBundleItem() : base(ProductType.AuditDefenseRTLTBundle, "Audit Defense lifetime bundle") { }
    }

    public class AuditDefenseRTOneYearBundleItem : CommerceItem
    {
        public AuditDefenseRTOneYearBundleItem() : base(ProductType.AuditDefenseRTOneYrBundle, "Audit Defense one-year bundle") { }
    }

    /// <summary>
    /// One entitlement (or price) the store answered for an item; attributes hold "state", "upgrade" and the like.
    /// </summary>
    public class EntitlementItem
    {
        private readonly Dictionary<string, string> myAttributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Name { get; set; }
        public string Price { get; set; }
        public string PricePaid { get; set; }
        public PaymentMethod PaymentMethod { get; set; }
        public IDictionary<string, string> Attributes { get { return myAttributes; } }

        public void AddAttribute(string name, string value)
        {
            myAttributes[name] = value;
        }

        public string GetAttribute(string name)
        {
            string value;
            return myAttributes.TryGetValue(name, out value) ? value : null;
        }

        public bool Trial { get { return Name == ProductType.Trial.ToString(); } }
        public bool State { get { return Name == ProductType.State.ToString(); } }
        public bool Upgrade { get { return Name == ProductType.Upgrade.ToString(); } }
        public string StateId { get { return GetAttribute("state"); } }

        public VariantConst.EditionNames UpgradeIdAsNumeric
        {
            get
            {
                VariantConst.EditionNames edition;
                return Enum.TryParse(GetAttribute("upgrade"), true, out edition) ? edition : VariantConst.EditionNames.Unknown;
            }
        }
    }

    /// <summary>
    /// The store's answer to a request: the items it entitles or prices.
    /// </summary>
    public class EntitlementResponse
    {
        public EntitlementResponse()
        {
            ResponseItems = new List<EntitlementItem>();
        }

        public IList<EntitlementItem> ResponseItems { get; set; }

        /// <summary>
        /// True only when the store entitled at least one item.
        /// </summary>
        public bool Entitled { get; set; }

        /// <summary>
        /// The kind of store answer: "purchase", or "history" for an order looked up again.
        /// </summary>
        public string ResponseType { get; set; }

        /// <summary>
        /// True when the answer came from re-entitling an earlier purchase.
        /// </summary>
        public bool ReentitlementResponse { get; set; }
    }

    /// <summary>
    /// What a purchase, price or history request is about: the return, the product and the items.
    /// </summary>
    public class CommerceContext
    {
        public CommerceContext()
        {
            Items = new List<ICommerceItem>();
            FreeState = "0";
        }

        public IList<ICommerceItem> Items { get; set; }
        public TransactionType Request { get; set; }
        public TransactionSubType RequestSubType { get; set; }
        public string Return { get; set; }
        public string SKU { get; set; }
        public string PrimaryFormsetId { get; set; }
        public string MachineId { get; set; }
        public string FreeState { get; set; }
        public string TransactionId { get; set; }
        public string Channel { get; set; }
        public string PriorityCode { get; set; }
        public string Platform { get; set; }

        /// <summary>
        /// The machine id under the name the store's pages give it.
        /// </summary>
        public string Guid
        {
            get { return MachineId; }
            set { MachineId = value; }
        }

        public class Address
        {
            public string AddressLine1 { get; set; }
            public string AddressLine2 { get; set; }
            public string City { get; set; }
            public string StateOrProvince { get; set; }
            public string PostalCode { get; set; }
            public string Country { get; set; }
        }
    }

    /// <summary>
    /// One product line of an online-store order.
    /// </summary>
    public class LineItem
    {
        public string productID { get; set; }
        public string entitledProductID { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public string quantity { get; set; }
        public string price { get; set; }
        public Dictionary<string, string> attributes { get; set; }
    }

    /// <summary>
    /// An online-store order as its order and entitled-product lookups return it.
    /// </summary>
    public class OrderResponse
    {
        public string type { get; set; }
        public string orderID { get; set; }
        public string accountID { get; set; }
        public CommerceContext.Address billingAddress { get; set; }
        public List<LineItem> entitledItems { get; set; }
    }

    /// <summary>
    /// One item bought over the phone, checked against its confirmation number.
    /// </summary>
    public class PhonePurchaseItem
    {
        public ProductType ProductType { get; set; }
        public ICommerceItem CommerceItem { get; set; }
        public string ConfirmationNumber { get; set; }
        public string SerialNumber { get; set; }
        public string Price { get; set; }
        public string StateMCTCode { get; set; }
        public bool Validated { get; set; }
    }

    /// <summary>
    /// A phone purchase session: the number to call, its hours and the items.
    /// </summary>
    public class PhoneInfo
    {
        public PhoneInfo()
        {
            Items = new List<PhonePurchaseItem>();
        }

        public CommerceContext CommerceContext { get; set; }
        public IList<PhonePurchaseItem> Items { get; set; }
        public string PhoneNumber { get; set; }
        public string Hours { get; set; }
    }
}
