using System;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;

namespace  Intuit.Dalvevik.Map.Base.Config 
{
    /// <summary>
    /// This class aggregates different configurations to form one entire configuration.
    /// It is a ReadOnly Configuration.
    /// Every Configuration is added using a <code>BaseAggregateConfiguration.addConfiguration(IConfiguration configuration)</code> method.
    ///
    /// For instance If value is not found for a key in <code>configuration1</code> which is the last added to the aggregated Configuration ,
    /// then again we look for the key in the next recently added configuration <code>configuration2</code>  and so on until we get a value.
    /// If value is not found even after scanning all configurations then a <code>ConfigEntryMissingException</code> is thrown.
    ///
    /// In case of a Write operation a new value is always written to the lastly added configuration.
    /// </summary>
    [Localizable(false)]
    public class BaseAggregateConfiguration 
    : IBaseConfiguration
    {
        /// <summary>
        /// The underlying configuration object.
        /// </summary>
        private List<IBaseConfiguration> mConfigList = new List<IBaseConfiguration>();
		private String myXmlFilePathProperty = string.Empty;

		/// <summary>
        /// Constructs an instance of the <code>BaseAggregateConfiguration</code> class.
        /// </summary>
        public BaseAggregateConfiguration() 
        {
        }

        #region BaseAggregateConfiguration Members

		/// <summary>
		/// Adds an configuration to the recently added configuration list.
		/// </summary>
		/// <param name="config">The configuration that is to be added recently.</param>
        public virtual void AddConfiguration(IBaseConfiguration config) 
        {
            // Only leaf configurations are accepted. Nesting one aggregate inside another is
            // rejected, so the lookups below only ever scan a single flat level.
            if(config == null) 
            {
                throw new ArgumentNullException("config");
            }

            if(config is BaseAggregateConfiguration) 
            {
                throw new InvalidOperationException("Cannot add BaseAggregateConfiguration instances.");
            }

            mConfigList.Add(config);
        }

        /// <summary>
        /// This method returns the first Configuration in the reverse order in which it is added
        /// which contains the key <code>key</code>. If none of the configurations contain the key then
        /// a <code>ConfigEntryMissingException</code> is thrown.
        /// </summary>
        /// <param name="key">Key whose associated configuration is desired.</param>
        /// <returns> Configuration containing the Key <code>key</code>.</returns>
        private IBaseConfiguration GetConfigurationForGet(string key) 
        {
            // Every public member repeats this non-empty guard, so an aggregate is unusable until
            // at least one configuration has been added.
            int sizeOfConfigList = mConfigList.Count;

            if(sizeOfConfigList < 1) 
            {
                throw new InvalidOperationException("BaseAggregateConfiguration needs to have at least one configuration");
            }

            //Go to the list of configuration in the reverse order required to look for keys , as recent values are added later 
            for(int index = sizeOfConfigList-1; index >= 0; index--) 
            {
                IBaseConfiguration configuration = mConfigList[index];
      
                //Check if the configuration contains the key. Return the corresponding configuration if it contains
                if(configuration.ContainsKey(key)) 
                {
                    return configuration;
                }
            }

            //If key is not found in any of the configurations, a ConfigEntryMissingException is thrown.
            throw new ConfigEntryMissingException(key);
        }

        /// <summary>
        /// If every configuration in the aggregated configuration is empty, i.e, 
        /// every Configuration contains zero number of entries then it returns true, else false .
        /// </summary>
        /// <returns>if every configuration in the aggregated configuration is empty</returns>
        /// <exception cref="InvalidOperationException">if aggregated configuration is empty</exception>
        public virtual bool IsEmpty() 
        {
            int sizeOfConfigList = mConfigList.Count;

            if(sizeOfConfigList < 1) 
            {
                throw new InvalidOperationException("BaseAggregateConfiguration needs to have at least one configuration");
            }

            // Returns false as soon as any layer holds an entry; true only when every layer is
            // empty.
            for(int index = 0; index < sizeOfConfigList; index++) 
            {
                if(!mConfigList[index].IsEmpty() ) 
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns whether the given key is present in one or more of the configurations in the aggregated configuration.
        /// </summary>
        /// <param name="key">The key who is requesting the configuration.</param>
        /// <returns>true if configuration key is present; false otherwise.</returns>
        /// <exception cref="InvalidOperationException">if aggregated configuration is empty</exception>
        public virtual bool ContainsKey(string key) 
        {
            int sizeOfConfigList = mConfigList.Count;
            if(sizeOfConfigList < 1) 
            {
                //Empty Configurations cannot be added to BaseAggregateConfiguration
                throw new InvalidOperationException("BaseAggregateConfiguration needs to have at least one configuration");
            }

            // The scan runs first to last, opposite to lookup order, which does not matter for a
            // yes/no answer.
            for (int mIndex = 0; mIndex < sizeOfConfigList; mIndex++) 
            {
                IBaseConfiguration config = mConfigList[mIndex];
				// This assignment is a side effect of every ContainsKey call. XmlFilePathProperty
				// ends up holding the path of the last layer scanned: the layer that matched, or
				// the last layer when no layer has the key.
				myXmlFilePathProperty = config.XmlFilePathProperty;
                
				if(config.ContainsKey(key)) 
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// If the aggregete contains any configurations an immutable
        /// configuration is returned that does a dynamic lookup in the
        /// contained configurations to get the desired value.
        /// The value returned from the immutable configuration will hence
        /// be the same ONLY as long as the contained configurations do not
        /// change. If they are changed and values are returned from the immutable
        /// configuration then different values than that initially used to create
        /// the configuration may be returned.
        /// </summary>
        /// <returns>if every configuration in the aggregated configuration is empty</returns>
        /// <exception cref="InvalidOperationException">if aggregated configuration is empty</exception>
        public virtual IBaseImmutableConfiguration ToImmutable() 
        {
            int sizeOfConfigList = mConfigList.Count;
            if(sizeOfConfigList < 1) 
            {
                //Empty Configurations cannot be added to BaseAggregateConfiguration
                throw new InvalidOperationException("BaseAggregateConfiguration needs to have at least one configuration");
            }

            // An aggregate whose layers are all empty yields the shared Empty instance rather than
            // a live wrapper.
            if (IsEmpty()) 
            {
                return BaseImmutableConfiguration.Empty;
            }
            
            // The wrapper looks values up in this aggregate when asked, so later changes to the
            // layers show through it.
            return (new BaseImmutableConfigurationWrapper(this));
        }

        #endregion

        #region IBaseConfiguration Members

        /// <summary>
		/// Puts the mentioned boolean configuration entry into the
		/// last recently added configuration in the aggregated configuration.
        /// </summary>
		/// <param name="mKey">the key for the configuration to be added</param>
		/// <param name="configValue">the value of the configuration to be added</param>
        public virtual void SetBoolean( string key, bool configValue ) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            // All writes go only to the top (last added) layer; lower layers are never modified,
            // and the new value shadows theirs on the next read.
            LastConfiguration.SetBoolean(key, configValue);
        }

        /// <summary>
		/// Puts the mentioned double configuration entry into the
		/// last recently added configuration in the aggregated configuration.
        /// </summary>
		/// <param name="mKey">the key for the configuration to be added</param>
        /// <param name="configValue">the value of the configuration to be added</param>
        public virtual void SetDouble( string key, double configValue ) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            LastConfiguration.SetDouble(key, configValue);
        }

        /// <summary>
		/// Puts the mentioned float configuration entry into the
		/// last recently added configuration in the aggregated configuration.
        /// </summary>
		/// <param name="mKey">the key for the configuration to be added</param>
		/// <param name="configValue">the value of the configuration to be added</param>
        public virtual void SetFloat(string key, float configValue ) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            LastConfiguration.SetFloat(key, configValue);
        }

        /// <summary>
		/// Puts the mentioned integer configuration entry into the
		/// last recently added configuration in the aggregated configuration.
        /// </summary>
		/// <param name="mKey">the key for the configuration to be added</param>
		/// <param name="configValue">the value of the configuration to be added</param>
        public virtual void SetInteger( string key, int configValue ) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            LastConfiguration.SetInteger(key, configValue);
        }

        /// <summary>
		/// Puts the mentioned long configuration entry into the
		/// last recently added configuration in the aggregated configuration.
        /// </summary>
		/// <param name="mKey">the key for the configuration to be added</param>
		/// <param name="configValue">the value of the configuration to be added</param>
        public virtual void SetLong( string key, long configValue ) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            LastConfiguration.SetLong(key, configValue);
        }

        /// <summary>
		/// Puts the mentioned short configuration entry into the
		/// last recently added configuration in the aggregated configuration.
        /// </summary>
		/// <param name="mKey">the key for the configuration to be added</param>
		/// <param name="configValue">the value of the configuration to be added</param>
        public virtual void SetShort( string key, short configValue ) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            LastConfiguration.SetShort(key, configValue);
        }

        /// <summary>
		/// Puts the mentioned string configuration entry into the
		/// last recently added configuration in the aggregated configuration.
        /// </summary>
		/// <param name="mKey">the key for the configuration to be added</param>
		/// <param name="configValue">the value of the configuration to be added</param>
        public virtual void SetString( string key, string configValue ) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
          
            // String and object writes also reject a null value, while the value-type setters
            // cannot receive null.
            if(configValue == null) 
            {
                throw new ArgumentNullException("configValue");
            }
          
            LastConfiguration.SetString(key, configValue);
        }

        /// <summary>
		/// Puts the mentioned object configuration entry into the
		/// last recently added configuration in the aggregated configuration.
        /// </summary>
		/// <param name="mKey">the key for the configuration to be added</param>
		/// <param name="configValue">the value of the configuration to be added</param>
        public virtual void SetEntry(string key, object configValue) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
          
            if(configValue == null) 
            {
                throw new ArgumentNullException("configValue");
            }
          
            LastConfiguration.SetEntry(key, configValue);
        }

        /// <summary>
        /// Get a subset of entries form the configuration, based
        /// on it's entry name. A new configuration object in memory
        /// will be created, hence this method should not be used more than
        /// required.
        /// </summary>
        /// <param name="prefix">The prefix string.</param>
		/// <returns>Configuration containing the Key <code>key</code>.</returns>
        /// <exception cref="InvalidOperationException">if aggregated configuration is empty</exception>
        public virtual IBaseImmutableConfiguration Subset(string prefix) 
        {
            int sizeOfConfigList = mConfigList.Count;
            if(sizeOfConfigList < 1) 
            {
                //Empty Configurations cannot be added to BaseAggregateConfiguration
                throw new InvalidOperationException("BaseAggregateConfiguration needs to have at least one configuration");
            }

            // It does no subsetting specific to this method its all done in the
            // BaseSubsetConfiguration common method.
            return BaseSubsetConfiguration.GetSubset(this, prefix);
        }

        /// <summary>
        /// Gets the boolean <code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <returns>boolean configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ConfigEntryMissingException">if key was not found</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a boolean or string</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a boolean</exception>
        public virtual bool GetBoolean(string key) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetBoolean(key);
        }

        /// <summary>
        /// Gets the boolean <code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// if the provided key is not found in any configuration then <code>defaultValue</code> is returned.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <param name="defaultValue">This is the value returned if the key is not found in the IConfiguration</param>
        /// <returns>boolean configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a boolean or string</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a boolean</exception>
        public virtual bool GetBoolean(string key, bool defaultValue) 
        {
            // In every getter with a default, ContainsKey runs before the null-key check, so a
            // null key reaches the layers' ContainsKey first. The getter returns the default when
            // no layer has the key, and an entry of the wrong type still throws instead of
            // yielding the default.
            if(! ContainsKey(key) )
            {
                return defaultValue;
            }
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetBoolean(key);
        }

        /// <summary>
        /// Gets the double <code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <returns>double configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ConfigEntryMissingException">if key was not found</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a double or stringd</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a double</exception>
        public virtual double GetDouble(string key) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetDouble(key);
        }

        /// <summary>
        /// Gets the double<code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// if the provided key is not found in any configuration then <code>defaultValue</code> is returned.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <param name="defaultValue">This is the value returned if the key is not found in the IConfiguration</param>
        /// <returns>double configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a double or stringd</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a double</exception>
        public virtual double GetDouble(string key, double defaultValue) 
        {
            if(! ContainsKey(key) )
            {
                return defaultValue;
            }
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetDouble(key);
        }

        /// <summary>
        /// Gets the number <code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <returns>number configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ConfigEntryMissingException">if key was not found</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a number or stringd</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a number</exception>
        public virtual float GetFloat(string key) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetFloat(key);
        }

        /// <summary>
        /// Gets the float<code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// if the provided key is not found in any configuration then <code>defaultValue</code> is returned.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <param name="defaultValue">This is the value returned if the key is not found in the IConfiguration</param>
        /// <returns>float configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a float or stringd</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a float</exception>
        public virtual float GetFloat(string key, float defaultValue) 
        {
            if(! ContainsKey(key) )
            {
                return defaultValue;
            }
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetFloat(key);
        }

        /// <summary>
        /// Gets the int <code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <returns>int configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ConfigEntryMissingException">if key was not found</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a int or stringd</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a int</exception>
        public virtual int GetInteger(string key) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetInteger(key);
        }

        /// <summary>
        /// Gets the integer<code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// if the provided key is not found in any configuration then <code>defaultValue</code> is returned.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <param name="defaultValue">This is the value returned if the key is not found in the IConfiguration</param>
        /// <returns>integer configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a integer or stringd</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a integer</exception>
        public virtual int GetInteger(string key, int defaultValue) 
        {
            if(! ContainsKey(key) )
            {
                return defaultValue;
            }
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetInteger(key);
        }

        /// <summary>
        /// Gets the long <code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <returns>long configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ConfigEntryMissingException">if key was not found</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a long or stringd</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a long</exception>
        public virtual long GetLong(string key) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetLong(key);
        }

        /// <summary>
        /// Gets the long<code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// if the provided key is not found in any configuration then <code>defaultValue</code> is returned.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <param name="defaultValue">This is the value returned if the key is not found in the IConfiguration</param>
        /// <returns>long configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a long or stringd</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a long</exception>
        public virtual long GetLong(string key, long defaultValue) 
        {
            if(! ContainsKey(key) )
            {
                return defaultValue;
            }
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetLong(key);
        }

        /// <summary>
        /// Gets the short <code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <returns>short configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ConfigEntryMissingException">if key was not found</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a short or stringd</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a short</exception>
        public virtual short GetShort(string key) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetShort(key);
        }

        /// <summary>
        /// Gets the short<code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// if the provided key is not found in any configuration then <code>defaultValue</code> is returned.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <param name="defaultValue">This is the value returned if the key is not found in the IConfiguration</param>
        /// <returns>short configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a short or stringd</exception>
        /// <exception cref="ConfigEntryInvalidException">if string cannot be parsed into a short</exception>
        public virtual short GetShort(string key, short defaultValue) 
        {
            if(! ContainsKey(key) )
            {
                return defaultValue;
            }
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetShort(key);
        }

        /// <summary>
        /// Gets the string <code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <returns>string configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ConfigEntryMissingException">if key was not found</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a string </exception>
        public virtual string GetString(string key) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetString(key);
        }

        /// <summary>
        /// Gets the string<code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// if the provided key is not found in any configuration then <code>defaultValue</code> is returned.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <param name="defaultValue">This is the value returned if the key is not found in the IConfiguration</param>
        /// <returns>string configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ArgumentException">if entry in configuration is not a string </exception>
        public virtual string GetString(string key, string defaultValue) 
        {
            if(! ContainsKey(key) )
            {
                return defaultValue;
            }
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetString(key);
        }

        /// <summary>
        /// Gets the object <code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// The value of the entry returned can either be <code>IList</code> or <code>string</code> if it is specified in the configuration file or it can be the objects that are explicitly added through the <code>SetEntry</code> interface.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <returns>object configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        /// <exception cref="ConfigEntryMissingException">if key was not found</exception>
        public virtual object GetEntry(string key) 
        {
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetEntry(key);
        }

        /// <summary>
        /// Gets the object<code>IConfiguration</code> entry corresponding to the <code>key</code>.
        /// if the provided key is not found in any configuration then <code>defaultValue</code> is returned.
        /// </summary>
		/// <param name="mKey">key whose mapping is required</param>
        /// <param name="defaultValue">This is the value returned if the key is not found in the IConfiguration</param>
        /// <returns>object configuration value corresponding to the key,    if key is present.</returns>
        /// <exception cref="ConfigurationException">if the value cannot be constructed</exception>
        public virtual object GetEntry(string key, object defaultValue) 
        {
            if(! ContainsKey(key) )
            {
                return defaultValue;
            }
            if(key == null) 
            {
                throw new ArgumentNullException("key");
            }
            return GetConfigurationForGet(key).GetEntry(key);
        }

        /// <summary>
        /// Gets the Configuration List collection
        /// </summary>
		public virtual List<IBaseConfiguration> ConfigurationList 
        {
            get 
            {
                return mConfigList;
            }
        }

        /// <summary>
        /// Gets the last recently used configuration, from the aggregated list of configuration objects.
        /// </summary>
		/// <value>
		/// Gets the last recently used configuration, from the aggregated list of configuration objects.
		/// </value>
        private IBaseConfiguration LastConfiguration 
        {
            get 
            {
                int sizeOfConfigList = mConfigList.Count;
                if (sizeOfConfigList < 1) 
                {
                    throw new InvalidOperationException("BaseAggregateConfiguration needs to have at least one configuration");
                }
          
                // The top layer is the last element of the list; the guard keeps the index from
                // being -1.
                return mConfigList[sizeOfConfigList-1];
            }
        }

        /// <summary>
        /// Returns all the keys across all the configurations
        /// </summary>
		/// <value>
		/// It returns an enumeration of all the keys across all the configurations.
		/// </value>
        /// <exception cref="InvalidOperationException">if aggregated configuration is empty</exception>
        public virtual IEnumerable<string> Keys 
        {
            get 
            {
                int sizeOfConfigList = mConfigList.Count;
                if (sizeOfConfigList < 1) 
                {
                    throw new InvalidOperationException("BaseAggregateConfiguration needs to have at least one configuration");
                }

                List<string> list = new List<string>();

                // iterate through all the configurations
                for (int index = 0; index < sizeOfConfigList; index++) 
                {
                    // Keys appear once each, in first-seen order from the oldest layer up.
                    // Contains makes this quadratic in the total number of keys.
                    foreach(string key in mConfigList[index].Keys) 
                    {
                        if (list.Contains(key) == false)
                        {
                            list.Add(key);
                        }
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Returns all the entries across all the configurations.
        /// </summary>
		/// <value>
		/// Returns all the entries across all the configurations.
		/// </value>
	    /// <exception cref="InvalidOperationException">if aggregated configuration is empty</exception>
        public virtual Dictionary<string, object> ConfigurationEntries 
        {
            get 
            {
                int sizeOfConfigList = mConfigList.Count;
                if (sizeOfConfigList < 1) 
                {
                    throw new InvalidOperationException("BaseAggregateConfiguration needs to have at least one configuration");
                }

                Dictionary<string, object> map = new Dictionary<string, object>();
          
                // iterate through all the configurations in the reverse order
                // since recently added configurations should be given preference
                for (int index = sizeOfConfigList-1; index >= 0; index--) 
                {
                    foreach(KeyValuePair<string, object> mapEntry in mConfigList[index].ConfigurationEntries) 
                    {
                        // put the configuration in the map only if there are no earlier 
                        // configurations having the same key.
                        if(!map.ContainsKey( mapEntry.Key ) ) 
                        {
                            map.Add(mapEntry.Key, mapEntry.Value);
                        }
                    }
                }
                return map;
            }
        }

        /// <summary>
        /// Gets a read/write copy of the configuration. All changes
        /// made to the copy will not affect the original configuration.
        /// 
        /// For <code>BaseAggregateConfiguration</code>, a new <code>BaseInMemoryConfiguration</code>
        /// is created, which holds all the configuration entries of the aggregated configuration, and is
        /// returned as a copy.
        /// </summary>
		/// <value>
		/// A Configuration which is a copy of the original aggregated configuration.
		/// </value>
	    /// <exception cref="InvalidOperationException">if aggregated configuration is empty</exception>
        public virtual IBaseConfiguration Copy 
        {
            get 
            {
                int sizeOfConfigList = mConfigList.Count;
                if (sizeOfConfigList < 1) 
                {
                    throw new InvalidOperationException("BaseAggregateConfiguration needs to have at least one configuration");
                }

                // The copy is built from a live wrapper and does not take the all-empty shortcut
                // separately, since ToImmutable handles that itself.
                return new BaseInMemoryConfiguration(ToImmutable());
            }
        }

        /// <summary>
        /// Gets configuration belonging to the xml file used to create this aggregated configuration.
        /// </summary>
        /// <returns>The specified configuration loaded from the xml file.</returns>
		public virtual String XmlFilePathProperty
		{
			get 
			{
				// Stays empty until ContainsKey has run, because only that method assigns this
				// field.
				return myXmlFilePathProperty;
			}
		}


        /// <summary>
        /// Gets the total number of keys in the configuration.
        /// This is the sum of the total number of keys in all the configuration
        /// instances added to the <code>IAggregatedConfiguration</code> instance
        /// In case there are duplicate keys in the configuration, all of them
        /// are counted in the total.
        /// </summary>
        /// <value>
        /// Total no of keys in the Configuration.
        /// </value>
	    /// <exception cref="InvalidOperationException">if aggregated configuration is empty</exception>
        public virtual int Count 
        {
            get 
            {
                int sizeOfConfigList = mConfigList.Count;
                if (sizeOfConfigList < 1) 
                {
                    throw new InvalidOperationException("BaseAggregateConfiguration needs to have at least one configuration");
                }

                // Keys present in several layers are counted once, as Keys yields them.
                int count = 0;
                foreach (string key in Keys) 
                {
                    count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Gets the module id.
        /// </summary>
        /// <value>The module id.</value>
		public virtual string ModuleID 
		{
			get 
			{
				// LastConfiguration throws when the list is empty, so this getter never reaches
				// the null return through an empty aggregate.
				IBaseConfiguration config = LastConfiguration;
				if (config != null) 
				{
					return config.ModuleID;
				} 
				return null;
			}
			// The setter discards the value; the module id always comes from the top layer.
			set 
			{}
		}


        #endregion
    }
}
