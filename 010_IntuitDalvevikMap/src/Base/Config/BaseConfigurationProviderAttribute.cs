namespace Intuit.Dalvevik.Map.Base.Config
{
	/// <summary>
	/// Constants used in custom or <see cref="ConfigProvider"/> elements.
	/// </summary>
	public static class BaseConfigurationProviderAttribute
	{
		/// <summary>
		/// Defines the name of the <see cref="ConfigProvider"/> class that implements the <see cref="IBaseConfigurationProvider"/> interface.
		/// If the optional type attribute is not provided, a default provider is used.
		/// </summary>
		public const string ProviderClass = "providerClass";
		/// <summary>
		/// Defines if an optional configuration provider. An optional configuration provider doesn't need a fileName or nodePath to instantiate a configuration.
		/// </summary>
		public const string Optional = "optional";

		/// <summary>
		/// Defines the name of the file to read the configuration from.
		/// </summary>
		public const string File = "file";

		/// <summary>
		/// Defines the node to read content from.
		/// </summary>
		public const string Node = "node";


		/// <summary>
		/// Gets or sets whether workaround for file parameters is used
		/// </summary>
		public const string UseClasspath = "useClasspath";

		/// <summary>
		/// Gets or sets whether to load file from embedded resource or not 
		/// </summary>
		public const string Embedded = "embedded";

		/// <summary>
		/// Gets or sets name of assembly to load embedded resource from
		/// </summary>
		public const string EmbeddedAssembly = "embeddedAssembly";

		/// <summary>
		/// Defines the configuration as can not be altered.
		/// </summary>
		public const string WriteProtected = "writeProtected";
		/// <summary>
		/// Defines the configuration as always returning a copy of itself. Coupled with Write Protection it will return a readonly version of the configurations.
		/// </summary>
		public const string ReturnCopy = "returnCopy";
		/// <summary>
		/// Defines the embedded resource name. This only applies to <see cref="EmbeddedResourceProvider"/>.
		/// </summary>
		public const string ResourceName = "resourceName";
		/// <summary>
		/// Defines the embedded resource assembly. This is an optional configuration attribute that only applies to <see cref="EmbeddedResourceProvider"/>
		/// </summary>
		/// <remarks>When using this optional attribute, make sure that your containing assembly contains a reference to where the resource should be.
		/// Also, the resource should be an embedded resource instead of part of a satellite assembly.
		/// </remarks>
		public const string ResourceAssembly = "resourceAssembly";

		/// <summary>
		/// Defines the culture of the satellite resource to load, the value of this attribute is expected to follow .NET guidelines on naming cultures (for example 'en-US').
		/// If the value of this attribute is not set or is 'Invariant Culture' then the default culture for the environment is used.
		/// </summary>
		/// <remarks>This is an optional configuration attribute that only applies to <see cref="EmbeddedResourceProvider"/></remarks>
		public const string Culture = "culture";
	}
}
