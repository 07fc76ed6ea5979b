using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;

namespace   Intuit.Dalvevik.Map.Base.Config 
{
    /// <summary>
    /// This is a base class for the cached configurations.
    /// Cached configuration is a lightweight configuration
    /// snapshot of a configuration retrived from a configuration
    /// provider. This configuration is generally modified only
    /// in memory and is transient by nature.
    /// Changes made to the configuration are generally not
    /// persisted back to the configuration source.
    /// 
    /// 
    /// The cached configuration provided has configuration
    /// the same as that accessible via the provider at any
    /// given point in time, the copy is made on the first
    /// access after which all the values are cached in memory.
    /// Hence modified or new values are directly accessible
    /// via this configuration.
    /// 
    /// 
    /// The configuration has pointers to the original provider
    /// to allow the configuration to be refreshed or
    /// persisted back.
    /// 
    /// </summary>
    [Localizable(false)]
    internal class BaseCachedConfiguration 
    : BaseConfiguration
    {
        /// <summary>
        /// Property that stores the current 
        /// configuration associated with this provider instance.
        /// </summary>
        internal IBaseConfiguration mConfiguration;

        /// <summary>
        /// Provider into which the configuration is associated or 
        /// was retrieved from. This must be set from the provider.
        /// </summary>
        private IBaseConfigurationProvider mConfigurationProvider;

		/// <summary>
		/// Constructor that takes a configuration as a parameter, which
		/// is the configuration that this cached configuration enscapsulates.
		/// </summary>
		/// <param name="configuration">Configuration container that is to be encapsulated in this cached configuration.</param>
        internal BaseCachedConfiguration(IBaseConfiguration configuration) 
        {
            // A null configuration is accepted here; every member below then throws
            // InvalidOperationException until Configuration is set.
            mConfiguration = configuration;
        }

        /// <summary>
        /// Gets the immutable copy configuration for this configuration.
        /// </summary>
        /// <returns>an immutable copy of the configuration.</returns>
		/// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
        public override IBaseImmutableConfiguration ToImmutable() 
        {
            if(mConfiguration == null) 
            {
                throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
            }
            
            // Immutability and copying are handed to the wrapped configuration, so the cache adds
            // no snapshot of its own.
            return mConfiguration.ToImmutable();
        }

        /// <summary>
		/// Puts the mentioned object configuration entry into the configuration wrapped.
        /// </summary>
		/// <param name="key">the key for the configuration to be added</param>
		/// <param name="configValue">the value of the configuration to be added</param>
	    /// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
        public override void SetEntry(string key, object configValue) 
        {
            if(mConfiguration == null) 
            {
                throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
            }
            
                    
            // Writes change the wrapped configuration in memory only; nothing here persists them
            // through the provider.
            mConfiguration.SetEntry(key, configValue);
        }

        /// <summary>
        /// Get a subset of entries form the configuration, based
        /// on it's entry name. A new configuration object in memory
        /// will be created, hence this method should not be used more than
        /// required.
        /// </summary>
        /// <param name="prefix">The prefix string.</param>
		/// <returns>A Configuration containing the configuration whose prefix matched prefix.</returns>
	    /// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
        public override IBaseImmutableConfiguration Subset(string prefix) 
        {
            if(mConfiguration == null) 
            {
                throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
            }
            
            return mConfiguration.Subset(prefix);
        }

        /// <summary>
        /// Returns true if there are no entries in the configuration at all.
        /// </summary>
		/// <returns>True if there are no entries in the configuration.</returns>
	    /// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
        public override bool IsEmpty() 
        {
            if(mConfiguration == null) 
            {
                throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
            }
            
            return mConfiguration.IsEmpty();
        }

        /// <summary>
        /// Returns whether the given key is present in the configuration or not.
        /// </summary>
        /// <param name="key">key to be checked if present in the configuration</param>
		/// <returns>true if configuration key is present; false otherwise.</returns>
	    /// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
        public override bool ContainsKey(string key) 
        {
            if(mConfiguration == null) 
            {
                throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
            }
            
            return mConfiguration.ContainsKey(key);
        }

        /// <summary>
		/// Gets the object <code>IConfiguration</code> entry corresponding
		/// to the <code>key</code> from the configuration wrapped.
        /// </summary>
		/// <param name="key">key whose mapping is required</param>
		/// <returns>
		/// object configuration value corresponding to the key,    if key is present.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
        public override object GetEntry(string key) 
        {
            if(mConfiguration == null) 
            {
                throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
            }

            return mConfiguration.GetEntry(key);
        }

        /// <summary>
		/// Gets the object<code>IConfiguration</code> entry corresponding to the <code>key</code>.
		/// if the provided key is not found in the configuration then <code>defaultValue</code> is returned.
        /// </summary>
		/// <param name="key">key whose mapping is required</param>
        /// <param name="defaultValue">This is the value returned if the key is not found in the IConfiguration</param>
		/// <returns>object configuration value corresponding to the key,    if key is present.</returns>
	    /// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
		public override object GetEntry(string key, object defaultValue) 
        {
            if(mConfiguration == null) 
            {
                throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
            }
            
            // The fallback to the default is decided by the wrapped configuration, not by this
            // class.
            return mConfiguration.GetEntry(key, defaultValue);
        }

        /// <summary>
        /// Gets or sets the configuration associated with this provider.
        /// </summary>
		/// <value>
		/// The configuration held by this configuration.
		/// </value>
		internal virtual IBaseConfiguration Configuration 
        {
            get 
            {
                return mConfiguration;
            }
            set 
            {
				// Replacing the wrapped configuration redirects all later reads and writes to the
				// new one; no entries are carried over.
				mConfiguration = value;
            }
        }

        /// <summary>
        /// Gets or sets the configuration provider
        /// which created this configuration.
        /// </summary>
		/// <value>
		/// The configuration provider, which creaetd this configuration.
		/// </value>
		internal virtual IBaseConfigurationProvider ConfigurationProvider 
        {
            get 
            {
                return mConfigurationProvider;
            }
            set 
            {
				mConfigurationProvider = value;
            }
        }

        /// <summary>
		/// Gets a read/write copy of the configuration encapsulated by this cached configuration.
        /// All changes made to the copy will not affect the original configuration.
        /// </summary>
		/// <value>
		/// Copy of the configuration, hence changes made to the configuration will not affect the original configuration.
		/// </value>
	    /// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
		public override IBaseConfiguration Copy 
        {
            get 
            {
                if(mConfiguration == null) 
                {
                    throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
                }
                
                return mConfiguration.Copy;
            }
        }

        /// <summary>
        /// Not supported by the cached configuration.
        /// </summary>
		/// <exception cref="InvalidOperationException">if the property is read</exception>
        public override string XmlFilePathProperty 
        {
            get 
            {
                // This getter always throws, even when a configuration is wrapped.
                throw new InvalidOperationException("BaseCachedConfiguration does not support XmlFilePathProperty");
            }
        }

        /// <summary>
        /// Returns all the keys corresponding the the underlying encapsulated configuration.
        /// </summary>
		/// <value>
		/// All the keys corresponding the the underlying encapsulated configuration.
		/// </value>
	    /// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
        public override IEnumerable<string> Keys 
        {
            get 
            {
                if(mConfiguration == null) 
                {
                    throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
                }
                
                return mConfiguration.Keys;
            }
        }

        /// <summary>
        /// Returns all the entries corresponding the the underlying encapsulated configuration.
        /// </summary>
		/// <value>
		/// Complete set of entries, corresponding to the underlying encapsulated configuration.
		/// </value>
	    /// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
        public override Dictionary<string, object> ConfigurationEntries 
        {
            get 
            {
                if(mConfiguration == null) 
                {
                    throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
                }
                
                return mConfiguration.ConfigurationEntries;
            }
        }

        /// <summary>
        /// Gets the total number of keys in the configuration.
        /// </summary>
		/// <value>
		/// the number of keys in the configuration
		/// </value>
	    /// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
        public override int Count 
        {
            get 
            {
                if(mConfiguration == null) 
                {
                    throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
                }
                
                return mConfiguration.Count;
            }
        }

        /// <summary>
        /// Gets the moduleID. 
        /// This is the environment which provided the configuration.
        /// It is used for logging and debugging purposes.
        /// </summary>
		/// <value>
		/// The module id.
		/// </value>
	    /// <exception cref="System.InvalidOperationException">if the configuration is null</exception>
        public override string ModuleID 
        {
            get 
            {
                if(mConfiguration == null) 
                {
                    throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
                }
                
                return mConfiguration.ModuleID;
            }

            set 
            {
                if(mConfiguration == null) 
                {
                    throw new InvalidOperationException("Configuration wrapped is null. Cannot perform the operation");
                }

                mConfiguration.ModuleID = value;
            }
        }
    }
}
