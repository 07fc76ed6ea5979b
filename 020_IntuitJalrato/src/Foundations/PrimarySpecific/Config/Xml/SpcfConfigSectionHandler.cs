using System.Xml;

using System.Configuration;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.Config;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config.Xml {
    /// <summary>
    /// A <c>IConfigurationSectionHandler</c> that supports a simple configuration using nameValue type of configuration in SpcfConfig section of App.config. 
    /// <p>Here's an example:</p>
    /// <code>
    /// &lt;configSections&gt;
	///     &lt;sectionGroup name=&quot;SpcfConfig&quot;&gt;
    ///         &lt;section name=&quot;SpcfConfiguration&quot; type=&quot;Intuit.Spc.Foundations.PrimarySpecific.Config.Xml.SpcfConfigSectionHandler, Intuit.Spc.Map.WindowsFirewallUtilities&quot;/&gt;        
    ///     &lt;/sectionGroup&gt;
	/// &lt;/configSections&gt;
	/// 
    ///	&lt;SpcfConfig&gt;
    ///		&lt;SpcfConfiguration&gt;
    ///			&lt;entry key=&quot;id.single.value.property&quot;&gt;sample value&lt;/entry&gt;
    ///			&lt;entry key=&quot;id.multi.values.property&quot;&gt;
    ///				first value &lt;br/&gt;
    ///				second value
    ///			&lt;/entry&gt;
    ///			&lt;entry key=&quot;address.tag.example&quot;&gt;&lt;address role=&quot;home&quot;&gt;100 Sample Street&lt;/address&gt;&lt;/entry&gt;
    ///		&lt;/SpcfConfiguration&gt;
    ///	&lt;/SpcfConfig&gt;
    /// </code>
    /// 
    /// <p>In the example above, the <c>entry</c> element defines one configuration entry.  Each entry element must have a 'key' 
    /// attribute like <c>key="id.single.value.property"</c>.  Entry elements can only be used under the parent element, 
    /// <c>SpcfConfiguration</c>.
    /// </p>
    /// 
    /// <p>
    /// As shown in the example above, the value of a configuration element can be:
    /// <list type="bullets">
    /// <item>an element <list type="bullet">
    ///                  <item>e.g. <c>&lt;entry key="birth_year"&gt;1982&lt;/entry&gt;</c></item>
    ///                  </list></item>
    /// <item>multiple lines of text <list type="bullet">
    ///                              <item>e.g. <c>&lt;entry key="id.multi.values.property"&gt;</c></item>
    ///                              </list></item>
    /// <item>xml with sub nodes <list type="bullet">
    ///                          <item>if an entry has a child node that is not text node, its raw content 
    ///                          will be stored as the value. For example:
    ///                          <c>&lt;entry key="address.tag.example"&gt;&lt;address&gt;100 Sample Street&lt;/address&gt;&lt;/entry&gt;</c><br/>
    ///                          In this case the value will be the raw Xml (xml-text-encoded) as:
    ///                          <c>&lt;address role="home"&gt;100 Sample Street&lt;/address&gt;</c><br/>
    ///                          <c>Intuit</c> application-level template should detect the value of an entry and process it accordingly.
    ///                          </item>
    ///                          </list></item>
    /// </list>
    /// </p>
    /// <h2>Parent Configuration Nodes (Root Nodes)</h2>
    /// 
    /// <p>
    /// Since a configuration section can contain the entire configuration, an application may need to have more than one configuration 
    /// set. For this reason, a <i>parent</i> node must be specified in the Spcf Meta Configuration. The parent node provides an
    /// identifier for locating the configurations that should be loaded by a specific configuration provider.
    /// </p>
    /// <p>
    /// For example, in the App.config file below, there are defined two parent nodes, <c>SpcfConfiguration1</c> and <c>SpcfConfiguration2</c>,
    /// both of which define one configuration entry:
    /// </p>
    /// 
    /// <code>
    /// &lt;configSections&gt;
	///     &lt;sectionGroup name="<b>SpcfConfig</b>"&gt;
    ///         &lt;section name="<b>SpcfConfiguration1</b>" type="Intuit.Spc.Foundations.PrimarySpecific.Config.Xml.SpcfConfigSectionHandler, Intuit.Spc.Map.WindowsFirewallUtilities"/&gt;        
    ///         &lt;section name="<b>SpcfConfiguration2</b>" type="Intuit.Spc.Foundations.PrimarySpecific.Config.Xml.SpcfConfigSectionHandler, Intuit.Spc.Map.WindowsFirewallUtilities"/&gt;        
    ///     &lt;/sectionGroup&gt;
	/// &lt;/configSections&gt;
    /// 
    ///	&lt;<b>SpcfConfig</b>&gt;
    ///		&lt;<b>SpcfConfiguration1</b>&gt;
    ///			&lt;entry key="config1.property"&gt;config1 value 00&lt;/entry&gt;
    ///		&lt;/<b>SpcfConfiguration1</b>&gt;
    ///		&lt;<b>SpcfConfiguration2</b>&gt;
    ///			&lt;entry key="config2.property"&gt;config2 value 0abc&lt;/entry&gt;
    ///		&lt;/<b>SpcfConfiguration2</b>&gt;        
    ///	&lt;/<b>SpcfConfig</b>&gt;
    /// </code>
    /// 
    /// <p>
    /// In this case, two configuration providers can be specified in the Spcf Meta Configuration, with the Xml provider type
    /// of <c>Intuit.Spc.Foundations.PrimarySpecific.Config.Xml.SpcfXmlConfigurationProvider, Intuit.Spc.Map.WindowsFirewallUtilities</c>.  Each one of the
    /// configuration provider definition should specify a different parent node:
    /// 
    /// <c>SpcfConfiguration1</c> and <c>SpcfConfiguration2</c>.
    /// </p>
    /// 
    /// <p>
    /// In fact, more than one parent nodes is not only used to support more than one configuration sets; it is also needed for storing
    /// configurations to an App.config. All configuration root nodes under the <c>SpcfConfig</c> node in the App.config must be
    /// defined as <c>sections</c> under the <c>configSections</c> node. If any of such root node is not specified under <c>configSections</c>,
    /// the instance of <see cref="SpcfConfigSectionHandler"/> will not be instantiated by the .NET platform.  To make it simple, always define
    /// all root nodes under <c>SpcfConfig</c> node in App.config as <c>sections</c>, as shown in the example above.
    /// 
    /// </p>
    /// <p>
    /// If only one configuration set is to be specified in the Spcf Meta Configuration, the parent node can be blank or null.  In that case,
    /// if an Xml configuration node has a node stucture like this:
    /// <list type="bullets">
    /// 	<item><c>&lt;SpcfConfig &gt; ... &lt;/SpcfConfig&gt;</c></item>
    /// </list>
    /// <list type="bullets">
    /// 	<item>  or</item>
    /// </list>
    /// <list type="bullets">
    /// 	<item><c>&lt;SpcfMetaConfiguration &gt; ... &lt;/SpcfMetaConfiguration&gt;</c></item>
    /// </list>
    /// </p>
    /// 
    /// <p>
    /// The Spcf Meta Configuration can bedefined as:
    /// </p>
    /// 
    /// <code>
    /// &lt;provider name="v11_console" type="Intuit.Spc.Foundations.PrimarySpecific.Config.Xml.SpcfXmlConfigurationProvider, Intuit.Spc.Map.WindowsFirewallUtilities"&gt;
    ///		&lt;propeties&gt;
    ///			&lt;property name="basic.property" value="The following example is referencing configuration property: ${id.property.a}."/&gt;
    /// 			&lt;property name="node" value="SpcfConfig" /&gt;
    /// 			&lt;property name="file" value="App.config" /&gt;
    /// 			&lt;property name="optional" value="false" /&gt;
    /// 		&lt;/propeties&gt;
    /// &lt;/provider&gt;
    /// </code>
    /// </summary>
    /// 
	/// <since>2.0.0.0</since>
	/// 
    internal class SpcfConfigSectionHandler : System.Configuration.IConfigurationSectionHandler {
        /// <summary>
        /// The name of the configuration section group under which grouping all platform related configurations.
        /// </summary>
        public const string SectionGroupName = "SpcfConfig";

        /// <summary>
        /// Initializes a new instance of <see cref="SpcfConfigSectionHandler"/>.
        /// </summary>
        public SpcfConfigSectionHandler() {
        }

        #region IConfigurationSectionHandler Members
        /// <summary>
        /// Implements the <c>IConfigurationSectionHandler</c> interface.
        /// </summary>
        public object Create(object parent, object configContext, System.Xml.XmlNode section) {
            ISpcfConfiguration configMap = null;
            XmlElement configRoot = section as XmlElement;
            // Create can receive a non-element node, such as a missing section, and then returns
            // null instead of a configuration.
            if (configRoot != null) {
                // Entries are read relative to the application's default config file, which is
                // used in error messages. No constants are expanded here.
                configMap = SpcfNameValueXmlConfigImpl.ConvertXmlElementToConfiguration(configRoot, SpcfConfigUtils.GetDefaultApplicationConfigurationFile(), null);
            }
            return configMap;
        }
        #endregion
    }
}
