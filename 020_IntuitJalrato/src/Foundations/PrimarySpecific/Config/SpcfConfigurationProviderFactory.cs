using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Schema;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.Config;
namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config {
	/// <summary>
	/// A factory class that is used to instantiate configuration providers.
	/// </summary>
	/// <since>2.0.0.0</since>
	internal class SpcfConfigurationProviderFactory {
		/// <summary>
		/// Obtains an instance of {@link ISpcfConfigurationProvider}.
		/// </summary>
		/// <param name="configProvider">
		///		An instance of {@link MetaData.ConfigProvider} that contains information about 
		///		an {@link ISpcfConfigurationProvider}. It is obtained from the meta configuration system.
		/// </param>
		/// <returns>
		///		An instance of {@link ISpcfConfigurationProvider} that is configured according to the information
		///		specified in the <see cref="MetaData.ConfigProvider"/>.
		/// </returns>
		/// <exception cref="SpcfUnsupportedOperationException">
		///		thrown if the type of the configuration provider is not supported.
		/// </exception>
		/// <exception cref="SpcfConfigInitException">
		///		thrown if the instantiation of the configuration provider failed.
		/// </exception>
		public static ISpcfConfigurationProvider GetConfigurationProvider(MetaData.ConfigProvider configProvider) 
		{
			// Each branch tests the concrete metadata type, so a subtype of one of these metadata
			// classes is routed to the first branch it matches. A null configProvider fails none
			// of the tests and reaches the throw below.
			if (configProvider is MetaData.XmlConfigProvider) {
				return SpcfXmlConfigurationProviderFactory.getProvider((MetaData.XmlConfigProvider) configProvider);
			} else if (configProvider is MetaData.StringResourceConfigProvider) {
				return SpcfStringResourceConfigurationProviderFactory.getProvider((MetaData.StringResourceConfigProvider) configProvider);
			} else if (configProvider is MetaData.CustomConfigProvider) {
				return SpcfCustomConfigurationProviderFactory.getProvider((MetaData.CustomConfigProvider) configProvider);
			}

			// Any metadata type not matched above ends here. A null configProvider raises
			// NullReferenceException on GetType() instead of this exception.
			throw new SpcfUnsupportedOperationException("The configuration provider '" + configProvider.GetType().FullName + "' is currently not supported");
		}


		/// <summary>
		/// Builds the base property map shared by every provider kind. 'optional' is always
		/// present, followed by each meta property in list order.
		/// </summary>
		private static SpcfMap<string, object> GetPropertyMap(MetaData.ConfigProvider configProvider) 
		{
			System.Collections.IList properties = configProvider.Properties;
			int size = properties.Count;
			// The capacity is size + 1 to leave room for the 'optional' entry added ahead of the
			// list.
			SpcfMap<string, object> retval = new Intuit.Jalrato.Foundations.PortabilitySpecific.Collections.SpcfHashMapImpl<string, object>(size + 1);

			// This is added first, so a meta property that is also named "optional" is added again
			// on the same key. What happens then depends on how SpcfMap.Add treats duplicates.
			retval.Add("optional", configProvider.Optional); // add the 'optional' attribute as a property, too.
			for (int i=0; i<size; i++) {
				// This cast assumes every element of Properties is a MetaData.Property. Any other
				// element throws InvalidCastException here.
				MetaData.Property property = (MetaData.Property) properties[i];
				retval.Add(property.Name, property.Value);
			}
			return retval;
		}


		/// <summary>
		///		Helper method for instantiating and initializing configuration provider.
		/// </summary>
		/// <param name="typeName"> Fully qualified name of the configuration provider to instantiate. The type can be
		///		an assembly qualified type name, or just a fully qualified type name if the provider is in the same
		///		assmebly where {@link ISpcfConfigurationProvider} resides.
		///	</param>
		/// <param name="properties">
		///		A map that contains key-value pair for all custom properties that should be passed on to the provider
		///		instance.
		///	</param>
		/// <returns>
		///		An instance of the provider type.
		/// </returns>
		/// <exception cref="SpcfArgumentNullException">
		///		thrown if any of the specified parameter is null or blank / empty.
		/// </exception>
		/// <exception cref="SpcfConfigInitException">
		///		thrown if the instantiation of the configuration provider failed.
		/// </exception>
		private static ISpcfConfigurationProvider CreateAndInitializeConfigProvider(string typeName, SpcfMap<string, object> properties) 
		{
			// A blank type name is rejected before any reflection is attempted.
			SpcfParamValidator.CheckIsNotNullOrEmptyString(typeName, "typeName");
			SpcfParamValidator.CheckIsNotNull(properties, "properties");

			ISpcfConfigurationProvider retVal = null;

			try {
				// Load the provider type
				Type configProviderType = Type.GetType(typeName);
				// Type.GetType returns null instead of throwing when the type cannot be found. A
				// name that is not assembly-qualified only resolves against the calling assembly
				// and mscorlib.
				if (configProviderType == null) {
					string errorMsg = string.Format("Unable to load configuration provider Type: {0}.  Please make sure that the type name is either a full type name or assembly qualified name.", typeName);
					throw new SpcfMetaConfigEntryInvalidException(errorMsg);
				}

				// Instantiate the provider type
				ConstructorInfo defaultConstructor = configProviderType.GetConstructor(Type.EmptyTypes); 
				// Only a public parameterless constructor is accepted, because providers receive
				// all of their settings through Init.
				if (defaultConstructor == null) {
					string errorMsg = string.Format("The type \"{0}\" does not have a public constructor with no arguments", typeName);
					throw new SpcfMetaConfigEntryInvalidException(errorMsg);
				}

				// The 'as' cast turns a constructed object of an unrelated type into null, which
				// is caught just below. The instance has already been created by that point.
				retVal = defaultConstructor.Invoke(null) as ISpcfConfigurationProvider;
				if (retVal == null) {
					string errorMsg = string.Format("The type \"{0}\" does not implement {1}", typeName, typeof(ISpcfConfigurationProvider).FullName);
					throw new SpcfMetaConfigEntryInvalidException(errorMsg);
				}

				// check if the 'Init' method taking a string-keyed map exists
				Type instanceType = retVal.GetType();
				string methodName = "Init";
				Type[] paramTypes = new Type[] {typeof(SpcfMap<string, object>)};
				// A provider that declares Init with a string-keyed map is called directly through
				// the interface.
				if (instanceType.GetMethod(methodName, paramTypes) != null) {
					retVal.Init(properties);
				} else {
					// otherwise use the 'Init' method taking an object-keyed map
					SpcfMap<object, object> propertyMap = new PortabilitySpecific.Collections.SpcfHashMapImpl<object, object>(properties.Size + 1);
					// The fallback copies every string key into an object-keyed map, for providers
					// whose Init only takes SpcfMap<object, object>.
					ISpcfIterator<SpcfPair<string, object>> iterator = properties.Iterator;
					while (iterator.HasNext()) {
						SpcfPair<string, object> propity = iterator.Next();
						propertyMap.Add(propity.KeyItem, propity.ValueItem);
					}

					// If the type has no Init overload with this signature either, GetMethod
					// returns null. The resulting NullReferenceException is caught by the general
					// handler below.
					instanceType.GetMethod("Init", new Type[] { typeof(Intuit.Jalrato.Foundations.Portability.Collections.SpcfMap<object, object>) }).Invoke(retVal, new object[] { propertyMap });	
				}
				
			}
			catch (SpcfConfigProviderException ex) 
			{
				// Provider-specific failures are wrapped with the type name so the log shows which
				// provider failed.
				StringBuilder buff = new StringBuilder("Unable to initialize configuration provider. Type=");
				buff.Append(typeName);
				buff.Append(", error=");
				buff.Append(ex.Message);

				throw new SpcfConfigInitException(buff.ToString(), ex);
			}
			catch (SpcfConfigModuleException ex) 
			{
				// Config module exceptions, including those thrown above for a bad type, pass
				// through unwrapped. Rethrowing with 'throw ex' resets their stack trace to this
				// point.
				throw ex;
			}
			catch (Exception ex) {
				// Everything else, such as reflection errors, constructor failures or a missing
				// Init, becomes SpcfConfigInitException.
				StringBuilder buff = new StringBuilder("Unable to instantiate configuration provider. Type=");
				buff.Append(typeName);
				buff.Append(", error=");
				buff.Append(ex.Message);

				throw new SpcfConfigInitException(buff.ToString(), ex);
			}

			return retVal;
		}

		#region SpcfXmlConfigurationProviderFactory

		/// <summary>
		///		A factory for instantiating a <see cref="SpcfXmlConfigurationProvider"/> instance.
		/// </summary>
		private class SpcfXmlConfigurationProviderFactory 
		{
			/// <summary>
			///		Creates an instance of <see cref="SpcfXmlConfigurationProvider"/> based on the on the specified
			///		configuration metadata.
			/// </summary>
			internal static ISpcfConfigurationProvider getProvider(MetaData.XmlConfigProvider xmlMeta) 
			{
				// The XML-specific keys are added after the generic properties. Their names must
				// match what SpcfAbstractXmlConfigurationProvider.Init reads.
				SpcfMap<string, object> map = GetPropertyMap(xmlMeta);
				map.Add("file", xmlMeta.File);
				map.Add("returnCopy", xmlMeta.ReturnCopy);
				map.Add("embedded", xmlMeta.Embedded);
				map.Add("embeddedAssembly", xmlMeta.EmbeddedAssembly);

				// 'node' is added only when non-blank, so the provider treats a missing node as
				// "use the document root".
				if (!SpcfConfigUtils.IsStringBlank(xmlMeta.Node)) {
					map.Add("node", xmlMeta.Node);
				}

				return CreateAndInitializeConfigProvider(xmlMeta.ProviderType, map);
			}
		}

		#endregion SpcfXmlConfigurationProviderFactory



		#region SpcfStringResourceConfigurationProviderFactory

		/// <summary>
		///		A factory for instantiating a <see cref="SpcfStringResourceConfigurationProvider"/> instance.
		/// </summary>
		private class SpcfStringResourceConfigurationProviderFactory 
		{
			/// <summary>
			///		Creates an instance of <see cref="SpcfStringResourceConfigurationProvider"/> based on the on the specified
			///		configuration metadata.
			/// </summary>
			internal static ISpcfConfigurationProvider getProvider(MetaData.StringResourceConfigProvider xmlMeta) 
			{
				// These keys are consumed by the string resource provider's Init.
				SpcfMap<string, object> map = GetPropertyMap(xmlMeta);
				map.Add("resourceName", xmlMeta.ResourceName);
				map.Add("resourceAssembly", xmlMeta.ResourceAssembly);
				map.Add("culture", xmlMeta.Culture);
				map.Add("returnCopy", xmlMeta.ReturnCopy);

				return CreateAndInitializeConfigProvider(xmlMeta.ProviderType, map);
			}
		}

		#endregion SpcfStringResourceConfigurationProviderFactory




		#region SpcfCustomConfigurationProviderFactory

		/// <summary>
		///		A factory for instantiating a <see cref="Intuit.Spc.Foundations.PrimarySpecific.Config.Custom.SpcfCustomConfigurationProvider"/> instance.
		/// </summary>
		private class SpcfCustomConfigurationProviderFactory 
		{
			/// <summary>
			///		Creates an instance of <see cref="Intuit.Spc.Foundations.PrimarySpecific.Config.Custom.SpcfCustomConfigurationProvider"/> 
			///		based on the on the specified configuration metadata.
			/// </summary>
			internal static ISpcfConfigurationProvider getProvider(MetaData.CustomConfigProvider meta) 
			{
				// Custom providers get only the generic properties plus 'returnCopy'.
				SpcfMap<string, object> map = GetPropertyMap(meta);
				map.Add("returnCopy", meta.ReturnCopy);

				return CreateAndInitializeConfigProvider(meta.ProviderType, map);
			}
		}
		#endregion SpcfCustomConfigurationProviderFactory
	}
}
