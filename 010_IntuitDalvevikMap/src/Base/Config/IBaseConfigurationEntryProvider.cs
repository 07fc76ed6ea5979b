using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Base.Config
{
	///
	/// <summary>
	/// A provider of store and retrieve semantics for <see cref="IBaseConfiguration"/>;
	/// </summary>
	///
	public interface IBaseConfigurationEntryProvider
	{
		/// <summary>
		/// Configures or resets a configuration key to specified value. 
		/// </summary>
		/// <param name="key">Key that identifies a configuration</param>
		/// <param name="configValue">Specifies the object value to be associated with specified the key</param>
		void SetEntry(string key, object configValue);

		///
		/// <summary>
		/// Retrieves a config entry object from the configuration provider.
		/// Notice, the return type is an object. The caller need to codecast it into
		/// string. This is very useful for different data type configuration.
		/// </summary>
		///
		/// <param name="key">The key to retrieve the value from.</param>
		/// <returns>The value.</returns>
		///
		object GetEntry(string key);

		///
		/// <summary>
		/// Check to see if the given configuration provider is empty or not.
		/// </summary>
		///
		/// <returns>True if it's empty, false otherwise.</returns>
		///
		bool IsEmpty();

		/// <summary>
		/// Checks if the <see cref="IBaseConfiguration"/> contains the specified key.
		/// <param name="configKey">Key that identifies the configuration</param>
		/// </summary>
		/// <returns>Returns true if the specified key exists in <see cref="IBaseConfiguration"/>, returns false otherwise.</returns>
		bool ContainsKey(string configKey);
		/// <summary>
		/// Gets an enumeration of <see cref="IBaseConfiguration"/> key object.
		/// </summary>
		IEnumerable<string> Keys { get; }
		/// <summary>
		/// Gets a name-value pair of configuration entries. This method will ensure entries
		/// are instantiated before returning 
		/// </summary>
		Dictionary<string, object> ConfigurationEntries { get; }

		/// Gets an isolated instance of an <see cref="IBaseConfiguration"/> object.
		IBaseConfiguration Copy { get; }
	}
}
