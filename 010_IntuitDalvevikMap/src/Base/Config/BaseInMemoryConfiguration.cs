/*
 * Keeps a configuration in a dictionary that SetEntry fills, refusing null keys and values; the
 * copying constructor fills it the same way from another configuration. Reads come straight from
 * the dictionary, and ConfigurationEntries hands out that dictionary itself, so edits made through
 * it skip SetEntry's null checks. Copy passes ToImmutable() to the copying constructor, so the
 * copy gets its own dictionary, filled again through SetEntry.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// A writable configuration held in memory only; values are shared, not cloned.
    /// </summary>
    public sealed class BaseInMemoryConfiguration : BaseConfiguration
    {
        private readonly Dictionary<string, object> mConfigCache = new Dictionary<string, object>();

        public BaseInMemoryConfiguration()
        {
        }

        public BaseInMemoryConfiguration(IBaseImmutableConfiguration config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            foreach (string key in config.Keys)
            {
                // Going through SetEntry means a null value in the source configuration throws
                // ArgumentNullException here.
                SetEntry(key, config.GetEntry(key));
            }
        }

        public override bool IsEmpty()
        {
            return mConfigCache.Count == 0;
        }

        public override void SetEntry(string configKey, object configValue)
        {
            if (configKey == null)
            {
                throw new ArgumentNullException("configKey");
            }

            if (configValue == null)
            {
                throw new ArgumentNullException("configValue");
            }

            mConfigCache[configKey] = configValue;
        }

        public override object GetEntry(string configKey)
        {
            object entryValue;
            // Only an absent key throws; a stored value is returned as it is.
            if (!mConfigCache.TryGetValue(configKey, out entryValue))
            {
                throw new ConfigEntryMissingException(configKey);
            }

            return entryValue;
        }

        public override bool ContainsKey(string configKey)
        {
            return mConfigCache.ContainsKey(configKey);
        }

        public override IEnumerable<string> Keys
        {
            get { return mConfigCache.Keys; }
        }

        public override Dictionary<string, object> ConfigurationEntries
        {
            get { return mConfigCache; }
        }

        public override IBaseConfiguration Copy
        {
            get { return new BaseInMemoryConfiguration(ToImmutable()); }
        }

        public override string XmlFilePathProperty
        {
            // No file backs this configuration, so there is no path to report.
            get { return null; }
        }
    }
}
