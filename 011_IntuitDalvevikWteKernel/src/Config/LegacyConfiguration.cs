/*
 * Reads and writes INI-style entries through ManagedFacade.EnumeratedConfigString and exposes them
 * through the IBaseConfiguration interfaces. Every key is split at its first '.' into a section
 * and an entry. The getters that take a default read the raw string, return the default when it is
 * empty, and otherwise parse it, while each typed setter converts its value to a string first. A
 * one-entry cache of the last key read lets an immediate second read of that key skip the facade,
 * as GetBoolean does through GetLong, and each write clears it. Members that need enumeration or
 * copying log an error and throw InvalidOperationException.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using System;
using System.Collections.Generic;
using System.Text;

namespace Intuit.Dalvevik.Wte.Kernel.Config
{
    /// <summary>
    /// Serves as both the mutable and the immutable configuration over one INI file name;
    /// LegacyConfigurationProvider.Init creates it.
    /// </summary>
    internal class LegacyConfiguration : IBaseConfiguration, IBaseImmutableConfiguration
    {
        #region Private Data Members
        /// <summary>
        /// Passed as the file argument on every facade read and write.
        /// </summary>
        private string myConfigFileName;
        private string myModuleId;
        /// <summary>
        /// Used with a split count of 2, so only the first '.' separates section from entry.
        /// </summary>
        private char[] sectionEntryDelimeter = { '.' };
        /// <summary>
        /// Together with lastEntryRead, this forms a one-shot cache of the most recent facade read.
        /// </summary>
        private string lastKeyRead = String.Empty;
        private string lastEntryRead = String.Empty;
        #endregion

        /// <summary>
        /// Comes from the facade's runtime file location and does not depend on myConfigFileName.
        /// </summary>
        public string XmlFilePathProperty
        {
            get
            {
                return ManagedFacade.EnumeratedConfigString.GetRuntimeFileLocation();
            }
        }

        /// <summary>
        /// Creates a new LegacyConfiguration instance.
        /// </summary>
        /// <param name="configFileName">Name of the file</param>
        public LegacyConfiguration(string configFileName)
        {
            myConfigFileName = configFileName;
        }
        #region Private Functions
        private string GetLegacyConfigString(string key)
        {
            // A hit clears lastKeyRead, so the cache serves only one repeat; a third consecutive
            // read of the same key goes back to the facade.
            if (lastKeyRead == key)
            {
                lastKeyRead = string.Empty;
                return lastEntryRead;
            }

            // For example, "Setup.Url.Main" gives the section "Setup" and the entry "Url.Main".
            string[] sectionEntry = key.Split(sectionEntryDelimeter, 2);

            // A key with no '.' yields one element; the read logs an error and returns an empty
            // string without touching the cache.
            if (sectionEntry.GetLength(0) < 2)
            {
                Logger.Instance().Error("LegacyConfiguration.GetString(); key={0}; missing '.' delimeter; should be in the format <section>.<entry> for reading INI files; In GetLegacyConfigString".F(key));
                return string.Empty;
            }

            lastEntryRead = ManagedFacade.EnumeratedConfigString.GetEntry(
                myConfigFileName, sectionEntry[0], sectionEntry[1]);
            lastKeyRead = key;
            return lastEntryRead;
        }

        private void SetLegacyConfigString(string key, string value)
        {
            // Unlike reads, a malformed key here throws instead of returning quietly.
            string[] sectionEntry = key.Split(sectionEntryDelimeter, 2);

            if (sectionEntry.GetLength(0) < 2)
            {
                Logger.Instance().Error("LegacyConfiguration.GetString(); key={0}; missing '.' delimeter; should be in the format <section>.<entry> for reading INI filesl; In SetLegacyConfigString".F(key));
                throw new InvalidOperationException("LegacyConfiguration.SetString(); key={0}; missing '.' delimeter; should be in the format <section>.<entry> for reading INI files".F(key));
            }

            ManagedFacade.EnumeratedConfigString.SetEntry(myConfigFileName, sectionEntry[0], sectionEntry[1], value);
            // Without this, a read right after a write to the cached key would return the value
            // cached before the write.
            lastKeyRead = string.Empty;
        }
        #endregion

        #region IBaseConfiguration Members
        /// <summary>
        /// Copy, ToImmutable, ConfigurationEntries, Count, IsEmpty, Keys and Subset all log an
        /// error and throw InvalidOperationException, because entries are only reachable key by
        /// key.
        /// </summary>
        public IBaseConfiguration Copy
        {
            get
            {
                Logger.Instance().Error("LegacyConfiguration.Copy not supported; Copy accessor; InvalidOperationException");
                throw new InvalidOperationException("LegacyConfiguration.Copy not supported");
            }
        }

        public void SetBoolean(string key, bool configValue)
        {
            // Booleans are stored as "1" or "0". GetBoolean reads these back through its integer
            // fallback, because Boolean.TryParse accepts only "True" or "False".
            SetLegacyConfigString(key, configValue ? "1" : "0");

        }

        public void SetDouble(string key, double configValue)
        {
            SetLegacyConfigString(key, configValue.ToString());
        }

        public void SetEntry(string key, object configValue)
        {
            // Null is rejected here because ToString is called on the value.
            if (configValue == null)
            {
                throw new ArgumentNullException("configValue");
            }
            SetLegacyConfigString(key, configValue.ToString());
        }

        public void SetFloat(string key, float configValue)
        {
            SetLegacyConfigString(key, configValue.ToString());
        }

        public void SetInteger(string key, int configValue)
        {
            SetLegacyConfigString(key, configValue.ToString());
        }

        public void SetLong(string key, long configValue)
        {
            SetLegacyConfigString(key, configValue.ToString());
        }

        public void SetShort(string key, short configValue)
        {
            SetLegacyConfigString(key, configValue.ToString());
        }

        public void SetString(string key, string configValue)
        {
            SetLegacyConfigString(key, configValue);
        }

        public IBaseImmutableConfiguration ToImmutable()
        {
            Logger.Instance().Error("LegacyConfiguration.ToImmutable not supported; ToImmutable function; InvalidOperationException");
            throw new InvalidOperationException("LegacyConfiguration.ToImmutable not supported");
        }
        #endregion

        #region IBaseImmutableConfiguration Members
        public Dictionary<string, object> ConfigurationEntries
        {
            get
            {
                Logger.Instance().Error("LegacyConfiguration.ConfigurationEntris not supported; ConfigurationEntries accessor; InvalidOperationException");
                throw new InvalidOperationException("LegacyConfiguration.ConfigurationEntris not supported");
            }
        }

        public bool ContainsKey(string key)
        {
            // An entry that exists but is empty counts as absent, because GetString turns empty
            // into the empty default.
            return !String.IsNullOrEmpty(GetString(key, String.Empty));
        }

        public int Count
        {
            get
            {
                Logger.Instance().Error("LegacyConfiguration.Count not supported; Count accessor; InvalidOperationException");
                throw new InvalidOperationException("LegacyConfiguration.Count not supported");
            }
        }

        public bool GetBoolean(string key, bool defaultValue)
        {
            string buff = GetLegacyConfigString(key);
            if (String.IsNullOrEmpty(buff))
            {
                return defaultValue;
            }
            Boolean parseResult;
            // Boolean.TryParse ignores case, so "true" and "FALSE" are handled here.
            if (Boolean.TryParse(buff, out parseResult))
            {
                return parseResult;
            }
            // This is the integer fallback; GetLong re-reads the same key and is normally served
            // from the cache just filled. For example, "1" fails Boolean.TryParse, and GetLong
            // gives 1, so the result is true; "0" or "-2" give false; "abc" makes GetLong return
            // 0, so the result is false.
            return GetLong(key, 0) > 0;
        }

        public bool GetBoolean(string key)
        {
            return GetBoolean(key, false);
        }

        public double GetDouble(string key, double defaultValue)
        {
            string buff = GetLegacyConfigString(key);
            if (String.IsNullOrEmpty(buff))
            {
                return defaultValue;
            }
            Double parseResult;
            if (Double.TryParse(buff, out parseResult))
            {
                return parseResult;
            }
            // An unparsable value returns the default instead of throwing; the same applies to the
            // float, int and short getters.
            return defaultValue;
        }

        public double GetDouble(string key)
        {
            return GetDouble(key, 0.0);
        }

        public object GetEntry(string key, object defaultValue)
        {
            string buff = GetLegacyConfigString(key);
            if (String.IsNullOrEmpty(buff))
            {
                return defaultValue;
            }
            return buff;
        }

        public object GetEntry(string key)
        {
            // Returns the raw string with no default substitution, so a key with no '.' gives an
            // empty string.
            return GetLegacyConfigString(key);
        }

        public float GetFloat(string key, float defaultValue)
        {
            string buff = GetLegacyConfigString(key);
            if (String.IsNullOrEmpty(buff))
            {
                return defaultValue;
            }
            float parseResult;
            if (Single.TryParse(buff, out parseResult))
            {
                return parseResult;
            }
            return defaultValue;
        }

        public float GetFloat(string key)
        {
            return GetFloat(key, 0.0f);
        }

        public int GetInteger(string key, int defaultValue)
        {
            string buff = GetLegacyConfigString(key);
            if (String.IsNullOrEmpty(buff))
            {
                return defaultValue;
            }
            int parseResult;
            if (Int32.TryParse(buff, out parseResult))
            {
                return parseResult;
            }
            return defaultValue;
        }

        public int GetInteger(string key)
        {
            return GetInteger(key, 0);
        }

        public long GetLong(string key, long defaultValue)
        {
            // There is no empty check here; TryParse fails on an empty or null string, so the
            // default is still returned.
            string buff = GetLegacyConfigString(key);
            long parseResult;
            if (Int64.TryParse(buff, out parseResult))
            {
                return parseResult;
            }
            return defaultValue;
        }

        public long GetLong(string key)
        {
            return GetLong(key, 0);
        }

        public short GetShort(string key, short defaultValue)
        {
            string buff = GetLegacyConfigString(key);
            if (String.IsNullOrEmpty(buff))
            {
                return defaultValue;
            }
            Int16 parseResult;
            if (Int16.TryParse(buff, out parseResult))
            {
                return parseResult;
            }
            return defaultValue;
        }

        public short GetShort(string key)
        {
            return GetShort(key, 0);
        }

        public string GetString(string key, string defaultValue)
        {
            // A missing or empty entry comes back as the default.
            string buff = GetLegacyConfigString(key);
            if (String.IsNullOrEmpty(buff))
            {
                return defaultValue;
            }
            return buff;
        }

        public string GetString(string key)
        {
            // Returns the raw read, so an empty entry is not replaced by anything.
            return GetLegacyConfigString(key);
        }

        public bool IsEmpty()
        {
            Logger.Instance().Error("LegacyConfiguration.IsEmpty not supported; IsEmpty function; InvalidOperationException");
            throw new InvalidOperationException("LegacyConfiguration.IsEmpty not supported");
        }

        public IEnumerable<string> Keys
        {
            get
            {
                Logger.Instance().Error("LegacyConfiguration.Keys not supported; Keys accessor; InvalidOperationException");
                throw new InvalidOperationException("LegacyConfiguration.Keys not supported");
            }
        }

        /// <summary>
        /// Only stored; no read or write in this class uses it.
        /// </summary>
        public string ModuleID
        {
            get
            {
                return myModuleId;
            }
            set
            {
                myModuleId = value;
            }
        }

        public IBaseImmutableConfiguration Subset(string prefix)
        {
            Logger.Instance().Error("LegacyConfiguration.Subset not supported; Subset function; InvalidOperationException");
            throw new InvalidOperationException("LegacyConfiguration.Subset not supported");
        }
        #endregion
    }
}
