/*
 * Turns meta-configuration sources into the MetaConfig object graph and checks that graph. When no
 * meta-config XML is supplied, GetMetaConfigFromAppConfigFile reads the application config file
 * and builds one Module per section declared in the SpcfConfig section group. Each of those
 * modules gets a single XmlConfigProvider that points back into the same file. Module, Property
 * and XmlConfigProvider are the XmlSerializer mapping of the module, property and xml elements.
 * Validate descends from a module to its providers and then to their properties, throwing on the
 * first missing required attribute. The two unknown-markup handlers are hooked to the serializer,
 * so any unmapped element or attribute stops deserialization with a message that gives its
 * position.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Primary.Config;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config.MetaData
{
	/// <summary>
	/// Provides XML meta-configuration parsing utility methods.
	/// </summary>
	internal class SpcfMetaConfigUtils
    {
        #region Static Utility Methods

        /// <summary>
        /// Every Validate method calls this for its required attributes. It throws
        /// SpcfMetaConfigEntryMissingException, keyed by the attribute name, when
        /// SpcfConfigUtils.IsStringBlank judges the value blank. A validation pass therefore stops
        /// at the first missing attribute rather than collecting them all.
        /// </summary>
        internal static void CheckRequiredAttribute(String attrValue, String attrName, String nodeName)
        {
            if (SpcfConfigUtils.IsStringBlank(attrValue))
            {
                String msg = ConstructMissingRequiredAttributeMessage(attrName, nodeName);
                throw new SpcfMetaConfigEntryMissingException(attrName, msg);
            }
        }

        /// <summary>
        /// Builds the text used by CheckRequiredAttribute and Property.Validate. For attrName "id"
        /// and nodeName "module" it yields 'id' is a required attribute for node &lt;module&gt;.
        /// The extra capacity of 39 is exactly the fixed text: 1 for the opening quote, 36 for the
        /// middle part and 2 for the closing "&gt;.".
        /// </summary>
        internal static String ConstructMissingRequiredAttributeMessage(String attrName, String nodeName)
        {
            StringBuilder sb = new StringBuilder(attrName.Length + nodeName.Length + 39);
            sb.Append("'");
            sb.Append(attrName == null ? "" : attrName);
            sb.Append("' is a required attribute for node <");
            sb.Append(nodeName == null ? "" : nodeName);
            sb.Append(">.");
            return sb.ToString();
        }

        /// <summary>
        /// Handler for XmlSerializer.UnknownElement. The serializer would otherwise skip an element
        /// the MetaConfig mapping does not know; throwing here makes such an element abort
        /// deserialization instead. The throw happens inside Deserialize, so the serializer wraps
        /// it, and DeserializeMetaConfig unwraps the inner message.
        /// </summary>
        internal static void serializer_UnknownElement(object sender, XmlElementEventArgs e)
        {
            // NOTE: need to adjust how this is about in cases where the schema is
            // order-insensitive.
            String parentNodeName = "";
            // Without a parent node the message shows empty angle brackets in place of the parent
            // name.
            if (e.Element.ParentNode != null)
            {
                parentNodeName = e.Element.ParentNode.Name;
            }
            StringBuilder sb = new StringBuilder("Unrecognized element found: <");
            sb.Append( e.Element.Name);
            sb.Append("> is not a valid child of <");
            sb.Append(parentNodeName);
            sb.Append(">.  LineNumber: ");
            // When hooked in DeserializeMetaConfig, line and position refer to the trimmed,
            // constant-expanded string that was parsed. That string can differ from the original
            // source text.
            sb.Append( e.LineNumber);
            sb.Append(", LinePosition: ");
            sb.Append( e.LinePosition);
            throw new SpcfMetaConfigEntryInvalidException(sb.ToString());
        }

        /// <summary>
        /// Same contract as serializer_UnknownElement, but for attributes: an attribute that maps
        /// to no property, such as a misspelt providerClass, aborts deserialization.
        /// </summary>
        internal static void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            // NOTE: need to adjust how this is about in cases where the schema is
            // order-insensitive.
            String nodeName = "";
            // OwnerElement may be null, which leaves the element name empty in the message.
            if (e.Attr.OwnerElement != null)
            {
                nodeName = e.Attr.OwnerElement.Name;
            }
            StringBuilder sb = new StringBuilder("Unrecognized attribute found: '");
            sb.Append( e.Attr.Name);
            sb.Append("' is not a valid attribute of <");
            sb.Append(nodeName);
            sb.Append(">.  LineNumber: ");
            sb.Append( e.LineNumber);
            sb.Append(", LinePosition: ");
            sb.Append( e.LinePosition);
            throw new SpcfMetaConfigEntryInvalidException(sb.ToString());
        }

        /// <summary>
        /// Fallback Init uses when no meta-config XML is available; it builds a MetaConfig directly
        /// from the application config file. Each child of the configSections sectionGroup named
        /// SpcfConfig becomes a module whose id is that child's name attribute. Its
        /// XmlConfigProvider reads /configuration/SpcfConfig/&lt;name&gt; from the same file. For
        /// example, a section named logging yields module id logging with node
        /// /configuration/SpcfConfig/logging.
        /// </summary>
        protected internal static MetaConfig GetMetaConfigFromAppConfigFile(String appConfigFile)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // A DTD in the file makes XmlReader throw instead of being processed. With the null
            // resolver, nothing external is fetched while reading.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            XPathDocument appConfigDoc;
            using (XmlReader xmlReader = XmlReader.Create(appConfigFile, settings))
            {
                // The reader is needed only while the XPathDocument is built. The document keeps
                // its own in-memory copy, so the file can be closed as soon as the using block
                // ends.
                appConfigDoc = new XPathDocument(xmlReader);
            }
            XPathNavigator navi = appConfigDoc.CreateNavigator();
            // Selects the section declarations, not the SpcfConfig content itself. Because of
            // normalize-space, a name written with surrounding spaces, such as " SpcfConfig ",
            // still matches.
            XPathNodeIterator it = navi.Select(SpcfCmsSectionGroupXPath);
            // With no matching section group there is nothing to build modules from, so loading
            // fails outright.
            if (it.Count == 0)
            {
                String msg = String.Format("No default meta configuration found (neither '{0}' nor '{1}' is present) in the application configuration file: {2}"
                    , "SpcfMetaConfig", "SpcfConfig", appConfigFile);
                throw new SpcfCannotLoadMetaConfigException(msg);
            }
            MetaConfig retVal = new MetaConfig();
            while(it.MoveNext())
            {
                // GetAttribute with an empty namespace URI reads the unqualified name attribute.
                // Both the module id and the provider's node path are derived from it.
                String nodeName = it.Current.GetAttribute("name", "");
                Module module = new Module();
                module.Id = nodeName;
                XmlConfigProvider xmlConfigProvider = CreateXmlConfigProvider(appConfigFile, nodeName);
                module.ConfigProviders.Add(xmlConfigProvider);
                // Modules are added in document order. Repeated names are left for
                // MetaConfig.Validate to reject as duplicate ids.
                retVal.Modules.Add(module);
            }

            return retVal;
        }
 
        /// <summary> 
        /// Creates an xml configuration provider for the given node of the given file
        /// </summary>
        private static XmlConfigProvider CreateXmlConfigProvider(String configFile, String nodeName)
        {
            XmlConfigProvider retVal = new XmlConfigProvider();
            // Node is an absolute XPath into the file; for example, node name cache gives
            // /configuration/SpcfConfig/cache. ProviderType is left unset, so the
            // XmlConfigProvider getter supplies its default type.
            retVal.Node = SpcfConfigXpathPrefix + nodeName;
            retVal.File = configFile;
            return retVal;
        }

        private static StringResourceConfigProvider CreateStringResourceConfigProvider(String resourceName, String resourceAssembly, String culture)
        {
            StringResourceConfigProvider retVal = new StringResourceConfigProvider();
            retVal.ResourceName = resourceName;
            retVal.ResourceAssembly = resourceAssembly;
            retVal.Culture = culture;
            return retVal;
        }

        /// <summary>
        /// Matches every child element (*) of the sectionGroup, that is, each section declared
        /// inside it.
        /// </summary>
        private static readonly String SpcfCmsSectionGroupXPath = "/configuration/configSections/sectionGroup[normalize-space(@name)='SpcfConfig']/*";
        /// <summary>
        /// Joined with a section name to form the node path of the provider for that module.
        /// </summary>
        private static readonly String SpcfConfigXpathPrefix = "/configuration/SpcfConfig/";
        #endregion Static Utility Methods


    }

    /// <summary>
    /// Represents an individual configuration module in the meta-config.
    /// </summary>
    [XmlRoot("module")]
    public class Module
    {
        /// <summary>
        /// Gets a IList of <see cref="ConfigProvider"/> instances.
        /// </summary>
        [XmlElement("stringResource", typeof(StringResourceConfigProvider))]
        [XmlElement("custom", typeof(CustomConfigProvider))]
        [XmlElement("xml", typeof(XmlConfigProvider))]
        public IList ConfigProviders
        {
            get
            {
                return configProviders;
            }
        }
        
        /// <summary>
        /// Gets/sets the <c>id</c> XML attribute.
        /// </summary>
        [XmlAttribute("id")]
        public String Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Called from MetaConfig.Validate after the duplicate-id check. A module needs an id and
        /// at least one provider. Each provider's own Validate then runs in list order, so the
        /// first failing provider determines the exception.
        /// </summary>
        public void Validate()
        {
            SpcfMetaConfigUtils.CheckRequiredAttribute(id, "id", "module");
            if (configProviders == null || configProviders.Count == 0)
            {
                // The exception is keyed by the module id rather than by an attribute name, so the
                // message identifies which module has no providers.
                throw new SpcfMetaConfigEntryMissingException(id, "At least one configuration provider is required for each module.");
            }
            for (int i = 0; i < configProviders.Count; i++)
            {
                ((ConfigProvider)configProviders[i]).Validate();
            }
        }

        #region Instance Fields
        private IList configProviders = new ArrayList();
        private String id;                         
        #endregion
    }

    /// <summary>
    /// Description of Property.
    /// 
    /// Maps to the <c>property</c> tag of a provider.
    /// </summary>
    [XmlRoot("property")]
    public class Property
    {
        private String name;
        private String propertyValue;

        /// <summary>
        /// Sets/gets the <c>name</c> attribute.
        /// </summary>
        [XmlAttribute("name")]
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Sets/gets the <c>value</c> attribute.
        /// </summary>
        [XmlAttribute("value")]
        public String Value
        {
            get
            {
                return propertyValue;
            }
            set
            {
                propertyValue = value;
            }
        }

        /// <summary>
        /// Name goes through the blank check, but value is only checked for null. So value="" is
        /// accepted, while an omitted value attribute is rejected.
        /// </summary>
        public void Validate()
        {
            SpcfMetaConfigUtils.CheckRequiredAttribute(name, "name", "property");
            if (propertyValue == null)
            {
                // Builds the same message text CheckRequiredAttribute would, but skips its blank
                // test.
                String msg = SpcfMetaConfigUtils.ConstructMissingRequiredAttributeMessage("value", "property");
                throw new SpcfMetaConfigEntryMissingException("value", msg);
            }
        }
    }

    /// <summary>
    /// A .NET <see cref="IConfigurationSectionHandler"/> that retrieves the "SpcfMetaConfig" entry from
    /// <c>&lt;configSections&gt;</c> in App.config or Web.config.
    /// </summary>
    internal class SpcfMetaConfigSectionHandler : IConfigurationSectionHandler
    {
        /// <summary>
        /// The name this handler must be registered under in configSections; Init passes it to
        /// ConfigurationManager.GetSection.
        /// </summary>
        public const String SectionName = "SpcfMetaConfig";

        public SpcfMetaConfigSectionHandler()
        {
        }

        /// <summary>
        /// Returns the raw XML of the "&lt;SpcfMetaConfig&gt;" element, if
        /// found.  This Object is the original XML configuration.
        /// </summary>
        /// <returns>The raw XML String of the &lt;SpcfMetaConfig&gt; element.  If the
        /// SpcfMetaConfigSectionHandler is not registered in the
        /// &lt;configSections&gt;, null is returned.
        /// 
        /// </returns>
        public object Create(object parent, object configContext, XmlNode section)
        {
            // A null section yields null. Init treats that as having no meta-config and falls back
            // to reading the application config file.
            if (section == null)
            {
                return null;
            }
            // InnerXml excludes the SpcfMetaConfig element's own tags, so the section has to wrap
            // a meta-config element, which is the root XmlSerializer expects for MetaConfig. Init
            // trims the whitespace that InnerXml keeps around that element.
            return section.InnerXml;
        }
    }

    /// <summary>
    /// Description of the xml configuration provider.
    /// 
    /// Uses default XML config namespace.
    /// </summary>
    [XmlRoot("xml")]
    public class XmlConfigProvider : ConfigProvider
    {
        /// <summary>
        /// Full name of SpcfXmlConfigurationProvider, substituted when providerClass is blank so
        /// that xml entries may omit that attribute.
        /// </summary>
        private static readonly String DefaultProviderType = typeof(Intuit.Jalrato.Foundations.PrimarySpecific.Config.Xml.SpcfXmlConfigurationProvider).FullName;

        string file;
        string node;
        bool useClasspath;
        bool embedded;
        /// <summary>
        /// Starts as an empty string, while the other attributes start as null or false, so an
        /// unspecified embeddedAssembly reads as empty.
        /// </summary>
        private string embeddedAssembly = String.Empty;

        /// <summary>
        /// Sets/gets the <c>file</c> attribute.
        /// </summary>
        [XmlAttribute("file")]
        public string File
        {
            get
            {
                return file;
            }
            set
            {
                file = value;
            }
        }

        /// <summary>
        /// Sets/gets the <c>node</c> attribute.
        /// </summary>
        [XmlAttribute("node")]
        public string Node
        {
            get
            {
                return node;
            }
            set
            {
                node = value;
            }
        }

        /// <summary>
        /// Sets/gets the <c>useClasspath</c> attribute.
        /// </summary>
        [XmlAttribute("useClasspath")]
        public bool UseClasspath
        {
            get
            {
                return useClasspath;
            }
            set
            {
                useClasspath = value;
            }
        }

        [XmlAttribute("embedded")]
        public bool Embedded
        {
            get
            {
                return embedded;
            }
            set
            {
                embedded = value;
            }
        }

        [XmlAttribute("embeddedAssembly")]
        public String EmbeddedAssembly
        {
            get
            {
                return embeddedAssembly;
            }
            set
            {
                embeddedAssembly = value;
            }
        }

        /// <summary>
        /// Sets/gets the <c>providerType</c>.  Corresponds to <c>providerClass</c> in meta-config.
        /// </summary>
        [XmlAttribute("providerClass")]
        public override String ProviderType
        {
            get
            {
                // Fills in the default on the first read and stores it. Later reads, including the
                // providerClass check in base.Validate, then see the default rather than a blank
                // value.
                if (SpcfConfigUtils.IsStringBlank(this.providerType))
                {
                    this.providerType = DefaultProviderType;
                }
                return providerType;
            }
            set
            {
                providerType = value;
            }
        }

        /// <summary> 
        /// Validates that required attributes are present
        /// </summary>
        public override void Validate()
        {
            // base.Validate reads ProviderType through this override, so its providerClass check
            // passes even when the attribute was omitted. Beyond that only file is required; node,
            // useClasspath and embedded are not checked here.
            base.Validate();
            SpcfMetaConfigUtils.CheckRequiredAttribute(this.File, "file", "xml");
        }
    }
}
