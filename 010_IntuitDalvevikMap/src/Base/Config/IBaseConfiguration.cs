namespace Intuit.Dalvevik.Map.Base.Config
{
	/// <summary>
	/// The configuration model that defines writeable configuration. Operations available are substantially similar to <see cref="IBaseImmutableConfiguration"/>
	/// </summary>
	public interface IBaseConfiguration : IBaseImmutableConfiguration
	{
		/// <summary>
		/// Converts a writable configuration instance to a read only instance.
		/// </summary>
		/// <returns>A read only instance of this current configuration</returns>
		IBaseImmutableConfiguration ToImmutable();
		/// <summary>
		/// Gets an isolated instance of an <see cref="IBaseConfiguration"/> object.
		/// </summary>
		IBaseConfiguration Copy { get; }
		/// <summary>
		/// Adds the value of the key to the configuration.
		/// </summary>
		/// <param name="key">Key of the value to add</param>
		/// <param name="configValue">Value to add to the configuration</param>
		void SetEntry(string key, object configValue);

		/// <summary>
		/// Sets a configuration entry.
		/// </summary>
		/// <param name="key">The key to set the value to.</param>
		/// <param name="configValue">Value of the key</param>
		void SetBoolean(string key, bool configValue);

		/// <summary>
		/// Sets a configuration entry.
		/// </summary>
		/// <param name="key">The key to set the value to.</param>
		/// <param name="configValue">Value of the key</param>
		void SetDouble(string key, double configValue);

		/// <summary>
		/// Sets a configuration entry.
		/// </summary>
		/// <param name="key">The key to set the value to.</param>
		/// <param name="configValue">Value of the key</param>
		void SetFloat(string key, float configValue);

		/// <summary>
		/// Sets a configuration entry.
		/// </summary>
		/// <param name="key">The key to set the value to.</param>
		/// <param name="configValue">Value of the key</param>
		void SetInteger(string key, int configValue);

		/// <summary>
		/// Sets a configuration entry.
		/// </summary>
		/// <param name="key">The key to set the value to.</param>
		/// <param name="configValue">Value of the key</param>
		void SetLong(string key, long configValue);

		/// <summary>
		/// Sets a configuration entry.
		/// </summary>
		/// <param name="key">The key to set the value to.</param>
		/// <param name="configValue">Value of the key</param>
		void SetShort(string key, short configValue);

		/// <summary>
		/// Sets a configuration entry.
		/// </summary>
		/// <param name="key">The key to set the value to.</param>
		/// <param name="configValue">Value of the key</param>
		void SetString(string key, string configValue);

		/// <summary>
		/// Gets the value of <see cref="BaseConfigurationProviderAttribute.File"/> attribute.
		/// </summary>
		string XmlFilePathProperty { get; }
	}

	/// <summary>
	/// When a user wants explicit delay initialization of configuration,
	/// they should maintain an instance of the IBaseLazyConfiguration. This instance
	/// helps to get access to the underlying configuration provider, cache the 
	/// configuration, and reconstruct the configuration.
	/// </summary>
	public interface IBaseLazyConfiguration
	{
		/// <summary>
		/// Gets or sets a configuration provider instance. 
		/// </summary>
		IBaseConfigurationProvider ConfigurationProvider { get; set; }
	}
}
