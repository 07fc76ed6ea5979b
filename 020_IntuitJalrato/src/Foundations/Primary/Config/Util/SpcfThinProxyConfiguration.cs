using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Io;

namespace Intuit.Jalrato.Foundations.Primary.Config.Util
{
    /// <summary>
    /// ISpcfConfiguration instance that contains little (to no) data of it's own, and acts as a proxy
    /// to a stateful configuration instance. As such, it will actually load configuration data upon
    /// the first method invocation (get/setX, containsKey, etc).
    /// </summary>
    /// <remarks>
    /// Design notes: SpcfThinProxy and SpcfLazyConfiguration share a hell lot of behavior. Casting to either
    /// SpcfFatProxy or SpcfLazy probably won't cut it because their hierarchies are total different. Thus the 
    /// approach of a mixing external interface.
    /// </remarks>
    internal sealed class SpcfThinProxyConfiguration : SpcfConfiguration, ISpcfLazyConfiguration
    {
        /// <summary>
        /// Configuration provider. Can be null if no provider for thie module
        /// </summary>
        private ISpcfConfigurationProvider mConfigurationProvider;


        /// <summary>
        /// default constructor
        /// </summary>
        public SpcfThinProxyConfiguration()
            : base()
        {
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfConfigurationException">on any other internal error that is not a MissingConfig</exception>
        public override bool IsEmpty()
        {
            // Every member delegates to the provider cast as an entry provider, and that provider
            // performs the actual load on first use.
            if (ConfigurationEntryProvider == null)
            {
                return true;
            }
            return ConfigurationEntryProvider.IsEmpty();
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfMetaConfigEntryInvalidException">if meta config contains invalid entries (such as read only)</exception>
        /// <exception cref="SpcfIllegalArgumentException">if the key or the value is null</exception>
        public override void SetEntry(String configKey, Object configValue)
        {
            // The read-only check runs before argument validation. A read-only provider therefore
            // rejects even a call with a null key.
            if (ConfigurationProvider != null && ConfigurationProvider.Readonly)
            {
                throw new SpcfMetaConfigEntryInvalidException("The last configuration provider for module '" + ModuleID + "' is readonly.");
            }
            SpcfParamValidator.CheckIsNotNull(configKey, "configKey");
            SpcfParamValidator.CheckIsNotNull(configValue, "configValue");

            if (ConfigurationEntryProvider != null)
            {
                // Listeners are notified only after the store succeeds, and on every set, even
                // when the value is unchanged.
                ConfigurationEntryProvider.SetEntry(configKey, configValue);
                // We set the entry this time. At the moment, it's hard to know whether it's a new entry or already existing entry.
                // Thus we always notify listeners. See comments at SpcfConfigurationChangeNotifier.
                SpcfConfigurationChangeNotifier.NotifyConfigurationListeners(ModuleID, configKey, configValue);
            }
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if there is no current provider that contains the key</exception>
        /// <exception cref="SpcfConfigurationException">on any other internal error that is not a MissingConfig</exception>
        public override Object GetEntry(String configKey)
        {
            SpcfParamValidator.CheckIsNotNull(configKey, "configKey");
            Object retVal = null;
            if (ConfigurationEntryProvider != null)
            {
                retVal = ConfigurationEntryProvider.GetEntry(configKey);
            }
            // A null returned by the provider, or no provider, is treated as a missing key.
            if (retVal == null)
            {
                throw new SpcfConfigEntryMissingException(configKey);
            }
            return retVal;
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigurationException">on any other internal error that is not a MissingConfig</exception>
        public override bool ContainsKey(String configKey)
        {
            // With no provider, every key is reported absent.
            if (ConfigurationEntryProvider != null)
            {
                return ConfigurationEntryProvider.ContainsKey(configKey);
            }
            return false;
        }

        /// <value>iterator of keys, null if the configuration is empty</value>
        /// <exception cref="SpcfConfigurationException">on any other internal error that is not a MissingConfig</exception>
        public override ISpcfIterator<String> Keys
        {
            get
            {
                if (ConfigurationEntryProvider != null)
                {
                    return ConfigurationEntryProvider.Keys;
                }

                // Callers must handle a null iterator when no provider is set.
                return null;
            }
        }

        /// <value>map containing configuration entries, null if thin proxy is empty</value>
        /// <exception cref="SpcfConfigurationException">on any other internal error that is not a MissingConfig</exception>
        public override SpcfMap<String, Object> ConfigurationEntries
        {
            get
            {
                if (ConfigurationEntryProvider != null)
                {
                    return ConfigurationEntryProvider.ConfigurationEntries;
                }

                return null;
            }
        }

        /// <value>copy of the configuration entries, null if the thin proxy is EMPTY.</value>
        /// <exception cref="SpcfConfigurationException">on any other internal error that is not a MissingConfig</exception>
        public override ISpcfConfiguration Copy
        {
            get
            {
                if (ConfigurationEntryProvider != null)
                {
                    return ConfigurationEntryProvider.Copy;
                }
                return null;
            }
        }

        /// <summary>
        /// Config provider used to create the storage object for this thin proxy
        /// </summary>
        public ISpcfConfigurationProvider ConfigurationProvider
        {
            get { return mConfigurationProvider; }
            set { mConfigurationProvider = value; }
        }

        /// <summary>
        /// Convenience cast from the stored configuration provider object to a configuration entry provider.
        /// This is a safe action, because providers must implement both interfaces.
        /// </summary>
        internal ISpcfConfigurationEntryProvider ConfigurationEntryProvider
        {
            // The cast throws InvalidCastException if the provider does not implement
            // ISpcfConfigurationEntryProvider. A null provider stays null.
            get { return (ISpcfConfigurationEntryProvider)mConfigurationProvider; }
        }
    }
}
