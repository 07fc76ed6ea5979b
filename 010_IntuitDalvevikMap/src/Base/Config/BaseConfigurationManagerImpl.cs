using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Configuration;
using System.Text;

namespace Intuit.Dalvevik.Map.Base.Config
{
	public class BaseConfigurationManagerImpl : BaseConfigurationManager
	{
		private MetaConfig mMetaConfig;

		#region AbstractImplementation
		/// <summary>
		/// Initializes the Configuration Manager for the provided meta-configuration.
		/// </summary>
		/// <param name="metaConfigXml">App.Config - Key meta-configuration XML for configuration processor.</param>
		/// <param name="metaConfigConstants">Constants to be expanded in the meta-configuration.</param>
		/// <exception cref="ConfigInitException">Thrown if errors occur during processor initialization.</exception>
		protected override void Init(string metaConfigXml, IBaseImmutableConfiguration metaConfigConstants)
		{
			try
			{
				// The meta XML is taken from the first source present: an explicit value, then the
				// "SpcfMetaConfig" app config section, then the default app config file.
				if (metaConfigXml == null)
				{
					metaConfigXml = System.Configuration.ConfigurationManager.GetSection("SpcfMetaConfig") as string;
				}
				if (metaConfigXml == null)
				{
					string fileName = BaseConfigUtils.GetDefaultApplicationConfigurationFile();
					mMetaConfig = BaseMetaConfigUtils.GetMetaConfigFromAppConfigFile(fileName);
				}
				else
				{
					// Constants are expanded only on this path. The app config file path gets no
					// metaConfigConstants.
					mMetaConfig = DeserializeMetaConfig(metaConfigXml.Trim(), metaConfigConstants);
				}
				// Validate meta configuration because invalid values can't be caught by the MetaConfig class.
				mMetaConfig.Validate();
			}
			catch (ConfigModuleException e)
			{
				// Throw ConfigModuleException as is
				throw e;
			}
			catch (Exception e)
			{
				// Wrap any other errors in ConfigInitException
				StringBuilder thrownMessage = new StringBuilder("Unable to parse meta configuration xml: metaConfigXml=");
				thrownMessage.Append((metaConfigXml == null ? "<check the app config file>" : metaConfigXml));
				thrownMessage.Append(e.Message);
				if (e.InnerException != null)
				{
					thrownMessage.Append("; ");
					thrownMessage.Append(e.InnerException.Message);
				}
				throw new ConfigInitException(thrownMessage.ToString(), e);
			}
		}

		/// <summary> Gets the map of module ids to configuration providers.
		/// Each module can provide multiple configuration providers with an order.
		/// </summary>
		/// <returns>The Map of module ids to configuration providers.</returns>
		/// <exception cref="MetaConfigEntryInvalidException">Thrown if errors occur in the initializing providers.
		/// </exception>
		protected override BaseProviderMap Providers
		{
			// Every read builds a new map and new provider instances. The base class reads it
			// once, during creation.
			get
			{
				BaseProviderMap providerMap = null;
				try
				{
					providerMap = new BaseProviderMap();
					// Read and create map of providers to modules:
					foreach (Module aModule in mMetaConfig.Modules)
					{
						ParseModule(aModule, providerMap);
					}
				}
				catch (ConfigModuleException e)
				{
					// Throw ConfigModuleException as is
					throw e;
				}
				catch (Exception e)
				{
					// Wrap any other errors in MetaConfigEntryInvalidException
					StringBuilder msg = new StringBuilder("Unable to parse one or more modules in the meta configuration: ");
					msg.Append(e.Message);
					if (e.InnerException != null)
					{
						msg.Append("; ");
						msg.Append(e.InnerException.Message);
					}
					throw new MetaConfigEntryInvalidException(msg.ToString(), e);
				}
				return providerMap;
			}
		}

		/// <summary> Gets configuration constants.
		/// It loads all configs specified here and merges them into one.
		/// This ImmutableConfiguration will be available to use in load and store providers later on.
		/// </summary>
		/// <returns>Constants that might have been loaded.</returns>
		protected override IBaseImmutableConfiguration ConfigurationConstants
		{
			get
			{
				// Read constants from the meta configuration
				IList constants = mMetaConfig.Constants;
				// A null list and an empty list both give the shared Empty instance.
				if (constants == null || constants.Count == 0)
				{
					return BaseImmutableConfiguration.Empty;
				}
				int count = 0;
				BaseAggregateConfiguration config = new BaseAggregateConfiguration();
				foreach (Constant constant in constants)
				{
					var configProviders = constant.ConfigProviders;
					var noOfConfigProviders = configProviders.Count; //number of providers
					for (int nProviders = 0; nProviders <= noOfConfigProviders - 1; nProviders++)
					{
						// Instantiate each config provider and load the constants
						IBaseConfigurationProvider aConfigProvider = BaseConfigurationProviderFactory.GetConfigurationProvider(((ConfigProvider)configProviders[nProviders]));
						// Constant providers get null as their constants, so constants cannot
						// refer to other constants.
						IBaseConfiguration loadedConfig = aConfigProvider.Load(null);
						CheckForLazyLoad(aConfigProvider, loadedConfig, "Constants");
						config.AddConfiguration(loadedConfig);
						count++;
					}
				}
				// Constants entries with no providers leave count at 0, which also gives Empty.
				if (count == 0)
				{
					return BaseImmutableConfiguration.Empty;
				}
				return config.ToImmutable();
			}
		}

		private static void ParseModule(Module module, BaseProviderMap providerMap)
		{
			// Read and create map of providers to modules:
			int numProviders = module.ConfigProviders.Count;
			for (int i = 0; i < numProviders; i++)
			{
				IBaseConfigurationProvider aConfigProvider = BaseConfigurationProviderFactory.GetConfigurationProvider((ConfigProvider)module.ConfigProviders[i]);
				// Providers are added in meta-configuration order, and that order sets which
				// config is last, the one used for storing.
				providerMap.AddProvider(module.Id, aConfigProvider);
			}
		}
		#endregion //AbstractImplementation

		#region UtilMethods
		internal static MetaConfig DeserializeMetaConfig(string metaConfigXml, IBaseImmutableConfiguration metaConfigConstants)
		{
			MetaConfig mConfig = null;
			// Expand constants in the meta configuration
			if (metaConfigConstants != null)
			{
				string metaConfigXmlWithExpandedConstant = BaseConfigUtils.ExpandConstant(metaConfigConstants, metaConfigXml);
				// ExpandConstant returns null for any unknown $$m.name$$ reference.
				if (metaConfigXmlWithExpandedConstant == null)
				{
					throw new MetaConfigEntryInvalidException("Meta Configuration is having invalid constant reference(s)");
				}
				metaConfigXml = metaConfigXmlWithExpandedConstant;
			}
			// Deserialize the meta configuration
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(MetaConfig));
				serializer.UnknownElement += new System.Xml.Serialization.XmlElementEventHandler(BaseMetaConfigUtils.serializer_UnknownElement);
				serializer.UnknownAttribute += new System.Xml.Serialization.XmlAttributeEventHandler(BaseMetaConfigUtils.serializer_UnknownAttribute);
				using (TextReader reader = new StringReader(metaConfigXml))
				{
					mConfig = (MetaConfig)serializer.Deserialize(reader);
				}
			}
			catch (ConfigModuleException e)
			{
				// Throw ConfigModuleException as is
				throw e;
			}
			catch (Exception e)
			{
				string msg = e.Message;
				if (e.InnerException is MetaConfigEntryInvalidException)
				{
					msg = e.InnerException.Message;
				}
				// The inner message is used when an unknown element or attribute handler raised
				// it, so that reason comes first.
				throw new MetaConfigEntryInvalidException("Unable to deserialize meta configuration: " + msg, e);
			}
			return mConfig;
		}
		#endregion //UtilMethods

	}
}
