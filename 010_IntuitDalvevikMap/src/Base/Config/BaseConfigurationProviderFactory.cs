using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Intuit.Dalvevik.Map.Base.Config
{
	[System.ComponentModel.Localizable(false)]
	public class BaseConfigurationProviderFactory
	{
		public static IBaseConfigurationProvider GetConfigurationProvider(ConfigProvider configProvider)
		{
			// Try cast this object to a XmlConfigProvider and then return getProvider
			if(configProvider is XmlConfigProvider)
			{
				return BaseXmlConfigurationProviderFactory.getProvider((XmlConfigProvider) configProvider);
			}

				// Try cast this object to a CustomConfigProvider and then return getProvider
			else if(configProvider is CustomConfigProvider)
			{
				return BaseCustomConfigurationProviderFactory.getProvider((CustomConfigProvider) configProvider);
			}

				// Throw an exception if neither classes can be instantiated
			else{
				throw new InvalidOperationException("The configuration provider '" +
				                                    configProvider.GetType().FullName +
				                                    "' is currently not supported");
			}
		}

		// Builds the property map holding the "optional" flag and all properties of the provider
		private static Dictionary<string, object> GetPropertyMap(ConfigProvider configProvider)
		{
			IList properties = configProvider.Properties;
			int numProperties = properties.Count;
			Dictionary<string, object> cfgMap = new Dictionary<string, object>(numProperties + 1);
			//Set optional from meta configuration even if default because the CP might need to know its value during init.
			cfgMap.Add("optional", configProvider.Optional);
			for (int i = 0; i < numProperties; i++)
			{
				Property property = (Property)properties[i];
				cfgMap.Add(property.Name, property.Value);
			}
			return cfgMap;
		}

		// Creates a provider of the given type and initializes it with the given properties.
		private static IBaseConfigurationProvider CreateAndInitializeConfigProvider(String typeName, Dictionary<string, object> properties)
		{
			if (typeName == null || typeName.Length == 0)
			{
				throw new ArgumentNullException("typeName");
			}
			if (properties == null)
			{
				//properties can be empty for some provider types.
				throw new ArgumentNullException("properties");
			}

			IBaseConfigurationProvider provider = null;
			try
			{
				// Type.GetType without an assembly-qualified name only searches the calling
				// assembly and mscorlib.
				Type providerType = Type.GetType(typeName);

				if (providerType == null)
				{
					throw new MetaConfigEntryInvalidException(string.Format("Unable to load configuration provider Type: {0}.  Please make sure that the type name is either a full type name or assembly qualified name.", typeName));
				}

				ConstructorInfo constructor = providerType.GetConstructor(Type.EmptyTypes);
				if (constructor == null)
				{
					throw new MetaConfigEntryInvalidException(string.Format("The type \"{0}\" does not have a public constructor with no arguments", typeName));
				}

				object instance = constructor.Invoke((object[])null);
				provider = instance as IBaseConfigurationProvider;
				if (provider == null)
				{
					throw new MetaConfigEntryInvalidException(string.Format("The type \"{0}\" does not implement {1}",
					                                                     typeName,
					                                                     typeof(IBaseConfigurationProvider).FullName));
				}

				// use the "Init" method taking a string keyed dictionary if there is one
				if (provider.GetType().GetMethod("Init", new Type[] { typeof(Dictionary<string, object>) }) != null)
				{
					provider.Init(properties);
				}
				else
				{
					Dictionary<object, object> allPropertiesInit = new Dictionary<object, object>(properties.Count + 1);
					foreach (KeyValuePair<string, object> entry in properties)
					{
						allPropertiesInit.Add(entry.Key, entry.Value);
					}
					provider.GetType().GetMethod("Init", new Type[] { typeof(Dictionary<object,object>) }).Invoke(provider,new object[] { allPropertiesInit });
				}
			}
			catch (ConfigProviderException e)
			{
				// Wrap provider initialization errors in ConfigInitException
				StringBuilder thrownException = new StringBuilder("Unable to initialize configuration provider. Type=");
				thrownException.Append(typeName);
				thrownException.Append(", error=");
				thrownException.Append(e.Message);
				throw new ConfigInitException(thrownException.ToString(), e);
			}
			catch (ConfigModuleException e)
			{
				// Throw ConfigModuleException as is
				throw e;
			}
			catch (Exception e)
			{
				// Wrap any other errors in ConfigInitException
				StringBuilder sb = new StringBuilder("Unable to instantiate configuration provider. Type=");
				sb.Append(typeName);
				sb.Append(", error=");
				sb.Append(e.Message);
				throw new ConfigInitException(sb.ToString(), e);
			}
			return provider;
		}


		//Class for creating BaseXmlConfigurationProviderFactory
		private class BaseXmlConfigurationProviderFactory
		{
			/// <returns>XmlConfigurationProvider</returns>
			internal static IBaseConfigurationProvider getProvider(XmlConfigProvider xmlMeta)
			{
				Dictionary<string, object> cfgMap = BaseConfigurationProviderFactory.GetPropertyMap(xmlMeta);
				// These keys are added after the user properties, so a property with any of these
				// names makes Add throw.
				cfgMap.Add("file", xmlMeta.File);
				cfgMap.Add("returnCopy", xmlMeta.ReturnCopy);
				cfgMap.Add("embedded", xmlMeta.Embedded);
				cfgMap.Add("embeddedAssembly", xmlMeta.EmbeddedAssembly);
				if (!BaseConfigUtils.IsStringBlank(xmlMeta.Node))
				{
					cfgMap.Add("node", xmlMeta.Node);
				}
				return BaseConfigurationProviderFactory.CreateAndInitializeConfigProvider(xmlMeta.ProviderType, cfgMap);
			}
		}

		//Class for creating BaseCustomConfigurationProviderFactory
		private class BaseCustomConfigurationProviderFactory
		{
			internal static IBaseConfigurationProvider getProvider(CustomConfigProvider meta)
			{
				Dictionary<string, object> cfgMap = BaseConfigurationProviderFactory.GetPropertyMap(meta);
				cfgMap.Add("returnCopy", meta.ReturnCopy);

				return BaseConfigurationProviderFactory.CreateAndInitializeConfigProvider(meta.ProviderType, cfgMap);
			}
		}
	}
}
