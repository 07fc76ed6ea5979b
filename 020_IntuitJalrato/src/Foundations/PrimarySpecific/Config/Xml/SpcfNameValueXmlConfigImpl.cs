using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Reflect;
using Threading = System.Threading;
using XmlSchema = System.Xml.Schema;
using XmlDom = System.Xml;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config.Xml {
    /// <summary>
    /// This class converts Xml documents into <see cref="ISpcfConfiguration"/>.
    /// Different instance of this class will be specific to the Xml file the
    /// instance processes.  There will always be one instance of the same Xml file.
    /// 
    /// <p>
    /// This class will not check if a parent node element has any attributes, and
    /// all of those parent node's attributes will not be loaded as configurations.
    /// </p>
    /// </summary>
    internal class SpcfNameValueXmlConfigImpl {
        /// <summary>
        /// This is a process-wide cache with one instance per file name, or per resource name plus
        /// assembly name. Hashtable is unsynchronized for writers, so concurrent first calls to
        /// GetInstance can race on Add.
        /// </summary>
        private static readonly Hashtable Instances = new Hashtable();
        /// <summary>
        /// If a node name contains any of these characters, it is treated as an XPath expression
        /// only, with no fallback to a tag-name lookup.
        /// </summary>
        private static readonly char[] XPathChars = new char[] { '/', '*', '[', ']', '@', '=' };
        /// <summary>
        /// This string doubles as the lock object for file access, so every user of the same
        /// instance serializes on it.
        /// </summary>
        private readonly string ConfigurationFile;


        private SpcfNameValueXmlConfigImpl(string configFile) {
            this.ConfigurationFile = configFile;
        }
        /// <summary>
        /// Returns an <c>SpcfNameValueXmlConfigImpl</c> instance for the specified file name.
        /// </summary>
        internal static SpcfNameValueXmlConfigImpl GetInstance(string fileName) {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(fileName, "fileName");

            // The key is the exact string passed in, so two spellings of the same path get
            // separate instances.
            SpcfNameValueXmlConfigImpl retVal = Instances[fileName] as SpcfNameValueXmlConfigImpl;
            if (retVal == null) {
                retVal = new SpcfNameValueXmlConfigImpl(fileName);
                Instances.Add(fileName, retVal);
            }

            return retVal;
        }

        internal static SpcfNameValueXmlConfigImpl GetInstance(string resourceFileName, string embeddedAssembly) {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(resourceFileName, "resourceFileName");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(embeddedAssembly, "embeddedAssembly");

            // The key is the two strings joined with no separator. For example, "ab"+"c" and
            // "a"+"bc" share one cache slot.
            SpcfNameValueXmlConfigImpl retVal = Instances[resourceFileName + embeddedAssembly] as SpcfNameValueXmlConfigImpl;
            if (retVal == null) {
                // The cached instance stores only the resource name. The assembly name must be
                // supplied again to LoadFromAssembly.
                retVal = new SpcfNameValueXmlConfigImpl(resourceFileName);
                Instances.Add(resourceFileName + embeddedAssembly, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Loads configurations from the corresponding <paramref name="nodeName"/> from the Xml configuration file.
        /// <p>
        /// This method will check whether the table file exists or not. If it doesn't exist, and if
        /// the <paramref name="optional"/> is set to <c>true</c>, the configuration will not fail.
        /// </p>
        /// </summary>
        /// <param name="nodeName">
        ///		is the configuration node name whose configuration needs to be retrieved from the Xml document. 
        /// </param>
        /// <param name="optional">
        ///		indicating whether or not to treat non-existing Xml conifguration file as error.
        ///	</param>
        /// <returns>
        /// An <c>instance of ISpcfConfiguration</c>.
        /// </returns>
        /// <exception cref="SpcfConfigInvalidException">
        ///		thrown if an error occurs while reading/parsing the Xml configuration file.
        /// </exception>
        internal ISpcfConfiguration Load(string nodeName, bool optional, ISpcfImmutableConfiguration configConstants) {
            ISpcfConfiguration retconfig;

            // A missing optional file yields an empty configuration instead of an error.
            if (optional && !File.Exists(ConfigurationFile)) {
                retconfig = new SpcfInMemoryConfiguration();
            } else {
                XmlDom.XmlDocument doc = this.LoadXmlDocumentFromFile();
                XmlDom.XmlElement configRoot = this.GetConfigurationNodeByName(doc, nodeName);
                retconfig = ConvertXmlElementToConfiguration(configRoot, this.ConfigurationFile, configConstants);
            }
            return retconfig;
        }

        internal ISpcfConfiguration LoadFromAssembly(string nodeName, bool optional, ISpcfImmutableConfiguration configConstants, string embeddedAssembly) {
            ISpcfConfiguration retconfig = null;
            string resourceContent = null;

            Assembly assembly = SpcfClassImpl.GetAssembly(embeddedAssembly);
            // Manifest resource names are case-sensitive and must match the full embedded name. A
            // null stream means the resource was not found.
            using (Stream resourceStream = assembly.GetManifestResourceStream(ConfigurationFile)) {
                if (resourceStream == null) {
                    throw new SpcfMetaConfigEntryInvalidException("Unable to load configuration from the resource file \"" + ConfigurationFile + "\" in the assembly \"" + embeddedAssembly + "\".");
                }
                using (StreamReader reader = new StreamReader(resourceStream)) {
                    resourceContent = reader.ReadToEnd();
                }
            }

            XmlDom.XmlDocument doc = this.LoadXmlDocumentFromString(resourceContent);
            XmlDom.XmlElement configRoot = this.GetConfigurationNodeByName(doc, nodeName);
            retconfig = ConvertXmlElementToConfiguration(configRoot, this.ConfigurationFile, configConstants);
            return retconfig;
        }


        /// If <paramref name="optional"/> is true and if the Xml file does not exist, the Xml file will be 
        /// created based on a root node whose name is equal to the specified <paramref name="nodeName"/>. 
        /// If the file does not exist and if <paramref name="nodeName"/> is null, then the root node will 
        /// have the name "configuration".
        /// If configurations do not exist they will be created too.
        internal void Store(ISpcfConfiguration config, string nodeName, bool optional) {
            XmlDom.XmlDocument doc = null;
            XmlDom.XmlElement configRoot = null;

            // The read-modify-write sequence is done under the per-file lock so stores to the same
            // instance do not interleave.
            lock (ConfigurationFile) {
                if (optional && !File.Exists(ConfigurationFile)) {
                    doc = new XmlDom.XmlDocument();
                    // A new file gets a root named after the node, or "configuration" when no node
                    // is given. For example, node "AppCfg" produces &lt;AppCfg/&gt;.
                    string rootNodeName = SpcfConfigUtils.IsStringBlank(nodeName) ? "configuration" : nodeName;
                    configRoot = doc.CreateElement(rootNodeName);
                    doc.AppendChild(configRoot);
                } else {
                    doc = this.LoadXmlDocumentFromFile();
                    // For an existing file, the node must already exist. Only its children are
                    // replaced.
                    configRoot = this.GetConfigurationNodeByName(doc, nodeName);
                }

                this.ConvertConfigurationToXmlNodes(configRoot, config);
                this.StoreXmlDocumentToFile(doc);
            }
        }

        private void ConvertConfigurationToXmlNodes(XmlDom.XmlElement configRoot, ISpcfConfiguration config) {
            string configAsXml = null;
            try {
                configAsXml = ConvertConfigurationToXmlString(config);
                // Setting InnerXml replaces every existing child of the node, so entries missing
                // from config are removed from the file.
                configRoot.InnerXml = configAsXml;
            } catch (Exception ex) {
                StringBuilder buff = new StringBuilder("Can not convert configuration to Xml due to inavlid configuration entries. configXml=");
                buff.Append(configAsXml == null ? "<null>" : configAsXml);
                buff.Append(", error=");
                buff.Append(ex.Message);
                // The original exception is not attached as the inner exception. Only its message
                // survives.
                throw new SpcfConfigInvalidException(buff.ToString());
            }
        }


        private static string ConvertConfigurationToXmlString(ISpcfImmutableConfiguration config) {
            StringWriter writer = new StringWriter();
            XmlDom.XmlTextWriter xmlWriter = new XmlDom.XmlTextWriter(writer);
            xmlWriter.Formatting = XmlDom.Formatting.Indented;

            ISpcfIterator<string> iterator = config.Keys;
            while (iterator.HasNext()) {
                string key = iterator.Next();
                // The value is trimmed before writing. Load also trims, so a round trip keeps
                // values stable.
                string val = config.GetString(key).Trim();

                xmlWriter.WriteStartElement("entry");
                xmlWriter.WriteAttributeString("key", key);
                // A value starting with "<" is written unescaped. If it is not well-formed XML,
                // the InnerXml assignment fails and raises SpcfConfigInvalidException.
                if (val.StartsWith("<")) {
                    // values that are Xml fragments are written as raw Xml.
                    xmlWriter.WriteRaw(val);
                } else {
                    xmlWriter.WriteString(val);
                }

                xmlWriter.WriteFullEndElement();
            }
            xmlWriter.Close();

            return writer.ToString();
        }



        /// <summary>
        /// Convert an Xml element object into a <see cref="ISpcfConfiguration"/>.
        /// </summary>
        /// <param name="configRoot">
        /// The root element under which all configurations exist. Each sub-node or <c>entry</c>
        /// node of this root <c>Element</c> is considered to be a part of the resulting <c>ISpcfConfiguration</c>
        /// instance. The sub <c>Element</c> is defined as below:
        /// &lt;entry key="application.name"&gt;value&lt;/entry&gt;
        /// &lt;entry key="url"&gt;http://www.sample.example&lt;/entry&gt;
        /// &lt;entry key="list.of.roles"&gt;
        ///		root&lt;br/&gt;
        ///		guest
        /// &lt;/entry&gt;
        /// </param>
        /// <returns>
        ///		An instance of <see cref="Intuit.Spc.Foundations.Primary.Config.ISpcfConfiguration"/> that contains all configuration
        ///		entries represented by the specified Xml Element Node.
        /// </returns>
        /// <exception cref="SpcfConfigInvalidException">
        ///		if there is an error occurs.
        /// </exception>
        internal static ISpcfConfiguration ConvertXmlElementToConfiguration(XmlDom.XmlElement configRoot, string configFileName, ISpcfImmutableConfiguration constants) {
            ISpcfConfiguration retconfig = new SpcfInMemoryConfiguration();

            XmlDom.XmlNodeList children = configRoot.ChildNodes;
            // Only element children are considered. Text, comments and whitespace between entries
            // are skipped.
            for (int i = 0, size = children.Count; i < size; i++) {
                XmlDom.XmlElement entry = children.Item(i) as XmlDom.XmlElement;
                if (entry != null) {
                    ProcessConfigEntry(retconfig, entry, configRoot.Name, configFileName, constants);
                }
            }

            return retconfig;
        }

        internal static void ProcessConfigEntry(ISpcfConfiguration config, XmlDom.XmlElement entry, string parentNodName, string configFileName, ISpcfImmutableConfiguration constants) {

            // The element name must be exactly "entry", and the comparison is case-sensitive. Any
            // other element fails the whole load.
            if (!entry.Name.Equals("entry")) {
                StringBuilder buff = new StringBuilder("Invalid configuration entry: unrecognized node <");
                buff.Append(entry.Name);
                buff.Append("> under <");
                buff.Append(parentNodName);
                buff.Append("> in configuration file '");
                buff.Append(configFileName);
                buff.Append("'");

                throw new SpcfConfigInvalidException(buff.ToString());
            }

            string key = entry.GetAttribute("key");
            if (SpcfConfigUtils.IsStringBlank(key)) {
                StringBuilder buff = new StringBuilder("Invalid configuration entry: missing required 'key' attribute in one of the <entry> nodes under <");
                buff.Append(parentNodName);
                buff.Append("> in configuration file '");
                buff.Append(configFileName);
                buff.Append("'");

                throw new SpcfConfigInvalidException(buff.ToString());
            }

            string val = "";
            // A single text child yields decoded text. Mixed or element content yields raw XML. An
            // empty entry yields "".
            if (entry.ChildNodes.Count == 1 && (entry.ChildNodes.Item(0) as XmlDom.XmlText) != null) {
                // if this entry only has text, use InnerText, otherwise, use InnerXml
                val = entry.InnerText;
            } else if (entry.ChildNodes.Count > 0) {
                val = entry.InnerXml;
            }

            if (constants != null) {
                string key2 = SpcfConfigUtils.ExpandConstant(constants, key);
                string val2 = SpcfConfigUtils.ExpandConstant(constants, val);

                // ExpandConstant returning null signals an unresolved or malformed reference.
                if (key2 == null || val2 == null) {
                    throw new SpcfConfigInvalidException(key, val, "The configuration key or value contains an invalid constant reference.");
                }

                key = key2;
                val = val2;
            }
            // Whitespace is trimmed, which matters for multi-line values. A duplicate key is
            // handled by SetString.
            config.SetString(key, val.Trim());
        }

        private XmlDom.XmlElement GetConfigurationNodeByName(XmlDom.XmlDocument doc, string nodeName) {
            XmlDom.XmlElement retElement = doc.DocumentElement;
            if (retElement == null) {
                throw new SpcfConfigInvalidException("Missing root element in Xml configuration file: " + this.ConfigurationFile);
            }

            if (!SpcfConfigUtils.IsStringBlank(nodeName)) {
                // The node name is evaluated as XPath from the document. A plain name such as
                // "Cfg" matches only when it is the root element.
                XmlDom.XmlNodeList nodes = doc.SelectNodes(nodeName);
                int size = nodes.Count;
                // A plain name that matched nothing falls back to a search for descendants with
                // that tag name at any depth.
                if (size == 0 && nodeName.IndexOfAny(XPathChars) == -1) {
                    nodes = doc.GetElementsByTagName(nodeName);
                    size = nodes.Count;
                }
                if (size == 0) {
                    StringBuilder buff = new StringBuilder("Unable to find the specified configuration parent node <");
                    buff.Append(nodeName);
                    buff.Append("> in the configuration file '");
                    buff.Append(this.ConfigurationFile);
                    buff.Append("'");

                    throw new SpcfConfigInvalidException(buff.ToString());
                }
                // The parent node must be unique, because there is no way to know which one to
                // use.
                if (size > 1) {
                    StringBuilder buff = new StringBuilder("The specified configuration parent node <");
                    buff.Append(nodeName);
                    buff.Append("> appears more than once in the configuration file '");
                    buff.Append(this.ConfigurationFile);
                    buff.Append("'");

                    throw new SpcfConfigInvalidException(buff.ToString());
                }
                // The XPath result is cast to XmlElement. An expression that selects an attribute
                // or text node throws InvalidCastException.
                retElement = (XmlDom.XmlElement)nodes.Item(0);
            }

            return retElement;
        }

        private XmlDom.XmlDocument LoadXmlDocumentFromFile() {
            XmlDom.XmlDocument doc = new XmlDom.XmlDocument();
            // With no resolver, external DTDs and entities are never fetched while loading.
            doc.XmlResolver = null;

            try {
                doc.PreserveWhitespace = false;
                lock (ConfigurationFile) {
                    doc.Load(ConfigurationFile);
                }

            } catch (XmlDom.XmlException e) {
                StringBuilder buff = new StringBuilder("The configuration file contains malformed/invalid Xml.  fileName=");
                buff.Append(this.ConfigurationFile);
                buff.Append(", error=");
                buff.Append(e.Message);

                throw new SpcfConfigInvalidException(buff.ToString(), e);
            }
            return doc;
        }


        private XmlDom.XmlDocument LoadXmlDocumentFromString(string configString) {
            XmlDom.XmlDocument doc = new XmlDom.XmlDocument();
            doc.XmlResolver = null;

            try {
                doc.PreserveWhitespace = false;
                // This locks on the content string, not on the file name, so it does not
                // coordinate with file access.
                lock (configString) {
                    doc.LoadXml(configString);
                }

            } catch (XmlDom.XmlException e) {
                StringBuilder buff = new StringBuilder("The configuration file contains malformed/invalid Xml.  fileName=");
                buff.Append(this.ConfigurationFile);
                buff.Append(", error=");
                buff.Append(e.Message);

                throw new SpcfConfigInvalidException(buff.ToString(), e);
            }
            return doc;
        }


        private void StoreXmlDocumentToFile(XmlDom.XmlDocument xmlDoc) {
            // The directory is never created, so a store to a path whose directory is missing
            // fails.
            string parentDir = System.IO.Path.GetDirectoryName(ConfigurationFile);
            if (!string.IsNullOrEmpty(parentDir) && !Directory.Exists(parentDir)) {
                throw new SpcfMetaConfigEntryInvalidException("The parent directory/directories for the configuration file specified in the meta configuration does not exist.  configurationFile=" + this.ConfigurationFile);
            }
            xmlDoc.Save(this.ConfigurationFile);
        }

    }
}
