using System.Xml;
using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// Static access to the configuration modules of BaseConfigurationManager.Instance. Reads
    /// of a module the meta configuration does not declare give null or the default; writes
    /// are stored through the module's last provider at once.
    /// </summary>
    public static class ConfigManager
    {
        /// <summary>
        /// The key whose value holds the XML settings fragment (&lt;Item Section="..."/&gt;
        /// elements) that GetStringUsingXPath callers query.
        /// </summary>
        public const string ConfigSettingsKey = "ConfigSettings";

        public static BaseConfigurationManager Instance
        {
            get { return BaseConfigurationManager.Instance; }
        }

        public static IBaseConfiguration GetConfiguration(string configName)
        {
            BaseConfigurationManager manager = Instance;
            return manager.HasModuleId(configName) ? manager.GetConfiguration(configName) : null;
        }

        public static string GetString(string configName, string key, string defaultValue)
        {
            IBaseConfiguration config = GetConfiguration(configName);
            return config == null ? defaultValue : config.GetString(key, defaultValue);
        }

        public static bool GetBoolean(string configName, string key, bool defaultValue)
        {
            IBaseConfiguration config = GetConfiguration(configName);
            return config == null ? defaultValue : config.GetBoolean(key, defaultValue);
        }

        public static void SetString(string configName, string key, string value)
        {
            IBaseConfiguration config = Instance.GetConfiguration(configName);
            config.SetString(key, value);
            Instance.StoreConfiguration(configName, config);
        }

        public static void SetBoolean(string configName, string key, bool value)
        {
            IBaseConfiguration config = Instance.GetConfiguration(configName);
            config.SetBoolean(key, value);
            Instance.StoreConfiguration(configName, config);
        }

        /// <summary>
        /// Reads the value of key as an XML fragment and returns the value of the first node the
        /// XPath selects, or defaultValue when the key or the node is missing.
        /// </summary>
        public static string GetStringUsingXPath(string configName, string key, string xpath, string defaultValue)
        {
            string xml = GetString(configName, key, string.Empty);
            if (string.IsNullOrEmpty(xml))
            {
                return defaultValue;
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml("<ConfigManagerXPathRoot>" + xml + "</ConfigManagerXPathRoot>");
            XmlNode node = doc.DocumentElement.SelectSingleNode(xpath);
            if (node == null)
            {
                return defaultValue;
            }

            return node.NodeType == XmlNodeType.Element ? node.InnerText : node.Value;
        }
    }
}
