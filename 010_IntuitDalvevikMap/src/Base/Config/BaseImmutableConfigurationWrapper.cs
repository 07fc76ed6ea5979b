/*
 * Copies every key and value of another configuration into a private dictionary at construction,
 * then answers all reads from that snapshot, and no member of this class writes to it afterwards.
 * GetEntry treats a key stored with a null value like an absent key.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// A read-only copy of a configuration's entries, taken when it is built.
    /// </summary>
    public sealed class BaseImmutableConfigurationWrapper : BaseImmutableConfiguration
    {
        private readonly Dictionary<string, object> mConfigCache = new Dictionary<string, object>();

        /// <summary>
        /// Leaves the cache empty, so IsEmpty is true and every GetEntry throws.
        /// </summary>
        internal BaseImmutableConfigurationWrapper()
        {
        }

        public BaseImmutableConfigurationWrapper(IBaseImmutableConfiguration config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            foreach (string key in config.Keys)
            {
                mConfigCache[key] = config.GetEntry(key);
            }
        }

        public override bool IsEmpty()
        {
            return mConfigCache.Count == 0;
        }

        public override object GetEntry(string configKey)
        {
            object retVal;
            if (!mConfigCache.TryGetValue(configKey, out retVal) || retVal == null)
            {
                throw new ConfigEntryMissingException(configKey);
            }

            return retVal;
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
            // Returning a new dictionary keeps callers from editing the snapshot, whereas Keys is
            // a live view of it.
            get { return new Dictionary<string, object>(mConfigCache); }
        }
    }
}
