using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Interface;

namespace Intuit.Dalvevik.Map.Base.Config
{
	/// <summary>
	/// This interface is able to load a set of configuration data.
	/// It also allows the client so save and refresh the configuration.
	/// </summary>
	public interface IBaseConfiguration : IBaseImmutableConfiguration, IXmlConfiguration
	{
		/// <summary>
		/// Add a new configuration entry to configuration only. This method 
		/// will have no affect to
		/// backed up configuration files until save method is called.
		/// </summary>
		/// <param name="key">The name of configuration for which is passed as a key to this method.
		/// If the key already exists configuration will not be added, but overwritten.</param>
		/// <param name="value">value to be added along with the key if it does not exist already.
		/// Please note that the key is case sensitive.
		/// Value should always be able to convert to a valid string format.</param>
		void Add(string key, Object value);

		/// <summary>
		/// Add all entries from another map onto the end of this one's list, overwrite if key exists.
		/// </summary>
		/// <param name="dictionaryItems">The entries to be added.</param>
		void AddAll(Dictionary<object, object> dictionaryItems);

		/// <summary>
		/// Add entries from another dictionary to this one only if none of the entry items are found in this
		/// configuration, meaning overwrite is not allowed.
		/// </summary>
		/// <param name="configurationEntries">The entries to be added.</param>
		void Extend(Dictionary<object, object> configurationEntries);

		/// <summary>
		/// Prepend one configuration entry to configuration.
		/// </summary>
		/// <param name="key">The key name of configuration to be added. Please note that this name is case sensitive.</param>
		/// <param name="value">The value that can convert to String format.</param>
		void Prepend(string key, Object value);

		/// <summary>
		/// Prepend all entries from one configuration to this configuration.
		/// </summary>
		/// <param name="config">The configuration that will be added to beginning of the whole configuration items.</param>
		/// <param name="overwriteEntries">If true, then configuration entries so far in the current configuration will be overwitten by the settings
		/// defined in the IBaseConfiguration. If false, no entry will be overwritten.</param>
		void PrependAll(IBaseConfiguration config, bool overwriteEntries);

		/// <summary>
		/// Set the value of an object property.
		/// </summary>
		/// <param name="key">key to be placed in this configuration.</param>
		/// <param name="value">object to store.</param>
		void SetEntry(string key, Object value);

		/// <summary>
		/// Delete the value for a key.
		/// </summary>
		/// <param name="key">key to remove along with its value from current configuration.</param>
		void Clear(string key);
	}
}
