using System;
using System.Collections;
using System.Xml.Serialization;

using Intuit.Jalrato.Foundations.Primary.Config;

#pragma warning disable 1591

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config.MetaData
{
    /// <summary>
    /// Description of Config.
    /// </summary>
    [XmlInclude(typeof(CustomConfigProvider))]
    [XmlInclude(typeof(XmlConfigProvider))]
    [XmlInclude(typeof(StringResourceConfigProvider))]
    public abstract class ConfigProvider
    {

        /// <summary>
        /// Gets the list of <see cref="Property"/> entries of this provider.
        /// </summary>
        [XmlElement("property", typeof (Property))]
        public IList Properties
        {
            get
            {
                return properties;
            }
        }

        /// <summary>
        /// Sets/gets the <c>providerType</c>.  Corresponds to <c>providerClass</c> in meta-config.
        /// </summary>
        [XmlAttribute("providerClass"), CLSCompliant(false)]
        public virtual string ProviderType
        {
            get
            {
                return providerType;
            }
            set
            {
                providerType = value;
            }
        }

        /// <summary>
        /// Sets/gets the <c>optional</c> boolean attribute.  Defaults to <c>false</c>.
        /// </summary>
        [XmlAttribute("optional")]
        public virtual bool Optional
        {
            get
            {
                return optional;
            }
            set
            {
                optional = value;
            }

        }

        /// <summary>
        /// Sets/gets the <c>returnCopy</c> boolean attribute. 
        /// </summary>
        [XmlAttribute("returnCopy")]
        public bool ReturnCopy
        {
            get{
                return returnCopy;
            }
            set{
                returnCopy = value;
            }
        }

        /// <summary> 
        /// Validates that required attributes are present
        /// </summary>
        public virtual void Validate()
        {
            // The node name passed is "custom" for every subclass, so a missing providerClass
            // always names that node in the message.
            SpcfMetaConfigUtils.CheckRequiredAttribute(ProviderType, "providerClass", "custom");
            for (int i = 0; i < properties.Count; i++)
            {
                ((Property)properties[i]).Validate();
            }
        }

        #region Fields
        /// <summary>
        /// Defaults to true when the returnCopy attribute is absent.
        /// </summary>
        private bool returnCopy = true;
        private IList properties = new ArrayList();

        protected string providerType = null;
        private bool optional = false;
        #endregion
    }

    /// <summary>
    /// Description of Constant
    /// 
    /// Uses default XML namespace.
    /// </summary>
    [XmlRoot("constants")]
    public class Constant
    {
        /// <summary>
        /// Gets a IList of <see cref="ConfigProvider"/> instances.
        /// </summary>
        [XmlElement("custom", typeof(CustomConfigProvider))]
        [XmlElement("stringResource", typeof(StringResourceConfigProvider))]
        [XmlElement("xml", typeof(XmlConfigProvider))]
        public IList ConfigProviders
        {
            get
            {
                return configProviders;
            }
        }

        #region instance fields
        private IList configProviders = new ArrayList();
        #endregion instance fields
    }

    /// <summary>
    /// Description of the string resource configuration provider.
    /// </summary>
    [XmlRoot("stringResource")]
    public class StringResourceConfigProvider : ConfigProvider
    {
        private String resourceName;
        private String resourceAssembly;
        private String culture;
        /// <summary>
        /// Used whenever providerClass is left blank in a stringResource element.
        /// </summary>
        private static readonly String DefaultProviderType = typeof(Intuit.Jalrato.Foundations.PrimarySpecific.Config.StringResource.SpcfStringResourceConfigurationProvider).FullName;

        /// <summary>
        /// Sets/gets the <c>resourceName</c> property.
        /// </summary>
        [XmlAttribute("resourceName")]
        public String ResourceName
        {
            get
            {
                return resourceName;
            }
            set
            {
                resourceName = value;
            }
        }

        /// <summary>
        /// Sets/gets the <c>resourceAssembly</c> property.
        /// </summary>
        [XmlAttribute("resourceAssembly")]
        public String ResourceAssembly
        {
            get
            {
                return resourceAssembly;
            }
            set
            {
                resourceAssembly = value;
            }
        }

        /// <summary>
        /// Sets/gets the <c>culture</c> property.
        /// </summary>
        [XmlAttribute("culture")]
        public String Culture
        {
            get
            {
                return culture;
            }
            set
            {
                culture = value;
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
                // The getter stores the default, so after the first read the field is no longer
                // blank.
                if (SpcfConfigUtils.IsStringBlank(this.providerType)) {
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
            base.Validate();
            SpcfMetaConfigUtils.CheckRequiredAttribute(this.ResourceName, "resourceName", "stringResource");
            // This reads the field directly, not the property; both return the same value.
            SpcfMetaConfigUtils.CheckRequiredAttribute(this.resourceAssembly, "resourceAssembly", "stringResource");
        }
    }

    /// <summary>
    /// A <see cref="ConfigProvider"/> used to specify custom a Provider class that
    /// must implement <see cref="Intuit.Spc.Foundations.Primary.Config.ISpcfConfigurationProvider"/>.
    /// </summary>
    /// 
    /// Uses default XML namespace.
    /// 
    [XmlRoot("custom")]
    public class CustomConfigProvider : ConfigProvider
    {
    }

    /// <summary>
    /// Root of the meta configuration.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Contains a list of modules within its
    /// <see cref="Modules"/> collection.
    /// </para>
    /// </remarks>
    [XmlRoot("meta-config")]
    public class MetaConfig
    {
        #region Instance Properties
        [XmlElement("module", typeof (Module), IsNullable = false)]
        public IList Modules
        {
            get
            {
                return modules;
            }
        }
        [XmlElement("constants", typeof (Constant), IsNullable = false)]
        public IList Constants
        {
            get
            {
                return constants;
            }
        }
        #endregion

        public void Validate()
        {
            // A meta configuration with no modules is rejected outright.
            if (modules == null || modules.Count == 0)
            {
                throw new SpcfMetaConfigEntryMissingException("Modules", "No modules found in meta configuration.");
            }
            if(constants!=null && constants.Count>1){
                throw new SpcfMetaConfigEntryMissingException("Constants", "More than one constant tag found in meta configuration.");
            }
            // An empty constants tag is an error, while leaving the tag out entirely is allowed.
            if(constants!=null && constants.Count==1 && ((Constant)constants[0]).ConfigProviders.Count==0){
                throw new SpcfMetaConfigEntryMissingException("Constants", "Need at least one configuration provider in the constants tag.");
            }
            Hashtable ids = new Hashtable(modules.Count);
            Module module;
            for (int i = 0; i < modules.Count; i++)
            {
                module = (Module) modules[i];
                // Module ids must be unique. The duplicate check runs before module.Validate, so a
                // repeated id is reported even when that module is otherwise invalid.
                if (ids.Contains(module.Id))
                {
                    throw new SpcfMetaConfigEntryInvalidException("Duplicate module id found in meta configuration: " + module.Id);
                }
                module.Validate();
                // The id is recorded only after the module validates, so a failing module stops
                // the loop first.
                ids.Add(module.Id, "");
            }
        }

        public override String ToString()
        {
            System.Text.StringBuilder buf = new System.Text.StringBuilder("meta-config modules:\n");
            foreach (Module m in modules)
            {
                buf.Append("id=");
                buf.Append(m.Id);
                buf.Append("; ");
            }
            return buf.ToString();
        }
        private IList modules = new ArrayList();
        private IList constants = new ArrayList();
    }
}
