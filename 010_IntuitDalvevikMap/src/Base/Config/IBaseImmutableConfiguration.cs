using System;
using System.Collections;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Base.Config
{
	/// <summary>
	/// This interface is able to load a set of constants.
	/// </summary>
	public interface IBaseImmutableConfiguration
	{
		#region ConfigChecks
		/// <summary> Check if key exists in configuration.
		/// </summary>
		/// <param name="key">the key to be checked.</param>
		/// <returns>true if the configuration contains the key and false if not.</returns>
		bool ContainsKey(string key);

		/// <summary>
		/// Checks if configuration is empty.
		/// </summary>
		bool IsEmpty();
		#endregion //Configuration Checks

		#region ConfigGetters
		/// <summary> Returns all entries of the configuration in a dictionary. 
		/// </summary>
		Dictionary<string, object> ConfigurationEntries { get; }

		/// <summary>
		/// Get value from configuration base upon the key. The value object
		/// may be of type string, object, etc. after then Should check with requime data 
		/// type before using it. key is case sensitive.
		/// </summary>
		/// <param name="key">name of key to get configuration entry</param>
		/// <returns>value for the key</returns>
		Object GetEntry(string key);

		/// <summary>
		/// Returns all the keys in the configuration.
		/// Will return empty enumc if the configuration is empty.
		/// </summary>
		IEnumerable<string> Keys { get; }
		#endregion //ConfigGetters

		#region RetrieveValuesandDefaults
		/// <summary>
		/// If value for the key exists, return value for the key, else return the
		/// provided default value.
		/// </summary>
		/// <param name="key">Key to get the value of configuration.</param>
		/// <param name="defaultValue">Default value if value for the key is not present.</param>
		/// <returns>Value for key if key is present else defaultValue.</returns>
		Object GetEntry(string key, Object defaultValue);

		/// <summary>
		/// Get the value of configuration indexed by the key as a boolean.
		/// e.g. "true" will give true, "false" will give false.
		/// </summary>
		/// <param name="key">name of key to get configuration value.</param>
		/// <returns>value of configuration indexed by the key as a boolean</returns>
		bool GetBoolean(string key);

		/// <summary>
		/// If value for the key exists, return value for the key, else return the
		/// provided default value.
		/// </summary>
		/// <param name="key"> Key to get the value of configuration. </param>
		/// <param name="defaultValue"> Default value if value for the key is not present.</param>
		/// <returns> Boolean value for key if key is present else defaultValue. </returns>
		bool GetBoolean(string key, bool defaultValue);

		/// <summary>
		/// Get the value of configuration indexed by the key as a double.
		/// e.g. "13.44" will give 13.44.
		/// </summary>
		/// <param name="key">name of key to get configuration value.</param>
		/// <returns>value of configuration indexed by the key as a  double</returns>
		/// <exception cref="ConfigConversionException">Thrown if converting configuration entry value to the requested type fails.</exception>
		double GetDouble(string key);

		/// <summary>
		/// Get the value of configuration indexed by the key as a double if it exists, else
		/// the provided default value.
		/// </summary>
		/// <param name="key">name of key to get configuration value.</param>
		/// <param name="defaultValue">Default value if value for the key is not present.</param>
		/// <returns>value of configuration indexed by the key as a double</returns>
		/// <exception cref="ConfigConversionException">Thrown if converting configuration entry value to the requested type fails.</exception>
		double GetDouble(string key, double defaultValue);

		/// <summary>
		/// Get the value of configuration indexed by the key as a float.
		/// e.g. "13.44" will give 13.44f.
		/// </summary>
		/// <param name="key">name of key to get configuration value.</param>
		/// <returns>value of configuration indexed by the key as a float</returns>
		/// <exception cref="ConfigConversionException">Thrown if converting configuration entry value to the requested type fails.</exception>
		float GetFloat(string key);

		/// <summary>
		/// Get the value of configuration indexed by the key as a float if it exists, else
		/// the provided default value.
		/// </summary>
		/// <param name="key">name of key to get configuration value.</param>
		/// <param name="defaultValue">Default value if value for the key is not present.</param>
		/// <returns>value of configuration indexed by the key as a float</returns>
		/// <exception cref="ConfigConversionException">Thrown if converting configuration entry value to the requested type fails.</exception>
		float GetFloat(string key, float defaultValue);

		/// <summary>
		/// Get the value of configuration indexed by the key as a integer.
		/// e.g. "10" will give 10.
		/// </summary>
		/// <param name="key">name of key to get configuration value.</param>
		/// <returns>value of configuration indexed by the key as a integer</returns>
		/// <exception cref="ConfigConversionException">Thrown if converting configuration entry value to the requested type fails.</exception>		
		int GetInteger(string key);

		/// <summary>
		/// Get the value of configuration indexed by the key as a integer if it exists, else
		/// the provided default value.
		/// </summary>
		/// <param name="key">name of key to get configuration value.</param>
		/// <param name="defaultValue">Default value if value for the key is not present.</param>
		/// <returns>value of configuration indexed by the key as a integer</returns>
		/// <exception cref="ConfigConversionException">Thrown if converting configuration entry value to the requested type fails.</exception>
		int GetInteger(string key, int defaultValue);

		/// <summary>
		/// Get the value of configuration indexed by the key as a long.
		/// e.g. "100" will give 100l.
		/// </summary>
		/// <param name="key">name of key to get configuration value.</param>
		/// <returns>value of configuration indexed by the key as a long</returns>
		/// <exception cref="ConfigConversionException">Thrown if converting configuration entry value to the requested type fails.</exception>
		long GetLong(string key);

		/// <summary>
		/// Get the value of configuration indexed by the key as a long if it exists, else
		/// the provided default value.
		/// </summary>
		/// <param name="key">name of key to get configuration value.</param>
		/// <param name="defaultValue">Default value if value for the key is not present.</param>
		/// <returns>
		/// value of configuration indexed by the key as a long
		/// </returns>
		/// <exception cref="ConfigConversionException">
		/// Thrown if converting configuration entry value to the requested type fails.
		/// </exception>
		long GetLong(string key, long defaultValue);

		/// <summary>
		/// Get the value of configuration indexed by the key as a short.
		/// e.g. "10" will give 10.
		/// </summary>
		/// <param name="key">
		/// name of key to get configuration value.
		/// </param>
		/// <returns>
		/// value of configuration indexed by the key as a short
		/// </returns>
		/// <exception cref="ConfigConversionException">
		/// Thrown if converting configuration entry value to the requested type fails.
		/// </exception>
		short GetShort(string key);

		/// <summary>
		/// Get the value of configuration indexed by the key as a short if it exists, else
		/// the provided default value.
		/// </summary>
		/// <param name="key">name of key to get configuration value.</param>
		/// <param name="defaultValue">Default value if value for the key is not present.</param>
		/// <returns>value of configuration indexed by the key as a short</returns>
		/// <exception cref="ConfigConversionException">Thrown if converting configuration entry value to the requested type fails.</exception>
		short GetShort(string key, short defaultValue);

		/// <summary>
		/// Return value for the key. If the value is not a string, it is converted
		/// to a string by calling toString on it.
		/// </summary>
		/// <param name="key">Key to get the value of configuration.</param>
		/// <returns>Value for key.</returns>
		String GetString(string key);

		/// <summary>
		/// Return value for the key. If the value is not a string, it is converted
		/// to a string by calling toString on it. If the key
		/// does not exist, return defaultValue.
		/// </summary>
		/// <param name="key">Key to get the value of configuration.</param>
		/// <param name="defaultValue">Default value if value for the key is not present.</param>
		/// <returns>Value for key if key is present else defaultValue.</returns>
		String GetString(string key, String defaultValue);

		#endregion //RetrieveValuesandDefaults

		#region GetEntries
		/// <summary>
		/// Returns the subset of this configuration identified by the prefix.
		/// </summary>
		/// <param name="prefix">Identifies the Item to be searched within the Configuration XML</param>
		/// <returns>
		/// The configuration holding the entries of the subset.
		/// </returns>
		IBaseImmutableConfiguration Subset(string prefix);
		#endregion //GetEntries

		#region Properties
		/// <summary>
		/// Returns the number of configuration entries.
		/// </summary>
		/// <returns>Returns the number of configuration entries.</returns>
		int Count { get; }

		/// <summary>
		/// Returns the module id to which this configuration belongs to,
		/// as provided in the CMS meta configuration.
		/// The Module ID must be unique in CMS environment.
		/// </summary>
		string ModuleID { get; set; }
		#endregion// Properties
	}
}
