/*
 * Presents product and entitlement settings as a read-only IBaseConfiguration that answers each
 * lookup at call time instead of from stored entries. Every typed getter passes its key to
 * GetVariantConfigString, which maps a fixed set of key names to reader methods. Most readers
 * resolve IProductConfigurationService through Ioc and return one field of its properties as text,
 * with a fixed fallback when the service cannot be resolved. Keys outside the set yield an empty
 * string, which the defaulting getters turn into their default value. Writes and whole-collection
 * operations throw, so only per-key reads work.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Activation;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
	/*
	 * Variant Entitlement Configuration wraps up a IBaseConfiguration and makes it read using the variant strings from the
	 *	product configuration service, or directly from the product configuration service
	 */
	class VariantEntitlementConfiguration : IBaseConfiguration, IBaseImmutableConfiguration
	{
        /// <summary>
        /// Nothing is read or cached at construction, so every lookup reflects the services' state
        /// at the moment it is made.
        /// </summary>
        public VariantEntitlementConfiguration()
        {
        }

        /// <summary>
        /// The only stored state; it is set and returned through ModuleID and is not consulted by
        /// any reader, so it never affects looked-up values.
        /// </summary>
        private string myModuleId;
        /*
         * GetVariantConfigString uses a key, but reads the actual value from the product configuration service
         */
        private string GetVariantConfigString(string key)
        {
            // Keys match by exact, case-sensitive string comparison, so "edition" falls through
            // and yields an empty string rather than the edition. Each call re-resolves the
            // service and re-reads its properties, so a getter that reads twice, as GetBoolean
            // can, does two reads.
            switch (key)
            {
                case "Product":
                    return ReadProductIdentifier();
                case "Edition":
                    return ReadProductEdition();
                case "OriginalEdition":
                    return ReadOriginalProductEdition();
                case "Channel":
                    return ReadProductChannel();
                case "UseModel":
                    return ReadUseModel();
                case "FreePrep":
                    return ReadFreePrep();
                case "EngineId":
                    return ReadEngineId();
                case "Attributes.Amend":
                    return ReadIAmendSKU();
                case "Attributes.Partner":
                    return ReadPartner();
                case "Attributes.TurboTaxAdvantageEnabled":
                    return ReadIsTTA();
                case "Attributes.OnlineRegistration":
                    return ReadOnlineRegistration();
                case "Attributes.FreeState":
                    return ReadFreeState();
                case "Attributes.ActivationCode":
                    return ReadActivationCode();
                case "Attributes.LicenseCode":
                    return ReadLicenseCode();
            }

            // Any key not in the switch, including an unknown or misspelled one, ends here and
            // gets an empty string, which every defaulting getter turns into its default value.
            return ReadAttributesDirectly(key);
        }

        private string ReadLicenseCode()
        {
            // When TryResolve yields null, the empty fallback makes GetString return the caller's
            // default and ContainsKey report false for this key.
            IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (productConfigurationService != null)
            {
                return productConfigurationService.GetProductConfigProperties().licenseCode;
            }

            return string.Empty;
        }

        private string ReadActivationCode()
        {
            IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (productConfigurationService != null)
            {
                return productConfigurationService.GetProductConfigProperties().activationCode;
            }

            return string.Empty;
        }

        private string ReadFreeState()
        {
            IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (productConfigurationService != null)
            {
                // The value is converted with ToString so the numeric getters can parse it;
                // without a service "0" is returned, which GetInteger reads as 0 and GetBoolean
                // reads as false via GetLong, since 0 > 0 fails.
                return productConfigurationService.GetProductConfigProperties().statesIncluded.ToString();
            }

            return "0";
        }

        private string ReadOnlineRegistration()
        {
            IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (productConfigurationService != null)
            {
                // A stored 1 comes back as "1", which bool.TryParse rejects, so GetBoolean reaches
                // GetLong(key, 0), gets 1, and returns true; the "0" fallback gives false the same
                // way.
                return productConfigurationService.GetProductConfigProperties().onlineRegistration.ToString();
            }

            return "0";
        }

        /// <summary>
        /// For Turbo TTA
        /// </summary>
        private string ReadIsTTA()
        {
            IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (productConfigurationService != null)
            {
                // The fallback false.ToString() yields "False", which GetBoolean parses to false
                // and which, being non-empty, makes ContainsKey true even without a service.
                return productConfigurationService.GetProductConfigProperties().isTTA.ToString();
            }

            return false.ToString();
        }

        /// <summary>
        /// For partner builds
        /// </summary>
        private string ReadPartner()
        {
            IProductConfigurationService partnerProductConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (partnerProductConfigurationService != null)
            {
                // Unlike the numeric readers, the fallback is empty, so GetString returns the
                // caller's default and ContainsKey is false when no service resolves.
                return partnerProductConfigurationService.GetProductConfigProperties().partner;
            }

            return string.Empty;
        }


        private string ReadUseModel()
        {
            return VariantConst.UseModelNames.Primary.ToString();
        }

        /*
         * ReadProductChannel reads the product distribution channel from the product config service
         */
        private string ReadProductChannel()
        {
            IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (productConfigurationService != null)
            {
                ProductConfigurationProperties prop = productConfigurationService.GetProductConfigProperties();
                // Returns the ChannelNames member whose name equals salesChannel ignoring case, so
                // a stored "retail" comes back in the enum's own spelling "Retail"; a value
                // matching no member, or a missing service, falls to Retail below.
                foreach (VariantConst.ChannelNames name in Enum.GetValues(typeof(VariantConst.ChannelNames)))
                {
                    if (name.ToString().Equals(prop.salesChannel, StringComparison.OrdinalIgnoreCase))
                    {
                        return name.ToString();
                    }
                }
            }

            return VariantConst.ChannelNames.Retail.ToString();
        }

        private string ReadFreePrep()
        {
            // Prep is obsolete, and never includes a download
            return string.Empty;
        }

        private string ReadProductIdentifier()
        {
            // Unlike the other readers this bypasses the product configuration service and reads
            // the "Product" key from the ProductAttributes configuration through ConfigManager.
            return Intuit.Dalvevik.Map.ConfigManager.GetConfiguration(ConfigConst.ProductAttributes).GetString("Product");
        }


        /*
        * ReadProductEdition reads the target product edition from the product config service
        */
        private string ReadProductEdition()
        {
            // A persisted entitled edition other than Unknown takes precedence over the configured
            // SKU, so once one is stored, both Edition and OriginalEdition report it.
            if (EntitlementService.Instance.PersistedEntitledEdition != VariantConst.EditionNames.Unknown)
            {                
                return EntitlementService.Instance.PersistedEntitledEdition.ToString();
            }

            string edition = VariantConst.EditionNames.Unknown.ToString();
            IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (productConfigurationService != null)
            {
                ProductConfigurationProperties prop = productConfigurationService.GetProductConfigProperties();
                if (prop != null)
                {                   
                        // The configured productSKU string is returned as-is, without a check
                        // against EditionNames; "Unknown" remains only when the service or its
                        // properties are missing.
                        edition = prop.productSKU;
                    
                }
            }

            return edition;
        }

        private string ReadOriginalProductEdition()
        {
            // Delegates entirely, so OriginalEdition and Edition always return the same text.
            return ReadProductEdition();
        }

        /*
        * ReadEngineId reads the engine ID from the WntaConfiguration
        */
        private string ReadEngineId()
        {
            IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (productConfigurationService == null)
            {
                // Unlike most readers this throws instead of falling back, so any getter asked for
                // "EngineId" before the service is registered propagates ApplicationException
                // rather than returning a default.
                throw new System.ApplicationException("Product configuration service is not yet initialized");
            }
            
            ProductConfigurationProperties prop = productConfigurationService.GetProductConfigProperties();

            // The two tests use different comparisons: the channel is matched with the invariant
            // culture ignoring case, the partner with ordinal comparison ignoring case.
            bool isRetailChannel = prop.salesChannel.Equals(VariantConst.ChannelNames.Retail.ToString(), StringComparison.InvariantCultureIgnoreCase);
            int isWalmart = prop.partner.Equals("Walmart", StringComparison.OrdinalIgnoreCase) ? 1 : 0; //isWalmart true or false
            int isOnlineRegistration = prop.onlineRegistration; //0 or 1           

            const string EngineIdXPathForRetailOnlineReg = "//Item[@Section='ProductSpecification' and @Retail='1']/@EngineID";
            const string EngineIdXPathForWalmartRetail = "//Item[@Section='ProductSpecification' and @Retail='1' and @Walmart='1']/@EngineID";
            const string EngineIdXPathForRetailEFile = "//Item[@Section='ProductSpecification' and @Retail='0']/@EngineID";
            const string EngineIdXPathForWalmartEFile = "//Item[@Section='ProductSpecification' and @Retail='0' and @Walmart='1']/@EngineID";
            string EngineIdXpath;

            // Selection order: a matching partner picks the partner XPath for a retail or
            // non-retail channel; otherwise online registration forces the Retail='1' XPath
            // whatever the channel; otherwise the channel decides. For example, a non-partner
            // product with onlineRegistration 0 and a non-retail channel gets the Retail='0'
            // XPath, while the same product with onlineRegistration 1 gets Retail='1'.
            if (isWalmart == 1)
            {
                EngineIdXpath = isRetailChannel ? EngineIdXPathForWalmartRetail : EngineIdXPathForWalmartEFile;
            }
            else
            {
                if (isOnlineRegistration == 1)
                {
                    EngineIdXpath = EngineIdXPathForRetailOnlineReg;
                }
                else
                {
                    EngineIdXpath = isRetailChannel ? EngineIdXPathForRetailOnlineReg : EngineIdXPathForRetailEFile;
                }
            }

            return ConfigManager.GetStringUsingXPath(
                ConfigConst.WntaConfiguration,
                ConfigManager.ConfigSettingsKey,
                EngineIdXpath,
                string.Empty);
        }

        private string ReadIAmendSKU()
        {
            IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
            if (productConfigurationService == null)
            {
                throw new System.ApplicationException("Product configuration service is not yet initialized");
            }

            // The isAmend flag becomes "1" or "0" rather than bool text, so GetInteger returns 1
            // or 0 directly and GetBoolean reaches the value through its GetLong fallback.
            if (!productConfigurationService.GetProductConfigProperties().isAmend)  
            {
                return "0";
            }

            return "1";
        }


        private string ReadAttributesDirectly(string key)
        {
            return string.Empty;
        }

        #region interface implementation
        /// <summary>
        /// A new configuration containing the same keys, the same default
        /// singleton, and a copy of the in-memory configuration. Subsequent
        /// modifications to this copy are not reflected in the source
        /// configuration.
        /// 
        /// Illegal for LegacyConfiguration.
        /// </summary>
        public IBaseConfiguration Copy
        {
            // The whole-configuration members Copy, ToImmutable, ConfigurationEntries, Count,
            // IsEmpty, Keys and Subset all throw InvalidOperationException, because values exist
            // only as per-key lookups; code that enumerates or clones configurations cannot use
            // this instance.
            get { throw new InvalidOperationException("LegacyConfiguration.Copy not supported"); }
        }

        public void SetBoolean(string key, bool configValue)
        {
            // Every setter throws NotSupportedException because values come from the services and
            // there is nothing stored to write to; the provider reports Readonly to match.
            throw new NotSupportedException("VariantConfiguration.SetBoolean()");
        }

        public void SetDouble(string key, double configValue)
        {
            throw new NotSupportedException("VariantConfiguration.SetDouble()");
        }

        public void SetEntry(string key, object configValue)
        {
            throw new NotSupportedException("VariantConfiguration.SetEntry()");
        }

        public void SetFloat(string key, float configValue)
        {
            throw new NotSupportedException("VariantConfiguration.SetFloat()");
        }

        public void SetInteger(string key, int configValue)
        {
            throw new NotSupportedException("VariantConfiguration.SetInteger()");
        }

        public void SetLong(string key, long configValue)
        {
            throw new NotSupportedException("VariantConfiguration.SetLong()");
        }

        public void SetShort(string key, short configValue)
        {
            throw new NotSupportedException("VariantConfiguration.SetShort()");
        }

        public void SetString(string key, string configValue)
        {
            throw new NotSupportedException("VariantConfiguration.SetString()");
        }

        /// <summary>
        /// Illegal for LegacyConfiguration
        /// </summary>
        public IBaseImmutableConfiguration ToImmutable()
        {
            throw new InvalidOperationException("LegacyConfiguration.ToImmutable not supported");
        }

        /// <summary>
        /// There is no backing file, so this is always empty.
        /// </summary>
        public string XmlFilePathProperty
        {
            get { return string.Empty; }
        }

        public Dictionary<string, object> ConfigurationEntries
        {
            get { throw new InvalidOperationException("LegacyConfiguration.ConfigurationEntris not supported"); }
        }

        public bool ContainsKey(string key)
        {
            // Presence means a non-empty lookup result. FreePrep, unknown keys and service-backed
            // keys with empty fallbacks report false, while keys whose fallbacks are "0" or
            // "False" report true. Asking about EngineId or Attributes.Amend without a service
            // throws.
            return !string.IsNullOrEmpty(this.GetString(key, string.Empty));
        }

        public int Count
        {
            get { throw new InvalidOperationException("LegacyConfiguration.Count not supported"); }
        }

        public bool GetBoolean(string key, bool defaultValue)
        {
            string getString = GetVariantConfigString(key);

            if (string.IsNullOrEmpty(getString))
            {
                return defaultValue;
            }

            bool ret;

            // Text such as "True" parses here. Numeric text such as "2" fails and drops to the
            // GetLong fallback, which reads the key a second time and treats any value above zero
            // as true, so "-1" or non-numeric text gives false, not defaultValue.
            if (bool.TryParse(getString, out ret))
            {
                return ret;
            }

            // TryParse failed, check for the the extended boolean meanings WTE uses
            return GetLong(key, 0) > 0;
        }

        public bool GetBoolean(string key)
        {
            return GetBoolean(key, false);
        }

        public double GetDouble(string key, double defaultValue)
        {
            string getString = GetVariantConfigString(key);

            if (string.IsNullOrEmpty(getString))
            {
                return defaultValue;
            }

            double ret;

            // Parsing uses the current culture, so the same text can parse differently by locale;
            // unparseable text returns defaultValue, as in the float, int and short getters.
            if (double.TryParse(getString, out ret))
            {
                return ret;
            }

            return defaultValue;
        }

        public double GetDouble(string key)
        {
            return GetDouble(key, 0.0);
        }

        public object GetEntry(string key, object defaultValue)
        {
            string getString = GetVariantConfigString(key);

            if (string.IsNullOrEmpty(getString))
            {
                return defaultValue;
            }

            return getString;
        }

        public object GetEntry(string key)
        {
            // Without a default the raw lookup result is returned, so an unknown key gives an
            // empty string rather than null.
            return GetVariantConfigString(key);
        }

        public float GetFloat(string key, float defaultValue)
        {
            string getString = GetVariantConfigString(key);

            if (string.IsNullOrEmpty(getString))
            {
                return defaultValue;
            }

            float ret;

            if (float.TryParse(getString, out ret))
            {
                return ret;
            }

            return defaultValue;
        }

        public float GetFloat(string key)
        {
            return GetFloat(key, 0.0f);
        }

        public int GetInteger(string key, int defaultValue)
        {
            string getString = GetVariantConfigString(key);

            if (string.IsNullOrEmpty(getString))
            {
                return defaultValue;
            }

            int ret;

            // Out-of-range text such as "3000000000" fails int.TryParse and returns defaultValue
            // rather than overflowing.
            if (int.TryParse(getString, out ret))
            {
                return ret;
            }

            return defaultValue;
        }

        public int GetInteger(string key)
        {
            return GetInteger(key, 0);
        }

        public long GetLong(string key, long defaultValue)
        {
            long ret;

            // There is no separate empty check because long.TryParse fails on null or empty text,
            // so those cases reach defaultValue the same way as unparseable text.
            if (long.TryParse(GetVariantConfigString(key), out ret))
            {
                return ret;
            }

            return defaultValue;
        }

        public long GetLong(string key)
        {
            return GetLong(key, 0L);
        }

        public short GetShort(string key, short defaultValue)
        {
            string getString = GetVariantConfigString(key);

            if (string.IsNullOrEmpty(getString))
            {
                return defaultValue;
            }

            short ret;

            if (short.TryParse(getString, out ret))
            {
                return ret;
            }

            return defaultValue;
        }

        public short GetShort(string key)
        {
            return GetShort(key, 0);
        }

        public string GetString(string key, string defaultValue)
        {
            string getString = GetVariantConfigString(key);

            // An empty lookup result is replaced by defaultValue; the single-argument overload
            // below skips this and returns the empty text itself.
            if (!string.IsNullOrEmpty(getString))
            {
                return getString;
            }

            return defaultValue;
        }

        public string GetString(string key)
        {
            return GetVariantConfigString(key);
        }

        public bool IsEmpty()
        {
            throw new InvalidOperationException("LegacyConfiguration.IsEmpty not supported");
        }

        public IEnumerable<string> Keys
        {
            get { throw new InvalidOperationException("LegacyConfiguration.Keys not supported"); }
        }

        public string ModuleID
        {
            get
            {
                return myModuleId;
            }

            set
            {
                myModuleId = value;
            }
        }

        public IBaseImmutableConfiguration Subset(string prefix)
        {
            throw new System.InvalidOperationException("LegacyConfiguration.Subset not supported");
        }

        #endregion
    }
}
