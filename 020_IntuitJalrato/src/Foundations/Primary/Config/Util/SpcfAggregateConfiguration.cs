using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Primary.Config.Util
{
    /// <summary>
    /// <para>
    /// A ISpcfConfiguration implementation that can contain and delegate to multiple
    /// ISpcfConfiguration instances. The configuration instances can be added via the 
    /// AddConfiguration method.
    /// </para>
    /// <para>
    /// The semantics of the delegation depend on the specific method called. For get 
    /// methods, the configuration instances are examined in the reverse order they were added
    /// until the first instance that contains an entry for the given key is found. The
    /// associated with the key is then returned.
    /// </para>
    /// <para>
    /// For most other methods (e.g. set*, set*, subset, toImmutable, toString, clear,
    /// isEmpty, containsKey, keys etc), the operation acts on the last ISpcfConfiguration 
    /// added. For getConfigurationEntries, the ISpcfConfiguration entries resulting from
    /// each of the added ISpcfConfiguration instance's getConfigurationEntries method are 
    /// aggregated to form the return value. If there is more than one ISpcfConfiguration
    /// entry defined for a specific key in opposite instances, then the first one found
    /// will be used as per the behavior defined for get methods above.
    /// </para>
    /// </summary>
    internal class SpcfAggregateConfiguration : ISpcfConfiguration, ISpcfImmutableConfiguration
    {
        /// <summary>
        /// One factory instance is shared by every aggregate; it only creates the member list and
        /// is not used for per-call state.
        /// </summary>
        private static readonly SpcfFactory Factory = SpcfFactory.Instance;

        /// <summary>
        /// The list of configuration entries.
        /// </summary>
        private SpcfList<ISpcfConfiguration> mConfigList = Factory.CreateArrayList<ISpcfConfiguration>();

        #region Construction
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SpcfAggregateConfiguration(): base()
        {
        }
        #endregion

        #region Mutator methods
        /// <summary>
        /// Adds a configuration instance to this aggregate. The configuration instance
        /// becomes the current configuration to which other mutator methods (for example
        /// <code>Set*()</code> apply).
        /// </summary>
        /// <param name="config">configuration to add</param>
        /// <exception cref="SpcfIllegalArgumentException">if the specified configuration is null or another aggregate</exception>
        public virtual void AddConfiguration(ISpcfConfiguration config)
        {
            // Null is rejected first, so the type test below never sees a null reference.
            SpcfParamValidator.CheckIsNotNull(config, "config");

            // We don't accept/allow aggregate configs
            if (config is SpcfAggregateConfiguration)
            {
                // Nesting is refused so the member list stays flat, and every lookup below walks
                // one level of plain configurations.
                throw new SpcfIllegalArgumentException("Cannot add SpcfAggregateConfiguration instances.");
            }

            // New members are appended at the end. The last one added is searched first by the get
            // methods and is the only target of the Set methods.
            mConfigList.Add(config);
        }

        /// <summary>
        /// Returns the first configuration contained this aggregate that
        /// contains the specific configKey.
        /// </summary>
        /// <param name="key">config entry config key</param>
        /// <returns>configuration that contains the key</returns>
        /// <exception cref="SpcfInvalidOperationException">if this instance contains no configurations</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if the key dosen't exist</exception>
        private ISpcfConfiguration GetConfigurationForGet(String key)
        {
            // Every operation that depends on the members throws on an empty aggregate instead of
            // answering as if it held no keys.
            int size = mConfigList.Size;
            if (size < 1)
            {
                throw new SpcfInvalidOperationException("SpcfAggregateConfiguration needs to have at least one configuration");
            }

            // The walk goes from the last member back to the first, so a later member overrides an
            // earlier one. With members [A, B] that both hold "x", B's value is returned.
            for (int ii = size - 1; ii >= 0; ii--)
            {
                ISpcfConfiguration config = mConfigList.GetItem(ii);
                if (config.ContainsKey(key))
                {
                    return config;
                }
            }

            // This is reached only when no member holds the key.
            throw new SpcfConfigEntryMissingException(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfInvalidOperationException">if this instance contains no configurations</exception>
        public virtual bool IsEmpty()
        {
            int size = mConfigList.Size;
            if (size < 1)
            {
                throw new SpcfInvalidOperationException("SpcfAggregateConfiguration needs to have at least one configuration");
            }

            // The aggregate is empty only if every member is empty. Member order does not matter
            // here.
            for (int ii = 0; ii < size; ii++)
            {
                ISpcfConfiguration config = mConfigList.GetItem(ii);
                if (!config.IsEmpty())
                {
                    return false;
                }
            }

            return true;
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfInvalidOperationException">if this instance contains no configurations</exception>
        public virtual bool ContainsKey(String key)
        {
            int size = mConfigList.Size;
            if (size < 1)
            {
                throw new SpcfInvalidOperationException("SpcfAggregateConfiguration needs to have at least one configuration");
            }

            // This is a plain membership test over all members, so it is true if any member holds
            // the key, whatever its position.
            for (int ii = 0; ii < size; ii++)
            {
                ISpcfConfiguration config = mConfigList.GetItem(ii);
                if (config.ContainsKey(key))
                {
                    return true;
                }
            }
            return false;
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfInvalidOperationException">if this instance contains no configurations</exception>
        public virtual ISpcfImmutableConfiguration ToImmutable()
        {
            int size = mConfigList.Size;
            if (size < 1)
            {
                throw new SpcfInvalidOperationException("SpcfAggregateConfiguration needs to have at least one configuration");
            }

            // An empty aggregate returns the shared Empty instance instead of a new wrapper.
            if (IsEmpty())
            {
                return SpcfImmutableConfiguration.Empty;
            }

            // The wrapper copies the merged entries at this point, so later changes to the members
            // do not show in the returned value.
            return new SpcfImmutableConfigurationWrapper(this);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key or the value is null</exception>
        public virtual void SetBoolean(String key, bool configValue)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            SpcfParamValidator.CheckIsNotNull(configValue, "configValue");
            // Writes go only to the last member. Earlier members keep their own value for the key,
            // but reads cannot reach it because the last member is searched first.
            LastConfiguration.SetBoolean(key, configValue);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key or the value is null</exception>
        public virtual void SetDouble(String key, double configValue)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            SpcfParamValidator.CheckIsNotNull(configValue, "configValue");
            LastConfiguration.SetDouble(key, configValue);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key or the value is null</exception>
        public virtual void SetFloat(String key, float configValue)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            SpcfParamValidator.CheckIsNotNull(configValue, "configValue");
            LastConfiguration.SetFloat(key, configValue);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key or the value is null</exception>
        public virtual void SetInteger(String key, int configValue)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            SpcfParamValidator.CheckIsNotNull(configValue, "configValue");
            LastConfiguration.SetInteger(key, configValue);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key or the value is null</exception>
        public virtual void SetLong(String key, long configValue)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            SpcfParamValidator.CheckIsNotNull(configValue, "configValue");
            LastConfiguration.SetLong(key, configValue);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key or the value is null</exception>
        public virtual void SetShort(String key, Int16 configValue)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            SpcfParamValidator.CheckIsNotNull(configValue, "configValue");
            LastConfiguration.SetShort(key, configValue);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key or the value is null</exception>
        public virtual void SetString(String key, String configValue)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            SpcfParamValidator.CheckIsNotNull(configValue, "configValue");
            LastConfiguration.SetString(key, configValue);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key or the value is null</exception>
        public virtual void SetEntry(String key, Object configValue)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            SpcfParamValidator.CheckIsNotNull(configValue, "configValue");
            LastConfiguration.SetEntry(key, configValue);
        }

        /// <inheritdoc/>
        /// <returns>
        /// an immutable ISpcfImmutableConfiguration instance that contains the subset of this
        /// instance's entries with the given prefix.
        /// </returns>
        /// <exception cref="SpcfInvalidOperationException">if this instance contains no configurations</exception>
        /// <exception cref="SpcfIllegalArgumentException">when prefix is null</exception>
        public virtual ISpcfImmutableConfiguration Subset(String prefix)
        {
            int size = mConfigList.Size;
            if (size < 1)
            {
                throw new SpcfInvalidOperationException("SpcfAggregateConfiguration needs to have at least one configuration");
            }

            // The subset is taken over the aggregate itself, so prefix matching sees the merged
            // view with later members overriding earlier ones.
            return SpcfSubsetConfiguration.GetSubset(this, prefix);
        }
        #endregion

        #region Accessor methods
        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if there is no current configuration that contains the key</exception>
        /// <exception cref="SpcfConfigEntryNotConvertableException">if the config value for the is not a convertable type</exception>
        public virtual bool GetBoolean(String key)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetBoolean(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        public virtual bool GetBoolean(String key, bool defaultValue)
        {
            // A key held by no member returns the default instead of throwing
            // SpcfConfigEntryMissingException.
            if (!ContainsKey(key))
            {
                return defaultValue;
            }

            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetBoolean(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if there is no current configuration that contains the key</exception>
        /// <exception cref="SpcfConfigEntryNotConvertableException">if the config value for the is not a convertable type</exception>
        public virtual double GetDouble(String key)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetDouble(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        public virtual double GetDouble(String key, double defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }

            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetDouble(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if there is no current configuration that contains the key</exception>
        /// <exception cref="SpcfConfigEntryNotConvertableException">if the config value for the is not a convertable type</exception>
        public virtual float GetFloat(String key)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetFloat(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        public virtual float GetFloat(String key, float defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }

            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetFloat(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if there is no current configuration that contains the key</exception>
        /// <exception cref="SpcfConfigEntryNotConvertableException">if the config value for the is not a convertable type</exception>
        public virtual int GetInteger(String key)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetInteger(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        public virtual int GetInteger(String key, int defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }

            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetInteger(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if there is no current configuration that contains the key</exception>
        /// <exception cref="SpcfConfigEntryNotConvertableException">if the config value for the is not a convertable type</exception>
        public virtual long GetLong(String key)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetLong(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        public virtual long GetLong(String key, long defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }

            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetLong(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if there is no current configuration that contains the key</exception>
        /// <exception cref="SpcfConfigEntryNotConvertableException">if the config value for the is not a convertable type</exception>
        public virtual Int16 GetShort(String key)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetShort(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        public virtual Int16 GetShort(String key, Int16 defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }

            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetShort(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if there is no current configuration that contains the key</exception>
        /// <exception cref="SpcfConfigEntryNotConvertableException">if the config value for the is not a convertable type</exception>
        public virtual String GetString(String key)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetString(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryNotConvertableException">if the config value for the is not a convertable type</exception>
        public virtual String GetString(String key, String defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }

            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetString(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryMissingException">if there is no current configuration that contains the key</exception>
        /// <exception cref="SpcfConfigEntryNotConvertableException">if the config value for the is not a convertable type</exception>
        public virtual Object GetEntry(String key)
        {
            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetEntry(key);
        }

        /// <inheritdoc/>
        /// <exception cref="SpcfIllegalArgumentException">if the key is null</exception>
        /// <exception cref="SpcfConfigEntryNotConvertableException">if the config value for the is not a convertable type</exception>
        public virtual Object GetEntry(String key, Object defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }

            SpcfParamValidator.CheckIsNotNull(key, "key");
            ISpcfConfiguration config = GetConfigurationForGet(key);
            return config.GetEntry(key);
        }

        /// <value>
        /// SpcfList of ISpcfConfiguration instances. Will return an empty list if none are available.
        /// </value>
        public virtual SpcfList<ISpcfConfiguration> ConfigurationList
        {
            get { return mConfigList; }
        }
        
        /// <value>
        /// Return the last configuration added to the aggregate
        /// </value>
        /// <exception cref="SpcfInvalidOperationException">if this instance contains no configurations</exception>
        private ISpcfConfiguration LastConfiguration
        {
            get
            {
                int size = mConfigList.Size;
                if (size < 1)
                {
                    throw new SpcfInvalidOperationException("SpcfAggregateConfiguration needs to have at least one configuration");
                }

                return mConfigList.GetItem(size - 1);
            }
        }

        /// <value>
        /// Iterator over keys
        /// </value>
        /// <exception cref="SpcfInvalidOperationException">if this instance contains no configurations</exception>
        public virtual ISpcfIterator<String> Keys
        {
            get
            {
                int size = mConfigList.Size;
                if (size < 1)
                {
                    throw new SpcfInvalidOperationException("SpcfAggregateConfiguration needs to have at least one configuration");
                }

                // A tree set collapses a key held by several members into one entry and yields the
                // keys in sorted order.
                SpcfSet<String> keys = SpcfFactory.Instance.CreateTreeSet<String>();
                for (int ii = 0; ii < size; ii++)
                {
                    ISpcfConfiguration config = mConfigList.GetItem(ii);
                    ISpcfIterator<String> configKeys = config.Keys;
                    while (configKeys.HasNext())
                    {
                        keys.Add(configKeys.Next().ToString());
                    }
                }
                return keys.Iterator;
            }
        }

        /// <value>
        /// Map of configuration entries
        /// </value>
        /// <exception cref="SpcfInvalidOperationException">if this instance contains no configurations</exception>
        public virtual SpcfMap<String, Object> ConfigurationEntries
        {
            get
            {
                int size = mConfigList.Size;
                if (size < 1)
                {
                    throw new SpcfInvalidOperationException("SpcfAggregateConfiguration needs to have at least one configuration");
                }

                SpcfMap<String, Object> map = SpcfFactory.Instance.CreateHashMap<String, Object>();
                // The walk goes backwards and keeps the first value seen per key, which matches
                // the get precedence. With A{x=1} added before B{x=2}, the map holds x=2.
                for (int ii = size - 1; ii >= 0; ii--)
                {
                    ISpcfConfiguration config = mConfigList.GetItem(ii);
                    foreach (SpcfPair<String, Object> entry in config.ConfigurationEntries)
                    {
                        if (!map.ContainsKey(entry.KeyItem))
                        {
                            map.Add(entry.KeyItem.ToString(), entry.ValueItem);
                        }
                    }
                }
                return map;
            }
        }

        /// <value>
        /// A copy of this configuration instance
        /// </value>
        /// <exception cref="SpcfInvalidOperationException">if this instance contains no configurations</exception>
        public virtual ISpcfConfiguration Copy
        {
            get
            {
                int size = mConfigList.Size;
                if (size < 1)
                {
                    throw new SpcfInvalidOperationException("SpcfAggregateConfiguration needs to have at least one configuration");
                }

                // The copy is an in-memory snapshot of the merged view. It has a single member, so
                // writes to it do not reach the aggregate's members.
                return new SpcfInMemoryConfiguration(this.ToImmutable());
            }
        }

        /// <value>
        /// the number of entries in the configuration
        /// </value>
        public virtual int Count
        {
            get
            {
                int size = mConfigList.Size;
                if (size < 1)
                {
                    throw new SpcfInvalidOperationException("SpcfAggregateConfiguration needs to have at least one configuration");
                }
                
                // This counts the merged keys, so a key held by two members is counted
                // once. With A{x} and B{x, y} the count is 2, matching the keys Keys yields.
                int retVal = 0;

                ISpcfIterator<String> keys = Keys;
                while (keys.HasNext())
                {
                    keys.Next();
                    retVal++;
                }
                return retVal;
            }
        }

        /// <summary>
        /// A configuration module ID. ModuleID is simply a descriptive string used for information purpose, set
        /// in the configuration instances. For instance, when a configuration instance is created and populated
        /// by a call to a configuration providers, this configuration providers should set the module ID string
        /// on that configuration instance to indicate the module it comes from. In this sense, ModuleID indicates
        /// which is the ID of configuration module that the underlying configuration instance is associated to.
        /// The value is not used by the ConfigurationService or any API.
        /// </summary>
        public virtual String ModuleID
        {
            get
            {
                // The module ID reported is always that of the last member added.
                // LastConfiguration throws on an empty aggregate.
                ISpcfConfiguration config = LastConfiguration;
                if (config != null)
                {
                    return config.ModuleID;
                }
                return null;
            }
            // The assigned value is ignored; the getter always reads from the last member.
            set { /* meaningless in configuration */ }
        }
        #endregion
    }
}
