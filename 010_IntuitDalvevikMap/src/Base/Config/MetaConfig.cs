using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using System.Reflection;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Map.Base.Config
{
    ///
    /// <summary>
    /// MetaConfig represents a meta form of configuration where other configuration can be loaded
    /// from.
    /// </summary>
    ///
    [Localizable(false)]
    [XmlRoot("meta-config")]
    public class MetaConfig
    {
        #region Properties

        /// <value>
        /// A collection of modules defined in this meta-configuration.
        /// It should be mentioned that we don't call it Taxonomy in session 
        /// (just remind ourselves we are not building EAI.Config. We are not defining 
        /// the config strucure here. At run-time, user can provide whatever structure
        /// they like as long as it's compatible with IBaseConfiguration.
        ///
        /// To the MetaConfig concept, everything is a module, because realistically,
        /// that's what we are dealing with. A module could represent any configurable chunk
        /// of software.
        /// </value>
        [XmlElement("module", typeof(Module), IsNullable = false)]
        public IList Modules
        {
            // XmlSerializer fills this list through the getter, so there is no setter; the list is
            // never null unless a subclass replaces it.
            get
            {
                return this.modules;
            }
        }

        /// <value>
        /// Constants represent some special configuration that are user defined.
        /// This constants section is removed from the main meta-config in order
        /// to deal with relative location by xml-base configuration constants, which
        /// requires the constants section to be loaded so that it knows where to load
        /// the configuration base on a relative base.
        /// </value>
        [XmlElement("constants", typeof(Constant), IsNullable = false)]
        public IList Constants
        {
            get
            {
                return this.constants;
            }
        }

        #endregion

        #region Private members

        /// <value>
        /// Used to store all modules this configuration provider holds.
        /// </value>
        private IList modules = new ArrayList();
        /// <value>
        /// Contains the constants, which should be one or none at all.
        /// </value>
        private IList constants = new ArrayList();

        #endregion



        #region Helper members

        ///
        /// <summary>
        /// Validates configuration. This validation operation validates the configuration in a thorough manner.
        /// This method depends on the individual provider to validate the configuration and in that way keeps
        /// its use recipe independent.
        /// </summary>
        ///
        public void Validate()
        {
            // An empty meta-config is rejected outright, since nothing could be loaded from it.
            if (null == this.modules || 0 == this.modules.Count)
            {
                throw new MetaConfigEntryMissingException("Modules",
                    "No modules found in meta configuration.");
            }

            // there can only be none or one constant tag in the xml configuration file
            if (null != this.constants && 1 < this.constants.Count)
            {
                // Zero constants sections is allowed; two or more are rejected because the
                // constants must resolve to a single set before modules are located.
                throw new MetaConfigEntryMissingException("Constants",
                    "More than one constant tag found in meta configuration.");
            }

            // A single constants section that names no provider is treated as an error rather than
            // as "no constants".
            if (null != this.constants && 1 == this.constants.Count
                 && 0 == ((Constant)this.constants[0]).ConfigProviders.Count)
            {
                throw new MetaConfigEntryMissingException("Constants",
                    "Need at least one configuration provider in the constants tag.");
            }

            // Ids seen so far, used only for the duplicate check; the stored value is ignored.
            Hashtable moduleIdTable = new Hashtable(this.modules.Count);
            for (int i = 0; i < this.modules.Count; ++i)
            {
                Module module = (Module)this.modules[i];

                // The duplicate check runs before the module's own validation, so a repeated id is
                // reported even when that module is also invalid. A null id would fail here before
                // Module.Validate could report it as missing.
                if (moduleIdTable.Contains(module.Id))
                {
                    throw new MetaConfigEntryInvalidException("Duplicate module id found in meta configuration: " + module.Id);
                }

                // The id is added only after the module validates, so a failing module stops the
                // loop with nothing further recorded.
                module.Validate();
                moduleIdTable.Add(module.Id, "");
            }
        }

        /// <summary>
        /// Overridden function for easier testing with a UI interface.
        /// </summary>
        /// <returns>Returns the meta-config in readable format.</returns>
        public override string ToString()
        {
            StringBuilder strBuf = new StringBuilder("meta-config modules:\n");
            // Only ids are listed; with no modules the output is just the header line.
            foreach (Module module in this.modules)
            {
                strBuf.Append("id=");
                strBuf.Append(module.Id);
                strBuf.Append("; ");
            }
            return strBuf.ToString();
        }

        #endregion
    }

    /// <summary>
    /// This class is used only during program start up to describe where to load
    /// a configuration entry.
    /// </summary>
    [XmlRoot("module")]
    public class Module
    {
        #region Private members

        private string id;

        /// <summary>
        /// Holds XmlConfigProvider and CustomConfigProvider items, chosen by element name during
        /// deserialization.
        /// </summary>
        private IList configProviders = new ArrayList();
        #endregion


        #region Properties

        /// <value>
        /// Strictly used by the xml-based provider to locate and read the meta-config file.
        /// Specifies what XML document contains the extension information.
        /// </value>
        [XmlElement("xml", typeof(XmlConfigProvider))]
        [XmlElement("custom", typeof(CustomConfigProvider))]
        public IList ConfigProviders
        {
            get
            {
                return this.configProviders;
            }
        }

        /// <value>
        /// Strictly used by the xml-based provider to locate the node.
        /// </value>
        [XmlAttribute("id")]
        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Validates configuration. This validation operation validates the configuration in a thorough manner.
        /// This method depends on the individual provider to validate the configuration and in that way keeps
        /// its use recipe independent.
        /// </summary>
        public void Validate()
        {
            // The id is checked first, so a module missing both id and providers reports the id.
            BaseMetaConfigUtils.CheckRequiredAttribute(this.id, "id", "module");
            if (this.configProviders == null || 0 == this.configProviders.Count)
            {
                // The exception is keyed by the module id so the failing module can be identified.
                throw new MetaConfigEntryMissingException(id,
                    "At least one configuration provider is required for each module.");
            }

            for (int i = 0; i < this.configProviders.Count; ++i)
            {
                // Every entry must derive from ConfigProvider or this cast throws; each provider
                // validates its own attributes.
                ConfigProvider provider = (ConfigProvider)this.configProviders[i];
                provider.Validate();
            }
        }

        #endregion
    }

    /// <summary>
    /// A generic 'name-value' property, this class is used for providing configuration
    /// constants to the release version of the code. 
    /// </summary>
    [XmlRoot("property")]
    public class Property
    {
        #region Private members

        private string name;
        private string propertyValue;
        #endregion


        #region Properties

        /// <summary>
        /// The name of the configuration constant, this is independent of the 'key'
        /// of the constant and is not used during initialization.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// The value of the configuration constant, this is the actual physical value
        /// that gets loaded into the configration constant's dictionary.
        /// </summary>
        [XmlAttribute("value")]
        public string Value
        {
            get
            {
                return this.propertyValue;
            }
            set
            {
                this.propertyValue = value;
            }
        }
        #endregion


        #region Helper methods

        /// <summary>
        /// Validates configuration. This validation operation validates the configuration in a thorough manner.
        /// This method depends on the individual provider to validate the configuration and in that way keeps
        /// its use recipe independent.
        /// </summary>
        public void Validate()
        {
            BaseMetaConfigUtils.CheckRequiredAttribute(this.Name, "name", "property");

            // Only null fails here, so an empty value attribute is accepted while the name must
            // pass the required-attribute check.
            if (this.propertyValue == null)
            {
                String msg = BaseMetaConfigUtils.ConstructMissingRequiredAttributeMessage("value", "property");
                throw new MetaConfigEntryMissingException("value", msg);
            }
        }

        #endregion
    }


    ///
    /// <summary>
    /// Describes a element in the MetaConfiguration file. XmlConfigProvider will search for
    /// and read in one node for all its extension data.
    /// </summary>
    ///
    [XmlRoot("xml")]
    public class XmlConfigProvider : ConfigProvider
    {
        // Indicates if the configuration is provided within a module (embedded). The configuration
        // constants will have the location of the extension configuration identified
        private bool embedded;
        /// <summary>
        /// Starts empty rather than null, so reading it when the attribute is absent yields an
        /// empty string.
        /// </summary>
        private string embeddedAssembly = string.Empty;
        #region Properties

        /// <value>
        /// Indicates the filename of the configuration file that is required to to read in extended
        /// configuration.
        /// </value>
        [XmlAttribute("file")]
        public string File { get; set; }

        /// <value>
        /// An absolute XPath expression used to identify the XML node for this module's configuration
        /// </value>
        [XmlAttribute("node")]
        public string Node { get; set; }

        /// <value>
        /// Workaround for file parameters . Temp soultion until configuration constants will be removed
        /// </value>
        [XmlAttribute("useClasspath")]
        public bool UseClasspath { get; set; }

        /// <value>
        /// Indicates whether the configuration file is loaded from an embedded resource.
        /// </value>
        [XmlAttribute("embedded")]
        public bool Embedded
        {
            get
            {
                return this.embedded;
            }
            set
            {
                this.embedded = value;
            }
        }

        /// <value>
        /// The name of the assembly to load the embedded resource from.
        /// </value>
        [XmlAttribute("embeddedAssembly")]
        public string EmbeddedAssembly
        {
            get
            {
                return this.embeddedAssembly;
            }
            set
            {
                this.embeddedAssembly = value;
            }
        }

        /// <summary>
        /// Gets or sets the provider type; falls back to the default XML configuration provider when blank.
        /// </summary>
        [XmlAttribute("providerClass")]
        public override string ProviderType
        {
            get
            {
                // A blank type is replaced by the default on first read and the default is stored
                // back, so later reads return it too.
                if (BaseConfigUtils.IsStringBlank(this.providerType))
                {
                    this.providerType = DefaultProviderType;
                }
                return this.providerType;
            }
            set
            {
                this.providerType = value;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Validates configuration. This validation operation represents a comprehensive validation of the
        /// configuration.
        /// </summary>
        public override void Validate()
        {
            // Base validation runs first, so its errors take precedence over a missing file
            // attribute.
            base.Validate();
            BaseMetaConfigUtils.CheckRequiredAttribute(this.File, "file", "xml");
        }

        #endregion

        #region Constants

        /// <value>
        /// Represents a default implementation type for an XML configuration provider.
        /// </value>
        private static readonly string DefaultProviderType = typeof(BaseXmlConfigurationProvider).FullName;

        #endregion
    }

}
