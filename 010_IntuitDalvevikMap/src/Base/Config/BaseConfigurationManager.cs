using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace Intuit.Dalvevik.Map.Base.Config
{
	[System.ComponentModel.Localizable(false)]
	public abstract class BaseConfigurationManager
	{
		/// <summary>
		/// Instance of BaseConfigurationManager (uses singleton pattern)
		/// </summary>
		private static volatile BaseConfigurationManager sInstance = null;
		/// <summary>
		/// Known const values.
		/// </summary>
		private static IBaseImmutableConfiguration sConstants = null;
		/// <summary>
		/// Meta configuration xml.
		/// </summary>
		private static string sMetaConfigurationXml = null;
		/// <summary>
		/// Meta configuration Constants.
		/// </summary>
		private static IBaseImmutableConfiguration sMetaConfigurationConstants = null;
		/// <summary>
		/// Map of module ids to configuration providers.
		/// </summary>
		private static BaseProviderMap sProviderMap = null;
		/// <summary>
		/// Max allowed size of a configuration xml file on disk.
		/// If a config file is bigger than this value
		/// the config loading will fail and throw ConfigFileTooBigException at run time.
		/// </summary>
		public const int OVERALL_FILE_SIZE_LIMIT = 1048576; // 1M
		/// <summary>
		/// Synchronization Object
		/// </summary>
		private static readonly string SyncObj = string.Copy("BaseConfigurationManager-Sync-Object");
		/// <summary>
		/// Cache of loaded configurations by module id.
		/// </summary>
		private readonly Dictionary<string, IBaseConfiguration> ConfigurationCache = new Dictionary<string, IBaseConfiguration>();

		protected BaseConfigurationManager()
		{
		}

		#region PublicMembers
		/// <summary>
		/// Gets the singleton instance of the configuration manager.
		/// </summary>
		/// <returns>The instance, or null if it could not be created.
		/// </returns>
		public static BaseConfigurationManager TryGetInstance()
		{
			// The unlocked check skips the lock once the instance exists. The field is volatile,
			// so a reader that sees a non-null reference also sees a fully built manager.
			if (sInstance == null)
			{
				lock (SyncObj)
				{
					// This is checked again under the lock because another thread may have created
					// the instance while this one waited.
					if (sInstance == null)
					{
						// With false, any init failure gives null, and the next call tries again.
						// The Instance property rethrows instead.
						sInstance = CreateInstance(false);
					}
				}
			}
			return sInstance;
		}


		/// <summary>
		/// This method is used to create the singleton object.
		/// </summary>
		/// <returns>Singleton instance of configuration object.</returns>
		private static BaseConfigurationManager CreateInstance(bool reThrowExceptions)
		{
			BaseConfigurationManager baseCM = null;
			try
			{
				// Initialize and set up the configuration management environment for consumers
				baseCM = new BaseConfigurationManagerImpl();
				// Init must run before ConfigurationConstants and Providers are read, because both
				// read the meta configuration that Init parses.
				baseCM.Init(sMetaConfigurationXml, sMetaConfigurationConstants);
				// Get out the constants so they are accessible
				sConstants = baseCM.ConfigurationConstants;
				// Get out the provider map ready for use
				sProviderMap = baseCM.Providers;
			}
			catch (ConfigModuleException)
			{
				// Throw ConfigModuleException as is
				if (reThrowExceptions) 
				{ 
					throw; 
				}
				// Ignore if we don't want to throw exception
				return null;
			}
			catch (Exception e)
			{
				// Wrap any other errors
				if (reThrowExceptions)
				{
					throw new ConfigInitException("Unable to create and initialize a configuration manager instance: "+ e.ToString(), e);
				}
				// Ignore if we don't want to throw exception
				return null;
			}
			return baseCM;
		}

		public virtual bool HasModuleId(string moduleId)
		{
			if (moduleId == null)
			{
				throw new ArgumentNullException("moduleId");
			}
			// This relies on sProviderMap, which CreateInstance sets. Creation also replaces the
			// static map and constants.
			return sProviderMap.HasProvider(moduleId);
		}

		public virtual IBaseConfiguration GetConfiguration(String moduleId)
		{
			CheckModuleIdExists(moduleId);

			IBaseConfiguration retObj = null;
			try
			{
				IBaseConfiguration cachedIBaseConfiguration = null;
				// A key with a null value is treated the same as a missing key, and the module is
				// loaded again.
				lock (ConfigurationCache)
				{
					if (ConfigurationCache.ContainsKey(moduleId))
					{
						cachedIBaseConfiguration = ConfigurationCache[moduleId];
					}
				}
				if (cachedIBaseConfiguration == null)
				{
					cachedIBaseConfiguration = LoadAndCache(moduleId);
				}
				// Callers always get a fresh aggregate, never the cached one. Writing to it only
				// touches the underlying configs that were copied.
				retObj = CreateAggregateConfiguration(cachedIBaseConfiguration);
			}
			catch (ConfigModuleException)
			{
				// This means BCM itself had a problem.
				// Throw ConfigModuleException as is
				throw;
			}
			catch (Exception e)
			{
				// This is to catch ranetime error in any configuration provider
				StringBuilder sb = new StringBuilder("An unexpected error occurred while trying to get configuration for moduleId=");
				sb.Append(moduleId);
				sb.Append(", error=");
				sb.Append(e.ToString());
				throw new ProviderLoadException(sb.ToString(), e);
			}
			return retObj;
		}

		/// <summary>
		/// This method creates a new Aggregate configuration object comprised of cloned instances of all underlying configuration objects.
		/// </summary>
		/// <param name="cachedIBaseConfiguration"> Aggregate of the cached configurations of a module. </param>
		/// <returns> IBaseConfiguration which can be used for read/write purpose. </returns>
		private IBaseConfiguration CreateAggregateConfiguration(IBaseConfiguration cachedIBaseConfiguration)
		{
			IBaseConfiguration aggregateCopy = new BaseAggregateConfiguration();
			List<IBaseConfiguration> configList = ((BaseAggregateConfiguration)cachedIBaseConfiguration).ConfigurationList;
			int numConfigs = configList.Count;
			for (int i = 0; i < numConfigs; i++)
			{
				BaseCachedConfiguration cachedConfig = (BaseCachedConfiguration)configList[i];
				IBaseConfiguration singleConfig = cachedConfig.Configuration;
				// Lazy configurations are never copied, even when the provider asks for copies, so
				// they are shared with the cache.
				if (cachedConfig.ConfigurationProvider.ReturnCopyRequired && singleConfig is IBaseLazyConfiguration == false)
				{
					IBaseConfiguration copiedConfig = singleConfig.Copy; //should be cloned object from cachedIBaseConfiguration
					if (copiedConfig is IBaseLazyConfiguration)
					{
						((IBaseLazyConfiguration)copiedConfig).ConfigurationProvider = cachedConfig.ConfigurationProvider;
					}
					// The cloned object may not have moduleId so set it explicitely
					copiedConfig.ModuleID = singleConfig.ModuleID;
					((BaseAggregateConfiguration)aggregateCopy).AddConfiguration(copiedConfig);
				}
				else
				{
					((BaseAggregateConfiguration)aggregateCopy).AddConfiguration(singleConfig);
				}
			}
			return aggregateCopy;
		}

		public virtual void StoreConfiguration(String moduleId, IBaseConfiguration config)
		{
			if (config == null)
			{
				throw new ArgumentNullException("config");
			}

			CheckModuleIdExists(moduleId);

			try
			{
				// The save happens first, and then the module is loaded again from its providers.
				// The cache therefore holds what was persisted, not the caller's object.
				StoreLastConfiguration(moduleId, config);
				// The result of this call is discarded. It only reads the cache.
				GetCachedConfiguration(moduleId);
				LoadAndCache(moduleId);
			}
			catch (ConfigModuleException)
			{
				// Throw ConfigModuleException as is
				throw;
			}
			catch (System.IO.IOException ex)
			{
				Logger.Instance().Error(ex);
				StringBuilder sb = new StringBuilder();

				// Only sharing violations are recognised, by matching the message text. Any other
				// IOException is wrapped as ProviderUpdateException without the process details.
				if (!string.IsNullOrEmpty(ex.Message) && ex.Message.Contains("used by another process"))
				{
					sb.Append(ex.Message);
					List<System.Diagnostics.Process> lstProcesses = null;
					//check for saving of XmlConfiguration type.
					BaseAggregateConfiguration baseAggConfig = config as BaseAggregateConfiguration;
					if (baseAggConfig == null)
					{
						baseAggConfig = new BaseAggregateConfiguration();
					}
					List<IBaseConfiguration> configurationList = baseAggConfig.ConfigurationList;
					int configurationListCounter = configurationList.Count;
					for (int i = 0; i < configurationListCounter; i++)
					{
						IBaseConfiguration varIBaseConfiguration = configurationList[i];
						// This matches the exact type, not subclasses. Only the first
						// XmlConfiguration in the list is checked for locking processes.
						if (varIBaseConfiguration.GetType() == typeof(Intuit.Dalvevik.Map.Config.XmlConfiguration))
						{
							LockProcessFinder nLockProcess = new LockProcessFinder();
							lstProcesses = nLockProcess.GetProcessesLockingFile(varIBaseConfiguration.XmlFilePathProperty);
							break;
						}
					}
					if (lstProcesses != null && lstProcesses.Count >= 1)
					{
						foreach (System.Diagnostics.Process lockProcess in lstProcesses)
						{
							sb.Append("\n\n");
							// MainModule can throw for processes the caller cannot inspect; the file
							// name is then left out so the ProviderUpdateException is still thrown.
							string moduleFileName;
							try
							{
								moduleFileName = lockProcess.MainModule.FileName;
							}
							catch (Exception)
							{
								moduleFileName = "unavailable";
							}
							sb.Append("Please shut down program --> " + lockProcess.MainWindowTitle + " run as " + moduleFileName + ".");
						}
					}
					throw new ProviderUpdateException(sb.ToString(), ex);
				}
				throw new ProviderUpdateException("An unexpected error occurred while trying to store configuration for moduleId=" + moduleId + ", error=" + ex.ToString(), ex);
			}
			catch (Exception e)
			{
				StringBuilder thrownException = new StringBuilder();
				thrownException.Append("An unexpected error occurred while trying to store configuration for moduleId=");
				thrownException.Append(moduleId);
				thrownException.Append(", error=");
				thrownException.Append(e.ToString());
				throw new ProviderUpdateException(thrownException.ToString(), e);
			}
		}

		private IBaseConfiguration GetCachedConfiguration(String moduleId)
		{
			IBaseConfiguration aCachedIBaseConfiguration = null;
			lock (ConfigurationCache)
			{
				if (ConfigurationCache.ContainsKey(moduleId))
				{
					aCachedIBaseConfiguration = ConfigurationCache[moduleId];
				}
			}

			if (aCachedIBaseConfiguration == null)
			{
				return null;
			}

			IBaseConfiguration aggregateConfiguration = new BaseAggregateConfiguration();
			List<IBaseConfiguration> list = ((BaseAggregateConfiguration)aCachedIBaseConfiguration).ConfigurationList;
			int len = list.Count;
			for (int i = 0; i < len; i++)
			{
				BaseCachedConfiguration cachedConfig = (BaseCachedConfiguration)list[i];
				IBaseConfiguration aSingleConfig = cachedConfig.Configuration;
				((BaseAggregateConfiguration)aggregateConfiguration).AddConfiguration(aSingleConfig);
			}
			return aggregateConfiguration;
		}

		private void StoreLastConfiguration(string moduleID, IBaseConfiguration config)
		{
			if (config is BaseAggregateConfiguration)
			{
				List<IBaseConfiguration> configs = ((BaseAggregateConfiguration)config).ConfigurationList;
				int numConfigs = configs.Count;
				// The last entry is the top of the provider order. An empty aggregate throws
				// ArgumentOutOfRangeException here, which gets wrapped as ProviderUpdateException.
				IBaseConfiguration lastConfig = configs[numConfigs - 1];
				// Store only the top config by provider
				sProviderMap.GetProviderForUpdate(moduleID).Store(lastConfig);
			}
			else
			{
				sProviderMap.GetProviderForUpdate(moduleID).Store(config);
			}
		}

		public virtual IBaseConfiguration Reload(string moduleId)
		{
			CheckModuleIdExists(moduleId);

			IBaseConfiguration retObj = null;
			try
			{
				GetCachedConfiguration(moduleId);
				IBaseConfiguration cachedIBaseConfiguration = LoadAndCache(moduleId);
				retObj = CreateAggregateConfiguration(cachedIBaseConfiguration);
			}
			catch (ConfigModuleException)
			{
				// Throw ConfigModuleException as is
				throw;
			}
			catch (Exception e)
			{
				StringBuilder thrownException = new StringBuilder("An unexpected error occurred while trying to load configuration for moduleId=");
				thrownException.Append(moduleId);
				thrownException.Append(", error=");
				thrownException.Append(e.ToString());
				throw new ProviderLoadException(thrownException.ToString(), e);
			}
			// Return a full view including configs up the inheritance chain
			return retObj;
		}

		/// <summary>
		/// Modules are reloaded in map order, and the first failure stops the loop. Modules already
		/// reloaded keep their new cache entries.
		/// </summary>
		public virtual void Reload()
		{
			try
			{
				// Load and cache for each provider by module
				// *Not* encapsulating any exceptions that might be thrown from here
				foreach (String aModuleId in sProviderMap.ModuleIds)
				{
					Reload(aModuleId);
				}
			}
			catch (ConfigModuleException)
			{
				// Throw ConfigModuleException as is
				throw;
			}
			catch (Exception e)
			{
				throw new ProviderLoadException("An unexpected error occurred while trying to load configuration for all modules: " + e.ToString(), e);
			}
		}

		/// <summary> Load and cache the configuration for the specified module.
		/// Multiple BaseCachedConfigurations are registered under one module.
		/// </summary>
		/// <param name="moduleId">The module id to load.</param>
		/// <returns>Loaded configuration for this module.</returns>
		/// <exception cref="ConfigInvalidException">Thrown if a configuration provider returns a null value for the configuration.</exception>
		private IBaseConfiguration LoadAndCache(string moduleId)
		{
			List<IBaseConfigurationProvider> providersList = sProviderMap.GetProviders(moduleId);
			int numProviders = providersList.Count;

			BaseAggregateConfiguration aggregateConfig = new BaseAggregateConfiguration();

			for (int i = 0; i < numProviders; i++)
			{
				IBaseConfigurationProvider provider = providersList[i];
				//   ^~~*~~~* LOAD FROM SPECIFIC PROVIDER *~~~*~~~^
				IBaseConfiguration singleConfig = provider.Load(sConstants);
				if (singleConfig == null)
				{
					throw new ConfigInvalidException("Null configuration returned from the configuration provider for the module " + moduleId);
				}
				//   ^~~*~~~* CACHE THE CONFIGURATION *~~~*~~~^
				// The loaded configuration may not have the module id so set it explicitely
				singleConfig.ModuleID = moduleId;
				CheckForLazyLoad(provider, singleConfig, moduleId);
				BaseCachedConfiguration cachedConfig = new BaseCachedConfiguration(singleConfig);
				cachedConfig.ConfigurationProvider = provider;
				aggregateConfig.AddConfiguration(cachedConfig);
			}
			lock (ConfigurationCache)
			{
				if (ConfigurationCache.ContainsKey(moduleId))
				{
					ConfigurationCache.Remove(moduleId);
				}
				// The cache entry is replaced only after every provider has loaded. If one fails, the
				// earlier entry stays as it was.
				ConfigurationCache.Add(moduleId, aggregateConfig);
			}
			// Return the entire aggregation of configurations just loaded
			return aggregateConfig;
		}

		protected virtual void CheckForLazyLoad(IBaseConfigurationProvider provider, IBaseConfiguration singleConfig, string moduleId)
		{
			// Entry providers and lazy configurations must come in pairs. A mismatch either way is
			// rejected.
			if (provider is IBaseConfigurationEntryProvider && !(singleConfig is IBaseLazyConfiguration))
			{
				throw new ConfigInvalidException("Configuration Provider implementing IBaseConfigurationEntryProvider must return a Configuration" +
						" which implements IBaseLazyConfiguration in addition to IBaseConfiguration. Module " + moduleId);
			}
			else if (singleConfig is IBaseLazyConfiguration && !(provider is IBaseConfigurationEntryProvider))
			{
				throw new ConfigInvalidException("Configuration implementing IBaseLazyConfiguration in addition to IBaseConfiguration" +
						" must be returned only by a Configuration Provider which implements IBaseConfigurationEntryProvider. Module " + moduleId);
			}
			else if (provider is IBaseConfigurationEntryProvider && singleConfig is IBaseLazyConfiguration)
			{
				((IBaseLazyConfiguration)singleConfig).ConfigurationProvider = provider;
			}
		}

		private void CheckModuleIdExists(string moduleId)
		{
			if (!HasModuleId(moduleId))
			{
				throw new MetaConfigEntryMissingException(moduleId, "Missing provider for module '" + moduleId + "'.");
			}
		}

		internal static void TestOnlyResetInstance()
		{
			// Only the instance and meta inputs are cleared here. sConstants and sProviderMap are
			// left in place until the next creation.
			lock (SyncObj)
			{
				sInstance = null;
				sMetaConfigurationXml = null;
				sMetaConfigurationConstants = null;
			}
		}


		#endregion //PublicMembers

		#region PublicProperties
		public static string MetaConfiguration
		{
			get { return sMetaConfigurationXml; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("metaConfigXml");
				}
				// The meta configuration is fixed once the singleton exists. It must be set before
				// the first Instance or TryGetInstance call.
				if (sInstance != null)
				{
					throw new InvalidOperationException("setMetaConfiguration can not be called after CMS instance has been initialized.");
				}
				sMetaConfigurationXml = value;
			}
		}

		public static IBaseImmutableConfiguration MetaConfigurationConstants
		{
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("metaConfigConstants");
				}
				if (sInstance != null)
				{
					throw new InvalidOperationException("setMetaConfigurationConstants can not be called after CMS instance has been initialized.");
				}
				sMetaConfigurationConstants = value;
			}
		}

		/// <summary>
		/// This  gives the Instance of App Config Management as a Singleton instance.
		/// </summary>
		public static BaseConfigurationManager Instance
		{
			get
			{
				if (sInstance == null)
				{
					lock (SyncObj)
					{
						if (sInstance == null)
						{
							sInstance = CreateInstance(true);
						}
					}
				}
				return sInstance;
			}
		}

		#endregion //PublicProperties

		#region AbstractMembers
		/// <summary>
		/// Initializes the Configuration Manager for the provided meta-configuration.
		/// </summary>
		/// <param name="metaConfigXml">Meta-configuration XML for configuration processor</param>
		/// <param name="constants">Constants to be expanded in metaConfigXml</param>
		protected abstract void Init(string metaConfigXml, IBaseImmutableConfiguration constants);

		protected abstract BaseProviderMap Providers { get; }
		protected abstract IBaseImmutableConfiguration ConfigurationConstants { get; }
		#endregion //AbstractMembers
	}
}
