/*
 * Supports reading and checking the meta configuration, which lists modules and their
 * configuration providers. CheckRequiredAttribute throws a MetaConfigEntryMissingException with a
 * standard message when an attribute is blank, and ConfigProvider.Validate relies on it. The two
 * serializer_ handlers turn an unknown element or attribute met during XmlSerializer
 * deserialization into a MetaConfigEntryInvalidException that carries the line and position.
 * GetMetaConfigFromAppConfigFile builds a MetaConfig with one XML provider for each module
 * declared in the application config file.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// Checks and readers for the meta configuration: required attributes, unknown elements and
    /// attributes, and the default meta configuration built from the application config file.
    /// </summary>
    [System.ComponentModel.Localizable(false)]
    public static class BaseMetaConfigUtils
    {
        /// <summary>
        /// Selects every child of the sectionGroup named SpcfConfig inside configSections;
        /// normalize-space still matches a name attribute that has surrounding or repeated
        /// whitespace.
        /// </summary>
        private const string CmsSectionGroupXPath = "/configuration/configSections/sectionGroup[normalize-space(@name)='SpcfConfig']/*";
        /// <summary>
        /// Joined with a child's name to give that module's node; for example, a child named Db
        /// gives /configuration/SpcfConfig/Db.
        /// </summary>
        private const string ConfigXpathPrefix = "/configuration/SpcfConfig/";

        public static void CheckRequiredAttribute(string attrValue, string attrName, string nodeName)
        {
            if (BaseConfigUtils.IsStringBlank(attrValue))
            {
                throw new MetaConfigEntryMissingException(attrName, ConstructMissingRequiredAttributeMessage(attrName, nodeName));
            }
        }

        public static string ConstructMissingRequiredAttributeMessage(string attrName, string nodeName)
        {
            // Null names become empty strings; for example, providerClass and custom give:
            // 'providerClass' is a required attribute for node <custom>.
            return "'" + (attrName ?? "") + "' is a required attribute for node <" + (nodeName ?? "") + ">.";
        }

        /// <summary>
        /// Has the UnknownElement event signature. Throwing from it ends deserialization at the
        /// first unknown element, which XmlSerializer would otherwise skip.
        /// </summary>
        internal static void serializer_UnknownElement(object sender, XmlElementEventArgs e)
        {
            string parentNodeName = e.Element.ParentNode != null ? e.Element.ParentNode.Name : "";
            throw new MetaConfigEntryInvalidException(string.Format("Unrecognized element found: <{0}> is not a valid child of <{1}>.  LineNumber: {2}, LinePosition: {3}",
                e.Element.Name, parentNodeName, e.LineNumber, e.LinePosition));
        }

        internal static void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
        {
            string nodeName = e.Attr.OwnerElement != null ? e.Attr.OwnerElement.Name : "";
            throw new MetaConfigEntryInvalidException(string.Format("Unrecognized attribute found: '{0}' is not a valid attribute of <{1}>.  LineNumber: {2}, LinePosition: {3}",
                e.Attr.Name, nodeName, e.LineNumber, e.LinePosition));
        }

        /// <summary>
        /// Each child of the application config file's SpcfConfig section group becomes a module
        /// read from the node /configuration/SpcfConfig/&lt;name&gt; of that file.
        /// </summary>
        internal static MetaConfig GetMetaConfigFromAppConfigFile(string appConfigFile)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // With DTDs prohibited and no resolver, the reader neither processes document type
            // declarations nor fetches external resources.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            XPathDocument appConfigDoc;
            using (XmlReader xmlReader = XmlReader.Create(appConfigFile, settings))
            {
                appConfigDoc = new XPathDocument(xmlReader);
            }

            XPathNodeIterator it = appConfigDoc.CreateNavigator().Select(CmsSectionGroupXPath);
            // With no child in the section group there would be no modules, so this is treated as
            // a failure instead of returning an empty MetaConfig.
            if (it.Count == 0)
            {
                throw new ConfigInitException(string.Format("No default meta configuration found (neither '{0}' nor '{1}' is present) in the application configuration file: {2}",
                    "SpcfMetaConfig", "SpcfConfig", appConfigFile));
            }

            MetaConfig retVal = new MetaConfig();
            while (it.MoveNext())
            {
                // Each child yields a module whose id is its name and whose only provider reads
                // this same application config file at the matching SpcfConfig node.
                string nodeName = it.Current.GetAttribute("name", "");
                Module module = new Module();
                module.Id = nodeName;
                XmlConfigProvider xmlConfigProvider = new XmlConfigProvider();
                xmlConfigProvider.Node = ConfigXpathPrefix + nodeName;
                xmlConfigProvider.File = appConfigFile;
                module.ConfigProviders.Add(xmlConfigProvider);
                retVal.Modules.Add(module);
            }

            return retVal;
        }
    }

    /// <summary>
    /// Section handler of the "SpcfMetaConfig" application config section: hands back the inner
    /// XML so the manager can expand constants before deserializing it.
    /// </summary>
    public class BaseMetaConfigSectionHandler : IConfigurationSectionHandler
    {
        public const string SectionName = "SpcfMetaConfig";

        /// <summary>
        /// Hands back the raw inner XML string instead of a parsed object, or null when there is no
        /// section.
        /// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            return section == null ? null : section.InnerXml;
        }
    }

    /// <summary>
    /// A provider entry of the meta configuration: the provider class, its properties and flags.
    /// </summary>
    [XmlInclude(typeof(CustomConfigProvider))]
    [XmlInclude(typeof(XmlConfigProvider))]
    public abstract class ConfigProvider
    {
        /// <summary>
        /// XmlSerializer adds to this list through the getter because the property has no setter;
        /// the XmlElement attribute maps each &lt;property&gt; child to a Property.
        /// </summary>
        private readonly IList properties = new ArrayList();
        protected string providerType = null;

        [XmlElement("property", typeof(Property))]
        public IList Properties
        {
            get { return properties; }
        }

        [XmlAttribute("providerClass")]
        public virtual string ProviderType
        {
            get { return providerType; }
            set { providerType = value; }
        }

        [XmlAttribute("optional")]
        public virtual bool Optional { get; set; }

        /// <summary>
        /// Stays true when the returnCopy attribute is absent.
        /// </summary>
        [XmlAttribute("returnCopy")]
        public bool ReturnCopy { get; set; } = true;

        public virtual void Validate()
        {
            // Checks providerClass first, then each Property in order, and stops at the first
            // failure.
            BaseMetaConfigUtils.CheckRequiredAttribute(ProviderType, "providerClass", "custom");
            foreach (Property property in properties)
            {
                property.Validate();
            }
        }
    }

    /// <summary>
    /// The meta configuration's constants: providers whose entries expand $$m.name$$ references.
    /// </summary>
    [XmlRoot("constants")]
    public class Constant
    {
        /// <summary>
        /// Children are deserialized by element name, &lt;custom&gt; to CustomConfigProvider and
        /// &lt;xml&gt; to XmlConfigProvider, in document order.
        /// </summary>
        private readonly IList configProviders = new ArrayList();

        [XmlElement("custom", typeof(CustomConfigProvider))]
        [XmlElement("xml", typeof(XmlConfigProvider))]
        public IList ConfigProviders
        {
            get { return configProviders; }
        }
    }

    /// <summary>
    /// A provider entry naming its own IBaseConfigurationProvider class.
    /// </summary>
    [XmlRoot("custom")]
    public class CustomConfigProvider : ConfigProvider
    {
    }
}
