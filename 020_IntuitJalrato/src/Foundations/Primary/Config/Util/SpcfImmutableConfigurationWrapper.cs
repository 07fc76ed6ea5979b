using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Primary.Config.Util
{
    /// <summary>
    /// Immutable wrapper convenience class. Can be used for any ISpcfConfiguration implementation
    /// to make the return immutable. The purpose is to ensure any configuration object cannot be
    /// accidentally or conciously modified by application code in the middle of the implementation.
    /// <code>
    ///     // An example to make the details clear
    ///     // Two methods each uses a service config referred by the same pointer
    ///     void Method1(ISpcfConfiguration serviceCold)
    ///     {
    ///         // call a utility method that does not expect this serviceConfig to be
    ///         // modified. 
    ///         Method2(serviceCold.Copy);
    ///         // if Method2(ISpcfConfiguration serviceCold) modified serviceConfig, there would be undesired
    ///         // results for Method1 here!
    ///     }
    /// </code>
    /// </summary>
    internal sealed class SpcfImmutableConfigurationWrapper : SpcfImmutableConfiguration, ISpcfImmutableConfiguration
    {
        /// <summary>
        /// One factory is shared by all wrappers; it only creates the backing map.
        /// </summary>
        private static SpcfFactory sFactory = SpcfFactory.Instance;
        /// <summary>
        /// 'Backing' cache that fills the wrapper contents.
        /// Wrapper contents are immutable while backing cache may not.
        /// </summary>
        private SpcfMap<String, Object> mConfigCache;

        /// <summary>
        /// Creates an empty immutable config. Currently being used whenever
        /// there is no available configuration to pass in wrapper.
        /// </summary>
        internal SpcfImmutableConfigurationWrapper()
            : base()
        {
            // The parameterless constructor starts with an empty map. The copying constructor
            // chains here, so the map always exists before it is filled.
            mConfigCache = sFactory.CreateHashMap<String, Object>();
        }

        /// <summary>
        /// Creates an immutable config holding the entries of the given configuration.
        /// </summary>
        public SpcfImmutableConfigurationWrapper(ISpcfConfiguration config)
            : this()
        {
            SpcfParamValidator.CheckIsNotNull(config, "config");
            // The entries are copied once at construction. Later changes to the source
            // configuration are not reflected in this wrapper.
            ISpcfIterator<String> iter = config.Keys;
            while (iter.HasNext())
            {
                String key = iter.Next();
                mConfigCache.Add(key, config.GetEntry(key));
            }
        }

        /// <inheritdoc/>
        public override bool IsEmpty()
        {
            return mConfigCache.Size == 0;
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if key is null</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if the key dosen't exist</exception>
        public override Object GetEntry(String configKey)
        {
            SpcfParamValidator.CheckIsNotNull(configKey, "configKey");
            Object retVal = mConfigCache.GetItem(configKey);
            // A null stored value is reported as a missing entry, the same as an absent key.
            if (retVal == null)
            {
                throw new SpcfConfigEntryMissingException(configKey);
            }
            return retVal;
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if key is null</exception>
        public override bool ContainsKey(String configKey)
        {
            SpcfParamValidator.CheckIsNotNull(configKey, "configKey");
            return mConfigCache.ContainsKey(configKey);
        }

        /// <inheritdoc/>
        public override ISpcfIterator<String> Keys
        {
            // The keys come from the backing map, so they are exactly the keys copied at
            // construction.
            get { return mConfigCache.KeyList.Iterator; }
        }

        /// <inheritdoc/>
        public override SpcfMap<String, Object> ConfigurationEntries
        {
            // This returns a copy of the backing map, not the map itself.
            get
            {
                SpcfMap<String, Object> copy = sFactory.CreateHashMap<String, Object>();
                ISpcfIterator<String> iter = mConfigCache.KeyList.Iterator;
                while (iter.HasNext())
                {
                    String key = iter.Next();
                    copy.Add(key, mConfigCache.GetItem(key));
                }
                return copy;
            }
        }
    }
}
