/*
 * Loads and stores name-value configuration for one source path, and instances are shared through
 * a static table keyed by path and assembly name. Load reads a file and LoadFromAssembly reads an
 * embedded resource. Both locate the parent node with GetConfigurationNodeByName and turn its
 * entry children into a BaseInMemoryConfiguration through ConvertXmlElementToConfiguration. Store
 * rebuilds all entries under the parent node and saves the whole file. File reads and writes lock
 * on the instance's path string, so Load and Store calls through one shared instance do not
 * overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// Reads and writes "name-value" XML configuration: &lt;entry key="k"&gt;value&lt;/entry&gt;
    /// children under a parent node of a file or of an assembly resource. One instance per source.
    /// </summary>
    [System.ComponentModel.Localizable(false)]
    public class BaseNameValueXmlConfigImpl
    {
        /// <summary>
        /// Keyed by fileName followed directly by the assembly name, so a plain file is keyed by
        /// its path alone; for example, cfg.xml with assembly App gives cfg.xmlApp.
        /// </summary>
        private static readonly Dictionary<string, BaseNameValueXmlConfigImpl> Instances = new Dictionary<string, BaseNameValueXmlConfigImpl>();
        /// <summary>
        /// When a node name contains any of these, it is taken only as an XPath expression; without
        /// them, a name that XPath does not match is looked up again as a tag name.
        /// </summary>
        private static readonly char[] XPathChars = new char[] { '/', '*', '[', ']', '@', '=' };
        private readonly string ConfigurationFile;

        private BaseNameValueXmlConfigImpl(string configFile)
        {
            ConfigurationFile = configFile;
        }

        internal static BaseNameValueXmlConfigImpl GetInstance(string fileName)
        {
            return GetInstance(fileName, string.Empty);
        }

        internal static BaseNameValueXmlConfigImpl GetInstance(string fileName, string embeddedAssembly)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // The lock makes the lookup and insert one step, so concurrent callers asking for the
            // same key share one instance.
            lock (Instances)
            {
                BaseNameValueXmlConfigImpl retVal;
                if (!Instances.TryGetValue(fileName + embeddedAssembly, out retVal))
                {
                    retVal = new BaseNameValueXmlConfigImpl(fileName);
                    Instances.Add(fileName + embeddedAssembly, retVal);
                }

                return retVal;
            }
        }

        internal IBaseConfiguration Load(string nodeName, bool optional, IBaseImmutableConfiguration configConstants)
        {
            // A missing optional file gives an empty configuration instead of an error; a missing
            // required file fails when doc.Load tries to open it.
            if (optional && !File.Exists(ConfigurationFile))
            {
                return new BaseInMemoryConfiguration();
            }

            XmlDocument doc = new XmlDocument();
            // Without a resolver, external resources that the document references are not fetched.
            doc.XmlResolver = null;
            try
            {
                lock (ConfigurationFile)
                {
                    doc.Load(ConfigurationFile);
                }
            }
            catch (XmlException e)
            {
                // Only malformed XML is wrapped here; I/O errors reach the caller unchanged.
                throw new ConfigInvalidException("The configuration file contains malformed/invalid Xml.  fileName=" + ConfigurationFile + ", error=" + e.Message, e);
            }

            return ConvertXmlElementToConfiguration(GetConfigurationNodeByName(doc, nodeName), ConfigurationFile, configConstants);
        }

        internal IBaseConfiguration LoadFromAssembly(string nodeName, bool optional, IBaseImmutableConfiguration configConstants, string embeddedAssembly)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Here ConfigurationFile names a manifest resource inside the assembly loaded by name,
            // and a missing resource throws.
            using (Stream resourceStream = Assembly.Load(embeddedAssembly).GetManifestResourceStream(ConfigurationFile))
            {
                if (resourceStream == null)
                {
                    throw new MetaConfigEntryInvalidException("Unable to load configuration from the resource file \"" + ConfigurationFile + "\" in the assembly \"" + embeddedAssembly + "\".");
                }

                doc.Load(resourceStream);
            }

            return ConvertXmlElementToConfiguration(GetConfigurationNodeByName(doc, nodeName), ConfigurationFile, configConstants);
        }

        internal void Store(IBaseConfiguration config, string nodeName, bool optional)
        {
            // The whole read, modify and write runs under the path lock, so two stores through
            // this instance cannot interleave.
            lock (ConfigurationFile)
            {
                XmlDocument doc = new XmlDocument();
                XmlElement configRoot;
                // An optional file that does not exist yet is started as a new document whose root
                // is the node name, or configuration when the name is blank.
                if (optional && !File.Exists(ConfigurationFile))
                {
                    configRoot = doc.CreateElement(BaseConfigUtils.IsStringBlank(nodeName) ? "configuration" : nodeName);
                    doc.AppendChild(configRoot);
                }
                else
                {
                    doc.XmlResolver = null;
                    doc.Load(ConfigurationFile);
                    configRoot = GetConfigurationNodeByName(doc, nodeName);
                }

                StringBuilder entries = new StringBuilder();
                using (XmlWriter xmlWriter = XmlWriter.Create(entries, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment, Indent = true }))
                {
                    foreach (string key in config.Keys)
                    {
                        // Every value is trimmed before writing, which matches the trimming
                        // ConvertXmlElementToConfiguration applies when reading.
                        string val = config.GetString(key).Trim();
                        xmlWriter.WriteStartElement("entry");
                        xmlWriter.WriteAttributeString("key", key);
                        // A value starting with < is written as raw markup, so nested XML that was
                        // read through InnerXml goes back as elements; for example, <a>1</a> stays
                        // an element, while 1 < 2 is escaped as text.
                        if (val.StartsWith("<"))
                        {
                            xmlWriter.WriteRaw(val);
                        }
                        else
                        {
                            xmlWriter.WriteString(val);
                        }

                        // WriteFullEndElement writes an empty value as <entry key="k"></entry>
                        // instead of a self-closed tag.
                        xmlWriter.WriteFullEndElement();
                    }
                }

                // Replaces all existing children of the parent node, so keys that config lacks are
                // removed from the file.
                configRoot.InnerXml = entries.ToString();
                string parentDir = Path.GetDirectoryName(ConfigurationFile);
                // Checked before saving so that a missing directory surfaces as a meta
                // configuration error; an empty directory part means the current directory.
                if (!string.IsNullOrEmpty(parentDir) && !Directory.Exists(parentDir))
                {
                    throw new MetaConfigEntryInvalidException("The parent directory/directories for the configuration file specified in the meta configuration does not exist.  configurationFile=" + ConfigurationFile);
                }

                doc.Save(ConfigurationFile);
            }
        }

        /// <summary>
        /// Each &lt;entry key="..."&gt; child becomes one entry: its text, or its inner XML when it
        /// holds elements. $$m.name$$ constants in keys and values are expanded.
        /// </summary>
        public static IBaseConfiguration ConvertXmlElementToConfiguration(XmlElement configRoot, string configFileName, IBaseImmutableConfiguration constants)
        {
            IBaseConfiguration retconfig = new BaseInMemoryConfiguration();
            foreach (XmlNode child in configRoot.ChildNodes)
            {
                // Comments, whitespace and other children that are not elements are skipped.
                XmlElement entry = child as XmlElement;
                if (entry == null)
                {
                    continue;
                }

                if (entry.Name != "entry")
                {
                    throw new ConfigInvalidException("Invalid configuration entry: unrecognized node <" + entry.Name + "> under <" + configRoot.Name + "> in configuration file '" + configFileName + "'");
                }

                string key = entry.GetAttribute("key");
                if (BaseConfigUtils.IsStringBlank(key))
                {
                    throw new ConfigInvalidException("Invalid configuration entry: missing required 'key' attribute in one of the <entry> nodes under <" + configRoot.Name + "> in configuration file '" + configFileName + "'");
                }

                string val = "";
                // A lone text child gives its decoded text, and any other content keeps its markup
                // through InnerXml; for example, <entry key="a">x &amp; y</entry> gives x & y,
                // <entry key="b"><v/></entry> gives <v />, and an empty entry gives an empty
                // string.
                if (entry.ChildNodes.Count == 1 && entry.ChildNodes[0] is XmlText)
                {
                    val = entry.InnerText;
                }
                else if (entry.ChildNodes.Count > 0)
                {
                    val = entry.InnerXml;
                }

                if (constants != null)
                {
                    string expandedKey = BaseConfigUtils.ExpandConstant(constants, key);
                    string expandedVal = BaseConfigUtils.ExpandConstant(constants, val);
                    // A null from either expansion is taken to mean the constant reference cannot
                    // be resolved.
                    if (expandedKey == null || expandedVal == null)
                    {
                        throw new ConfigInvalidException("The configuration key or value contains an invalid constant reference. id=" + key + ", value=" + val);
                    }

                    key = expandedKey;
                    val = expandedVal;
                }

                // Trimming comes after expansion, so whitespace introduced by a constant is
                // trimmed as well.
                retconfig.SetString(key, val.Trim());
            }

            return retconfig;
        }

        private XmlElement GetConfigurationNodeByName(XmlDocument doc, string nodeName)
        {
            if (doc.DocumentElement == null)
            {
                throw new ConfigInvalidException("Missing root element in Xml configuration file: " + ConfigurationFile);
            }

            // A blank node name means the document root holds the entries.
            if (BaseConfigUtils.IsStringBlank(nodeName))
            {
                return doc.DocumentElement;
            }

            // The name is first tried as XPath from the document node; for example, settings
            // matches only a root named settings, so a nested <settings> is found by the tag-name
            // fallback.
            XmlNodeList nodes = doc.SelectNodes(nodeName);
            if (nodes.Count == 0 && nodeName.IndexOfAny(XPathChars) == -1)
            {
                nodes = doc.GetElementsByTagName(nodeName);
            }

            // Exactly one match is required; no match and several matches both throw, with the
            // count in the message.
            if (nodes.Count != 1)
            {
                throw new ConfigInvalidException("The configuration parent node <" + nodeName + "> appears " + nodes.Count + " times in the configuration file '" + ConfigurationFile + "'");
            }

            // The cast throws when the single match is not an element, for example an XPath that
            // selects an attribute.
            return (XmlElement)nodes[0];
        }
    }
}
