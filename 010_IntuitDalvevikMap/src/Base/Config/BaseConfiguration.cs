using System;
using System.ComponentModel;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// Partial implementation of the IBaseConfiguration.
    /// </summary>
    [Localizable(false)]
    public abstract class BaseConfiguration 
    : BaseImmutableConfiguration, IBaseConfiguration
    {
        /// <summary>
        /// Gets a read/write copy of the configuration.
        /// </summary>
		public abstract IBaseConfiguration Copy{ get; }
        public abstract override System.Collections.Generic.IEnumerable<string> Keys { get; }
		public abstract override System.Collections.Generic.Dictionary<string, object> ConfigurationEntries { get; }
		public abstract override object GetEntry(string key);
		public abstract override bool IsEmpty();
		public abstract override bool ContainsKey(string key);
		public abstract void SetEntry(string key, object configValue);
		public abstract string XmlFilePathProperty { get; }

		public BaseConfiguration() 
		{
		}

		/// <summary>
		/// Returns an immutable configuration that corresponds to this object,
		/// any changes made after this object is created should not affect
		/// the immutable configuration created by this method.
		/// Hence if this method is invoked again it should return a new copy
		/// of the configuration.
		/// </summary>
		/// <returns> a immuatble configuration corresponding to this configuration.</returns>
		public virtual IBaseImmutableConfiguration ToImmutable() 
		{
			// Every empty configuration shares the single Empty instance rather than getting a new
			// object.
			if (IsEmpty()) 
			{
				return BaseImmutableConfiguration.Empty;
			}
          
			// The wrapper refers back to this object. Whether later changes stay out of it
			// therefore depends on the wrapper, even though the summary requires an independent
			// copy.
			return (new BaseImmutableConfigurationWrapper(this));
		}

		/// <summary>
		/// Puts the mentioned boolean configuration entry with the <code>key</code> into the configuration.
		/// </summary>
		/// <param name="key">the key for the configuration to be set</param>
		/// <param name="configValue">the boolean value of the configuration entry</param>
		public virtual void SetBoolean(string key, bool configValue) 
		{
			// Every typed setter funnels into SetEntry, so subclasses change storage by overriding
			// SetEntry alone. The value is stored boxed as its own type.
			SetEntry(key, Convert.ToBoolean(configValue));
		}

		/// <summary>
		/// Puts the mentioned double configuration entry with the <code>key</code> into the configuration.
		/// </summary>
		/// <param name="key">the key for the configuration to be set</param>
		/// <param name="configValue">the double value of the configuration entry</param>
		public virtual void SetDouble(string key, double configValue) 
		{
			SetEntry(key, configValue);
		}
    
		/// <summary>
		/// Puts the mentioned float configuration entry with the <code>key</code> into the configuration.
		/// </summary>
		/// <param name="key">the key for the configuration to be set</param>
		/// <param name="configValue">the float value of the configuration entry</param>
		public virtual void SetFloat(string key, float configValue) 
		{
			SetEntry(key, configValue);
		}
    
		/// <summary>
		/// Puts the mentioned int configuration entry with the <code>key</code> into the configuration.
		/// </summary>
		/// <param name="key">the key for the configuration to be set</param>
		/// <param name="configValue">the int value of the configuration entry</param>
		public virtual void SetInteger(string key, int configValue) 
		{
			SetEntry(key, configValue);
		}
    
		/// <summary>
		/// Puts the mentioned long configuration entry with the <code>key</code> into the configuration.
		/// </summary>
		/// <param name="key">the key for the configuration to be set</param>
		/// <param name="configValue">the long value of the configuration entry</param>
		public virtual void SetLong(string key, long configValue) 
		{
			SetEntry(key, configValue);
		}
    
		/// <summary>
		/// Puts the mentioned short configuration entry with the <code>key</code> into the configuration.
		/// </summary>
		/// <param name="key">the key for the configuration to be set</param>
		/// <param name="configValue">the short value of the configuration entry</param>
		public virtual void SetShort(string key, short configValue) 
		{
			SetEntry(key, configValue);
		}
    
		/// <summary>
		/// Puts the mentioned string configuration entry with the <code>key</code> into the configuration.
		/// </summary>
		/// <param name="key">The key for the configuration to be set</param>
		/// <param name="configValue">the string value of the configuration entry</param>
		public virtual void SetString(string key, string configValue) 
		{
			SetEntry(key, configValue);
		}
    }
}
