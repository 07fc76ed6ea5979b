using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.Config.Util;

namespace Intuit.Jalrato.Foundations.Primary.Config
{

	/// <summary>
	/// This is the in-memory implementation of the Configuration Interface.  This object is used to encapsulate Configuration 
	/// Information in an existing application for access through the ConfigurationManager.  Using this object, in conjunction
	/// with a custom implementation of SpcfPrivilegedConfiguration, will allow a client to encapsulate an existing property
	/// store such as the stack register, JVM arguments, etc. as a first class configuration entity.
	/// </summary>	
	internal sealed class SpcfInMemoryConfiguration : SpcfConfiguration
	{

		private static readonly SpcfFactory Factory = SpcfFactory.Instance;

		/// <summary>
		/// Holds values by reference; nulls are refused on entry.
		/// </summary>
		private SpcfMap<String, Object> mConfigCache;

		/// <summary>
		/// Default constructor for an InMemoryConfiguration
		/// </summary>
		public SpcfInMemoryConfiguration()
		{
			mConfigCache = Factory.CreateHashMap<String, Object>();
		}

		/// <summary>
		/// This constructor will create an InMemoryConfiguration object using the content of the given configuration.
		/// The keys will be copied by name into this new configuration.  The values are copied by reference.
		/// 
		/// It is the responsibility of the client application to ensure that the value object does not change while
		/// this configuration is maintained by the CMS.  If the object does change, you must call reload on the
		/// Configuration Manager to reload this provider.  This constructor is provided to support real time updates for
		/// aggregate configurations.
		/// </summary>
		/// <param name="config"> The configuration to mirror in the new configuration.
		/// </param>
		public SpcfInMemoryConfiguration(ISpcfImmutableConfiguration config) : this()
		{
			// Values are shared by reference, not cloned.
			SpcfParamValidator.CheckIsNotNull(config, "config");
			ISpcfIterator<String> keysIterator = config.Keys;
			while (keysIterator.HasNext())
			{
				String key = keysIterator.Next();
				// GetEntry throws for a missing value, so the source must hold a non-null value
				// for every key it lists.
				SetEntry(key, config.GetEntry(key));
			}
		}

		/// <seealso cref="IsEmpty"/>

		public override bool IsEmpty()
		{
			return mConfigCache.Size == 0;
		}

		/// <seealso cref="SetEntry"/>

		public override void SetEntry(String configKey, Object configValue)
		{
			SpcfParamValidator.CheckIsNotNull(configKey, "configKey");
			SpcfParamValidator.CheckIsNotNull(configValue, "configValue");
			// Null values are refused, so a null from GetItem can only mean the key is absent.
			mConfigCache.Add(configKey, configValue);
		}

		/// <seealso cref="GetEntry"/>

		public override Object GetEntry(String configKey)
		{
			SpcfParamValidator.CheckIsNotNull(configKey, "configKey");
			Object entryValue = mConfigCache.GetItem(configKey);
			// A missing key raises SpcfConfigEntryMissingException rather than returning null.
			if (entryValue == null)
			{
				throw new SpcfConfigEntryMissingException(configKey);
			}
			return entryValue;
		}

		/// <seealso cref="ContainsKey"/>

		public override bool ContainsKey(String configKey)
		{
			SpcfParamValidator.CheckIsNotNull(configKey, "configKey");
			return mConfigCache.ContainsKey(configKey);
		}

		/// <seealso cref="Keys"/>

		public override ISpcfIterator<String> Keys
		{
			get
			{
				return mConfigCache.KeyList.Iterator;
			}
		}

		/// <seealso cref="ConfigurationEntries"/>

		public override SpcfMap<String, Object> ConfigurationEntries
		{
			get
			{
				// Returns the live map, so changes made through it bypass the null checks in
				// SetEntry.
				return mConfigCache;
			}
		}

		/// <seealso cref="Copy"/>

		public override ISpcfConfiguration Copy
		{
			get
			{
				// The copy goes through an immutable view; the keys are new but the values are the
				// same objects.
				return new SpcfInMemoryConfiguration(ToImmutable());
			}
		}

	}
}
