using System;
using Intuit.Jalrato.Foundations.Primary.Config.Util;
using Intuit.Jalrato.Foundations.PrimarySpecific.Config;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

/// <summary>
/// Configuration Manager implementation.  This object will be the point of entry for all configuration
/// information.
/// </summary>
namespace Intuit.Jalrato.Foundations.Primary.Config
{
	/// <seealso cref="SpcfConfigurationManagerImpl"/>

	internal abstract class SpcfConfigurationManager
	{
		/// <summary>
		/// Limit in bytes, 1024 * 1024 = 1048576, exactly one mebibyte.
		/// </summary>
		public const int OVERALL_FILE_SIZE_LIMIT = 1048576;

		// Configuration cache containing all loaded configurations
		private readonly SpcfMap<String, ISpcfConfiguration> ConfigurationCache = Factory.CreateHashMap<String, ISpcfConfiguration>();

		/// <summary>
		/// Volatile so the unlocked null check in TryGetInstance and Instance sees a fully
		/// published instance.
		/// </summary>
		private static volatile SpcfConfigurationManager sInstance = null;
		/// <summary>
		/// Set only by createInstance after Init succeeds; LoadAndCache passes it to every provider
		/// Load call.
		/// </summary>
		private static ISpcfImmutableConfiguration sConstants = null;

		private static String sMetaConfigurationXml = null;
		private static ISpcfImmutableConfiguration sMetaConfigurationConstants = null;
		/// <summary>
		/// Set only after a successful Init; HasModuleId and every load and store read it, so they
		/// need an instance created first.
		/// </summary>
		private static SpcfProviderMap sProviderMap = null;

		private static readonly SpcfFactory Factory = SpcfFactory.Instance;

		/// <summary>
		/// String.Copy gives a distinct object, so the lock cannot be shared with an interned
		/// literal of the same text elsewhere.
		/// </summary>
		private static readonly String SyncObj = String.Copy("SpcfConfigurationManager-Sync-Object");

		/// <summary>
		/// The meta configuration XML used to bootstrap the CMS.  It must be set before the
		/// instance is created, i.e. prior to calling "Instance".
		/// </summary>

		public static String MetaConfiguration
		{
			get
			{
				return sMetaConfigurationXml;
			}
			set
			{
				// A null value is rejected here before the state check, so null cannot be used to
				// clear the XML.
				SpcfParamValidator.CheckIsNotNull(value, "metaConfigXml");
				// Once an instance exists its Init has already consumed the XML, so a later change
				// would be silently ignored.
				if (sInstance != null)
				{
					throw new SpcfIllegalStateException("setMetaConfiguration can not be called" +
						" after CMS instance has been initialized.");
				}
				sMetaConfigurationXml = value;
			}
		}

		/// <summary>
		/// The meta configuration constants are optional.  If the client does not set this
		/// value then we will use the ConfigurationConstants found within the implementation
		/// instead.  These constants are needed during the construction of the
		/// CMS.  The implementation will check the value set here and use it instead of the
		/// default constants.  These should not be null when the implementation Init()
		/// method is called, your client application should call this property with a valid
		/// constants object prior to calling "Instance".
		/// </summary>
		
		public static ISpcfImmutableConfiguration MetaConfigurationConstants
		{
			set
			{
				// A null value is rejected, so the constants cannot be cleared back to the
				// implementation defaults.
				SpcfParamValidator.CheckIsNotNull(value, "metaConfigConstants");
				// Init has already read these constants once an instance exists, so they are
				// frozen from then on.
				if (sInstance != null)
				{
					throw new SpcfIllegalStateException("setMetaConfigurationConstants can not be" +
						" called after CMS instance has been initialized.");
				}
				sMetaConfigurationConstants = value;
			}
		}


		/// <summary>
		/// This method returns the current instance, creating and initializing the default
		/// instance if none exists yet.  If the instance can not be initialized, null is
		/// returned instead of throwing an exception.
		/// </summary>
		public static SpcfConfigurationManager TryGetInstance()
		{
			// Double-checked locking; a failed creation leaves sInstance null, so the next call
			// tries again.
			if (sInstance == null)
			{
				lock (SyncObj)
				{
					if (sInstance == null)
					{
						// Passing false makes creation failures return null instead of throwing.
						sInstance = createInstance(false);
					}
				}
			}

			return sInstance;
		}

		/// <summary>
		/// This method returns a configured instance.  Repeated calls to this method
		/// will return the same instance unless an error occurs or the CMS
		/// hasn't been initialized.  In
		/// the latter case, if an instance has not been created then we will attempt
		/// to initialize and return the default instance.  The default instance will
		/// throw a SpcfConfigModuleException if it can not be properly bootstrapped.
		/// </summary>

		public static SpcfConfigurationManager Instance
		{
			get
			{
				if (sInstance == null)
				{
					lock (SyncObj)
					{
						if (sInstance == null)
						{
							// Passing true rethrows configuration exceptions and wraps any other
							// failure in SpcfConfigInitException.
							sInstance = createInstance(true);
						}
					}
				}

				return sInstance;
			}
		}



		private static SpcfConfigurationManager createInstance(bool reThrowExceptions)
		{
			SpcfConfigurationManager result = null;
			try
			{				
				result = new SpcfConfigurationManagerImpl();
				result.Init(sMetaConfigurationXml, sMetaConfigurationConstants);
				// The statics are set only after Init succeeds, so a failed Init leaves them as
				// they were.
				sConstants = result.ConfigurationConstants;
				sProviderMap = result.Providers;
			}
			catch (SpcfConfigModuleException)
			{
				// Module exceptions pass through unwrapped so callers keep the specific error
				// type.
				if (reThrowExceptions) throw;
				else return null;
			}
			catch (Exception e)
			{
				if (reThrowExceptions)
				{
					throw new SpcfConfigInitException("Unable to create and initialize a " +
						"configuration manager instance: " + e, e);
				}
				else return null;
			}
			
			return result;
		}

		/// <seealso cref="Init"/>

		protected abstract void Init(String metaConfigXml,
			ISpcfImmutableConfiguration constants);

		/// <seealso cref="HasModuleId"/>

		public virtual bool HasModuleId(String moduleId)
		{
			SpcfParamValidator.CheckIsNotNull(moduleId, "moduleId");
			// Relies on sProviderMap, which stays null until an instance has been created
			// successfully.
			return sProviderMap.HasProvider(moduleId);
		}

		/// <seealso cref="GetConfiguration"/>

		public virtual ISpcfConfiguration GetConfiguration(String moduleId)
		{
			CheckModuleIdExists(moduleId);
			
			ISpcfConfiguration returnValue = null;

			try
			{
				ISpcfConfiguration tempConfiguration = ConfigurationCache.GetItem(moduleId);
								
				// On a cache miss the module is loaded from every provider and cached.
				if (tempConfiguration == null)
				{
					tempConfiguration = LoadAndCache(moduleId);
				}
				
				// Callers get a new aggregate, never the cached one itself, so adding to it cannot
				// alter the cache.
				returnValue = CreateAggregateConfiguration(tempConfiguration);

				
			}
			catch (SpcfConfigModuleException)
			{
				// Module exceptions propagate unchanged; only other exceptions are wrapped with
				// the module id.
				throw;
			}
			catch (Exception e)
			{
				SpcfStringBuilder msgBuilder = Factory.CreateStringBuilder(
                    "An unexpected error occurred while trying to get configuration for moduleId=");
				msgBuilder.Append(moduleId);
				msgBuilder.Append(", error=");
				msgBuilder.Append(e.ToString());
				throw new SpcfProviderLoadException(msgBuilder.ToString(), e);
			}
			
			return returnValue;
		}

		/// <summary>
		/// The cached aggregate holds SpcfCachedConfiguration wrappers; this unwraps each one,
		/// copying it when its provider demands a copy.
		/// </summary>
		private ISpcfConfiguration CreateAggregateConfiguration(ISpcfConfiguration cachedConfig)
		{
			ISpcfConfiguration returnValue = new SpcfAggregateConfiguration();
			SpcfList<ISpcfConfiguration> configurationList =
				((SpcfAggregateConfiguration)cachedConfig).ConfigurationList;
			 int size = configurationList.Size;
			for (int i = 0; i < size; i++)
			{

				SpcfCachedConfiguration cachedConfiguration =
					(SpcfCachedConfiguration)configurationList.GetItem(i);

				ISpcfConfiguration configuration = cachedConfiguration.Configuration;

				// Lazy configurations are never copied, because they read through their provider
				// on demand.
				if (cachedConfiguration.ConfigurationProvider.ReturnCopyRequired &&
					!(configuration is ISpcfLazyConfiguration))
				{
					ISpcfConfiguration configurationCopy = configuration.Copy;
					// A copy that turns out lazy needs its provider attached, since it has no
					// other way to load entries.
					if (configurationCopy is ISpcfLazyConfiguration)
					{
						((ISpcfLazyConfiguration)configurationCopy).ConfigurationProvider =
							cachedConfiguration.ConfigurationProvider;
					}
					// The copy gets the original's module id so it stays tied to the same module.
					configurationCopy.ModuleID = configuration.ModuleID;
					((SpcfAggregateConfiguration)returnValue).AddConfiguration(configurationCopy);
				}
				else
				{
					((SpcfAggregateConfiguration)returnValue).AddConfiguration(configuration);
				}
			}
			return returnValue;
		}

		/// <seealso cref="StoreConfiguration"/>

		public virtual void StoreConfiguration(String moduleId, ISpcfConfiguration config)
		{
			SpcfParamValidator.CheckIsNotNull(config, "config");
			CheckModuleIdExists(moduleId);
			
			try
			{
				// The store happens before the old cached value is read, but the cache still holds
				// the pre-store value because it is refreshed only at the next step.
				StoreLastConfiguration(moduleId, config);

				// Null when the module was never loaded; listeners then get a null old
				// configuration.
				ISpcfImmutableConfiguration oldConfig = GetCachedConfiguration(moduleId);
				ISpcfImmutableConfiguration newConfig = config;
				// Reloads from every provider so the cache reflects what was just stored.
				LoadAndCache(moduleId);

				// notify listeners based on the old and the new configurations
				SpcfConfigurationChangeNotifier.NotifyConfigurationListeners(moduleId,
					oldConfig, newConfig);
			}
			catch (SpcfConfigModuleException)
			{
				throw;
			}
			catch (Exception e)
			{
				SpcfStringBuilder msgBuilder = Factory.CreateStringBuilder(
                    "An unexpected error occurred while trying to store configuration for moduleId=");
				msgBuilder.Append(moduleId);
				msgBuilder.Append(", error=");
				msgBuilder.Append(e.ToString());
				throw new SpcfProviderUpdateException(msgBuilder.ToString(), e);
			}
		}
		/// <summary>
		/// Unwraps the cached entries without copying, so listeners see the cached objects
		/// themselves.
		/// </summary>
		private ISpcfConfiguration GetCachedConfiguration(String moduleId)
		{
			ISpcfConfiguration cachedConfig = ConfigurationCache.GetItem(moduleId);

			if (cachedConfig == null)
			{
				return null; // Null when no configuration has previously been stored
			}

			ISpcfConfiguration result = new SpcfAggregateConfiguration();
			SpcfList<ISpcfConfiguration> configurationList =
				((SpcfAggregateConfiguration)cachedConfig).ConfigurationList;
			 int size = configurationList.Size;
			for (int i = 0; i < size; i++)
			{

				SpcfCachedConfiguration cachedConfiguration =
					(SpcfCachedConfiguration)configurationList.GetItem(i);

				ISpcfConfiguration configuration = cachedConfiguration.Configuration;
				((SpcfAggregateConfiguration)result).AddConfiguration(configuration);
			}

			return result;
		}

		private void StoreLastConfiguration(String moduleID, ISpcfConfiguration config)
		{
			// For an aggregate, only the last entry is written, to the module's update provider.
			if (config is SpcfAggregateConfiguration) // store only the last config in list
			{
				SpcfList<ISpcfConfiguration> configurationList =
					((SpcfAggregateConfiguration)config).ConfigurationList;

				int size = configurationList.Size;

				// An empty aggregate gives size 0, so this reads index -1.
				ISpcfConfiguration tempConfiguration = configurationList.GetItem(size - 1);

				ISpcfConfigurationProvider provider =
					sProviderMap.GetProviderForUpdate(moduleID);

				provider.Store(tempConfiguration);
			}
			else
			{
				ISpcfConfigurationProvider provider =
					sProviderMap.GetProviderForUpdate(moduleID);

				provider.Store(config);
			}
		}

		/// <seealso cref="Reload"/>

		public virtual ISpcfConfiguration Reload(String moduleId)
		{
			CheckModuleIdExists(moduleId);
			ISpcfConfiguration newConfiguration = null;
			
			try
			{
				// The old value must be captured before LoadAndCache replaces the cache entry.
				ISpcfImmutableConfiguration oldConfiguration = GetCachedConfiguration(moduleId);
				ISpcfConfiguration tempConfiguration = LoadAndCache(moduleId);
				// Listeners are notified with the uncopied loaded aggregate, before the caller's
				// copy is built.
				SpcfConfigurationChangeNotifier.NotifyConfigurationListeners(moduleId,
					oldConfiguration, tempConfiguration);
				newConfiguration = CreateAggregateConfiguration(tempConfiguration);
				
			}
			catch (SpcfConfigModuleException)
			{
				throw;
			}
			catch (Exception e)
			{
				SpcfStringBuilder msgBuilder = Factory.CreateStringBuilder(
                    "An unexpected error occurred while trying to load configuration for moduleId=");
				msgBuilder.Append(moduleId);
				msgBuilder.Append(", error=");
				msgBuilder.Append(e.ToString());
				throw new SpcfProviderLoadException(msgBuilder.ToString(), e);
			}
			
			return newConfiguration;
		}

		/// <seealso cref="Reload"/>

		public virtual void Reload()
		{
			try
			{
				// Modules are reloaded one at a time; a failure stops the loop, leaving earlier
				// modules already reloaded and notified.
				SpcfCollection<String> knownModuleIds = sProviderMap.ModuleIds;
				
				ISpcfIterator<String> i = knownModuleIds.Iterator;
				
				while (i.HasNext())
				{
					String moduleId = i.Next();
					
					Reload(moduleId);
				}
			}
			catch (SpcfConfigModuleException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SpcfProviderLoadException("An unexpected error occurred while trying to load" +
					" configuration for all modules: " + e, e);
			}
		}

		/// <summary>
		/// Provider order is kept in the aggregate, so StoreLastConfiguration's last entry is the
		/// last provider's result.
		/// </summary>
		private ISpcfConfiguration LoadAndCache(String moduleId)
		{
			SpcfList<ISpcfConfigurationProvider> providerList = sProviderMap.GetProviders(moduleId);

			int size = providerList.Size;
			
			SpcfAggregateConfiguration configList = new SpcfAggregateConfiguration();
			
			for (int i = 0; i < size; i++)
			{
				ISpcfConfigurationProvider provider = providerList.GetItem(i);
				// Every provider receives the constants captured at instance creation.
				ISpcfConfiguration config = provider.Load(sConstants);
				
				// A null result fails the whole module load, and nothing is cached for it.
				if (config == null)
				{
					throw new SpcfConfigInvalidException(
						"Null configuration returned from the configuration provider for the module " +
						moduleId);
				}

				// Overwrites any module id the provider set, so each entry carries the id it was
				// requested under.
				config.ModuleID = moduleId;

				CheckForLazyLoad(provider, config, moduleId);

				SpcfCachedConfiguration cachedConfig = new SpcfCachedConfiguration(config);
				cachedConfig.ConfigurationProvider = provider;

				configList.AddConfiguration(cachedConfig);
			}

			// Cache the loaded configuration
			ConfigurationCache.Add(moduleId, configList);

			return configList;
		}

		/// <summary>
		/// Enforces that entry providers and lazy configurations come only in pairs, then links the
		/// lazy configuration to its provider.
		/// </summary>
		protected virtual void CheckForLazyLoad(ISpcfConfigurationProvider provider,
			ISpcfConfiguration singleConfig, String moduleId)
		{
			if (provider is ISpcfConfigurationEntryProvider && !(singleConfig is ISpcfLazyConfiguration))
			{
				throw new SpcfConfigInvalidException("Configuration Provider implementing" +
					" ISpcfConfigurationEntryProvider must return a Configuration which implements" +
					" ISpcfLazyConfiguration in addition to ISpcfConfiguration. Module " + moduleId);
			}
			if (singleConfig is ISpcfLazyConfiguration && !(provider is ISpcfConfigurationEntryProvider))
			{
				throw new SpcfConfigInvalidException("Configuration implementing ISpcfLazyConfiguration in" +
					" addition to ISpcfConfiguration must be returned only by a Configuration Provider" +
					" which implements ISpcfConfigurationEntryProvider. Module " + moduleId);
			}
			if (provider is ISpcfConfigurationEntryProvider && singleConfig is ISpcfLazyConfiguration)
			{
				((ISpcfLazyConfiguration)singleConfig).ConfigurationProvider = provider;
			}
		}

		private void CheckModuleIdExists(String moduleId)
		{
			if (!HasModuleId(moduleId))
			{
				throw new SpcfMetaConfigEntryMissingException(moduleId,
					"Missing provider for module '" + moduleId + "'.");
			}
		}

		/// <summary>
		/// Does not clear the cache or sConstants and sProviderMap; the next creation overwrites
		/// those two.
		/// </summary>
		internal static void TestOnlyResetInstance()
		{
			lock (SyncObj)
			{
				sInstance = null;
				sMetaConfigurationXml = null;
				sMetaConfigurationConstants = null;
			}
		}

		protected abstract SpcfProviderMap Providers
		{
			get;
		}

		protected abstract ISpcfImmutableConfiguration ConfigurationConstants
		{
			get;
		}
	}
}
