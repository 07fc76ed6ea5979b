/*
 * Builds a meta-configuration string whose modules each point at a fresh temporary XML file of
 * key/value entries, resets the configuration manager and installs that string. The
 * WntaConfiguration module is written on every construction; the other four modules are written
 * only when their dictionary is non-null. Dispose resets the manager again, puts back the
 * meta-configuration captured at construction if there was one, and deletes every file written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Tests.Returns
{
    /// <summary>
    /// Points the product's WntaConfiguration module (and, when given, its URL configuration, user
    /// preferences, entitlement and product attributes) at
    /// XML files holding the given entries; the configuration in place before comes back on
    /// Dispose.
    /// </summary>
    internal sealed class WntaConfig : IDisposable
    {
        private readonly List<string> myFiles = new List<string>();
        /// <summary>
        /// Read by the field initializer, before the constructor body replaces MetaConfiguration,
        /// so this holds the configuration that Dispose restores.
        /// </summary>
        private readonly string myPrevious = BaseConfigurationManager.MetaConfiguration;

        public WntaConfig(IDictionary<string, string> entries, IDictionary<string, string> urls = null, IDictionary<string, string> preferences = null, IDictionary<string, string> entitlementAttributes = null, IDictionary<string, string> productAttributes = null)
        {
            string meta = "<meta-config>" + Module(ConfigConst.WntaConfiguration, entries);
            if (urls != null)
                meta += Module(ConfigConst.ProductUrlConfiguration, urls);
            if (preferences != null)
                meta += Module(ConfigConst.WntaPreferences, preferences);
            if (entitlementAttributes != null)
                meta += Module(ConfigConst.ProductEntitlementAttributes, entitlementAttributes);
            if (productAttributes != null)
                meta += Module(ConfigConst.ProductAttributes, productAttributes);
            // The manager's instance is reset before the new meta-configuration is set, and reset
            // again in Dispose before the old one is restored.
            BaseConfigurationManager.TestOnlyResetInstance();
            BaseConfigurationManager.MetaConfiguration = meta + "</meta-config>";
        }

        private string Module(string id, IDictionary<string, string> entries)
        {
            // A new GUID in each name keeps two modules, or two live instances, from sharing a
            // file, e.g. returns-<id>-<guid>.xml in the temp folder.
            string file = Path.Combine(Path.GetTempPath(), "returns-" + id + "-" + Guid.NewGuid() + ".xml");
            string xml = "<configuration>";
            // Keys and values pass through SecurityElement.Escape so that characters such as <, &
            // or quotes cannot break the XML; an empty dictionary gives an empty configuration
            // element.
            foreach (var entry in entries)
                xml += "<entry key=\"" + SecurityElement.Escape(entry.Key) + "\">" + SecurityElement.Escape(entry.Value) + "</entry>";
            File.WriteAllText(file, xml + "</configuration>");
            // Recorded so that Dispose deletes it.
            myFiles.Add(file);
            return "<module id=\"" + id + "\"><xml file=\"" + file + "\" /></module>";
        }

        public void Dispose()
        {
            BaseConfigurationManager.TestOnlyResetInstance();
            // With no previous meta-configuration (null), the manager is only reset rather than
            // given a value.
            if (myPrevious != null)
                BaseConfigurationManager.MetaConfiguration = myPrevious;
            myFiles.ForEach(File.Delete);
        }
    }
}
