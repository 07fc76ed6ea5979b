using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Base.Config
{
    ///
    /// <summary>
    /// A model that defines an immutable configuration (read only configuration object). This 
    /// configuration model is to be used for reading in configuration data only. It does not
    /// require Store operations which may not be defined or make sense for a read-only configuration
    /// model.
    /// 
    /// Essential Elements
    /// 1) Typed Access API
    /// 2) Subset Creation
    ///
    /// Optional Elements
    /// 1) External Access API
    /// 
    /// </summary>
    ///
    public interface IBaseImmutableConfiguration
    {
        ///
        /// <summary>
        /// Returns a configuration for a specified configuration key. This Subset method does not take the
        /// configuration key but instead takes an XPath expression that is utilized in
        /// node selection that is translated into specified configuration.
        /// </summary>
        ///
        /// <param name="prefix">The configuration key.</param>
        ///
        /// <returns>The subset.</returns>
        ///
        IBaseImmutableConfiguration Subset(string prefix);

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// Is true if and only if this and all child objects are empty.
        /// </summary>
        /// <returns></returns>
        bool IsEmpty();

        /// <summary>
        /// Checks if this configuration contains the given key.
        /// </summary>
        /// 
        /// <param name="key">The configuration key.</param>
        /// 
        /// <returns>
        /// True if the configuration key exists; false otherwise.
        /// </returns>
        bool ContainsKey(string key);

        /// <summary>
        /// Configuration get boolean method.
        /// </summary>
        /// 
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        ///
        /// <returns>Returns the boolean value.</returns>
        bool GetBoolean(string key);

        ///
        /// <summary>
        /// Configuration get boolean method.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        /// <param name="defaultValue">If key does not exist return default value.</param>
        ///
        /// <returns>Returns the boolean value.</returns>
        ///
        bool GetBoolean(string key, bool defaultValue);

        ///
        /// <summary>
        /// Configuration get double method.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        ///
        /// <returns>Returns the double value.</returns>
        ///
        double GetDouble(string key);

        ///
        /// <summary>
        /// Configuration get double method.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        /// <param name="defaultValue">If key does not exist return default value.</param>
        ///
        /// <returns>Returns the double value.</returns>
        ///
        double GetDouble(string key, double defaultValue);

        ///
        /// <summary>
        /// Configuration get float value.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        ///
        /// <returns>Returns the float value.</returns>
        ///
        float GetFloat(string key);

        ///
        /// <summary>
        /// Configuration get float value.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        /// <param name="defaultValue">If key does not exist return default value.</param>
        ///
        /// <returns>Returns the float value.</returns>
        ///
        float GetFloat(string key, float defaultValue);

        ///
        /// <summary>
        /// Configuration get integer method.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        ///
        /// <returns>Returns the integer value.</returns>
        ///
        int GetInteger(string key);

        ///
        /// <summary>
        /// Configuration get integer method.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        /// <param name="defaultValue">If key does not exist return default value.</param>
        ///
        /// <returns>Returns the integer value.</returns>
        ///
        int GetInteger(string key, int defaultValue);

        ///
        /// <summary>
        /// Configuration get long method.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        ///
        /// <returns>Returns the long integer value.</returns>
        ///
        long GetLong(string key);

        ///
        /// <summary>
        /// Configuration get long method.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        /// <param name="defaultValue">If key does not exist return default value.</param>
        ///
        /// <returns>Returns the long integer value.</returns>
        ///
        long GetLong(string key, long defaultValue);

        /// <summary>
        /// Configuration get short method.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        ///
        /// <returns>Returns the short integer value.</returns>
        ///
        short GetShort(string key);

        ///
        /// <summary>
        /// Configuration get short method.
        /// </summary>
        ///
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        /// <param name="defaultValue">If key does not exist return default value.</param>
        ///
        /// <returns>Returns the short integer value.</returns>
        ///
        short GetShort(string key, short defaultValue);

        /// <summary>
        /// Configuration get string method.
        /// </summary>
        /// 
        /// <param name="key">Key that identifies the configuration</param>
        /// <returns>Returns the string value of specified key</returns>
        string GetString(string key);

        /// <summary>
        /// Configuration get string method.
        /// </summary>
        /// 
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        /// 
        /// <param name="defaultValue">If key does not exist return default value.</param>
        /// 
        /// <returns>Returns the string value.</returns>
        string GetString(string key, string defaultValue);

        /// <summary>
        /// Configuration get object method.
        /// </summary>
        /// 
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        /// 
        /// <returns>Returns the object value.</returns>
        object GetEntry(string key);

        /// <summary>
        /// Configuration get object method.
        /// </summary>
        /// 
        /// <param name="key">key is the configuration key to retrieve the configuration
        /// entry from.</param>
        /// <param name="defaultValue">If key does not exist return default value.</param>
        /// 
        /// <returns>Returns the object value.</returns>
        object GetEntry(string key, object defaultValue);

        /// <summary>
        /// Gets an enumeration of <see cref="IBaseConfiguration"/> key object.
        /// </summary>
        IEnumerable<string> Keys { get; }
        /// <summary>
        /// Gets a dictionary of <see cref="IBaseImmutableConfiguration"/> name/value pairs
        /// </summary>
        Dictionary<string, object> ConfigurationEntries { get; }

        /// <summary>
        /// Gets a count of the <see cref="IBaseConfiguration"/> name/value pairs
        /// </summary>
        int Count { get;}

        /// <summary>
        /// Module ID getter/setter
        /// </summary>
        string ModuleID { set; get; }
    }
}
