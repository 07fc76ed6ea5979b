/*
 * Gives the rest of the service the facts of how the product was sold. ProductConfigurationService
 * reads them fresh from the ProductEntitlementAttributes settings on each
 * GetProductConfigProperties call and returns them in a new ProductConfigurationProperties object.
 * The only state it keeps is the upgraded SKU. HandleProductUpgrade sets it, and from then on it
 * replaces the configured Edition in every later read on that instance, so an upgrade must be
 * recorded before the reads that should see it. IsBiz reads the separate ProductAttributes
 * settings and keeps no state.
 */
using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Activation;

namespace Intuit.Dalvevik.Wte.Service.ProductConfiguration
{
    /// <summary>
    /// What the installed product was sold as: SKU, channel, partner and the license it came with.
    /// </summary>
    public interface IProductConfigurationProperties
    {
        string productSKU { get; }
        string salesChannel { get; }
        string partner { get; }
        string licenseCode { get; }
        string activationCode { get; }
        /// <summary>
        /// Holds 0 when the setting is missing or not a whole number; see the parsing in
        /// GetProductConfigProperties.
        /// </summary>
        int statesIncluded { get; }
        int onlineRegistration { get; }
        bool isTTA { get; }
        bool isAmend { get; }
        List<EntitledPromotions> voucherCodes { get; }
    }

    public class ProductConfigurationProperties : IProductConfigurationProperties
    {
        public string productSKU { get; set; }
        public string salesChannel { get; set; }
        public string partner { get; set; }
        public string licenseCode { get; set; }
        public string activationCode { get; set; }
        public int statesIncluded { get; set; }
        public int onlineRegistration { get; set; }
        public bool isTTA { get; set; }
        public bool isAmend { get; set; }
        public List<EntitledPromotions> voucherCodes { get; set; }
    }

    public interface IProductConfigurationService
    {
        ProductConfigurationProperties GetProductConfigProperties();
        void HandleProductUpgrade(string targetSku);
    }

    /// <summary>
    /// Reads the product configuration from the ProductEntitlementAttributes settings (the product's prd.ini).
    /// </summary>
    public class ProductConfigurationService : IProductConfigurationService
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static ProductConfigurationService myInstance;
        /// <summary>
        /// Stays null until HandleProductUpgrade gets a non-empty SKU; while null, the SKU comes
        /// from the Edition setting.
        /// </summary>
        private string myUpgradedSku;

        public static ProductConfigurationService Instance
        {
            get { return myInstance ?? (myInstance = new ProductConfigurationService()); }
        }

        /// <summary>
        /// True for the small-business product.
        /// </summary>
        public static bool IsBiz()
        {
            // A missing setting reads as an empty string, which gives false; "business" or
            // "BUSINESS" gives true.
            return ConfigManager.GetString(ConfigConst.ProductAttributes, "Product", string.Empty).Equals("Business", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// After an upgrade the product is the SKU the license was upgraded to.
        /// </summary>
        public void HandleProductUpgrade(string targetSku)
        {
            // A null or empty target is ignored, so an earlier upgrade is kept rather than
            // cleared.
            if (!string.IsNullOrEmpty(targetSku))
                myUpgradedSku = targetSku;
        }

        public ProductConfigurationProperties GetProductConfigProperties()
        {
            string attributes = ConfigConst.ProductEntitlementAttributes;
            int states, registration;
            // TryParse sets the out value to 0 when it fails, so "two" or a number past the int
            // range both give 0, the same as a missing key.
            int.TryParse(ConfigManager.GetString(attributes, "StatesIncluded", "0"), out states);
            int.TryParse(ConfigManager.GetString(attributes, "OnlineRegistration", "0"), out registration);
            // Built anew on each call, so changing the result never touches the settings;
            // voucherCodes is always an empty list here.
            return new ProductConfigurationProperties
            {
                productSKU = myUpgradedSku ?? ConfigManager.GetString(attributes, "Edition", string.Empty),
                salesChannel = ConfigManager.GetString(attributes, "Channel", string.Empty),
                partner = ConfigManager.GetString(attributes, "Partner", string.Empty),
                licenseCode = ConfigManager.GetString(attributes, "LicenseCode", string.Empty),
                activationCode = ConfigManager.GetString(attributes, "ActivationCode", string.Empty),
                statesIncluded = states,
                onlineRegistration = registration,
                isTTA = ConfigManager.GetBoolean(attributes, "Attributes.TTA", false),
                isAmend = ConfigManager.GetBoolean(attributes, "Attributes.Amend", false),
                voucherCodes = new List<EntitledPromotions>()
            };
        }
    }
}
