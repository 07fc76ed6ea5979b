using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Base.Config
{
	///
	/// <summary>
	/// The model that defines a configuration provider. A configuration provider
	/// encompasses all the access control of using a configuration. Concrete 
	/// classes that implement IBaseConfigurationProvider are themselves entities
	/// or give hinges to entities in <see cref="IBaseConfiguration"/> and its derivations.
	/// </summary>
	///
	public interface IBaseConfigurationProvider
	{
		/// <summary>
		/// Initializes a configuration provider instance with specified parameters as <see href="System.Dictionary"/>.
		/// </summary>
		/// <param name="properties">Configuration provider properties</param>
		void Init(Dictionary<string, object> properties);
		/// <summary>
		/// Loads configuration specified by this provider
		/// </summary>
		/// <param name="configConstants">Provides access to unresolved constants required by this configuration provider.</param>
		/// <returns></returns>
		IBaseConfiguration Load(IBaseImmutableConfiguration configConstants);
		///
		/// <summary>
		/// Stores the supplied config entry into this configuration provider.
		/// </summary>
		///
		/// <param name="config">The configuration.</param>
		///
		void Store(IBaseConfiguration config);

		///
		/// <summary>
		/// Returns a value that indicates whether the configuration provider is read only or not.
		/// </summary>
		///
		/// <returns>true if readonly, false if not.</returns>
		///
		bool Readonly { get; }

		/// <summary>
		/// Gets a value that indiciates whether this  <see cref="IBaseConfigurationProvider"/> requires return <see cref="IBaseImmutableConfiguration"/> always as a copy.
		/// </summary>
		bool ReturnCopyRequired { get; }
	}
}
