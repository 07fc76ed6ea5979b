/*
 * Turns a section of the application configuration file into a configuration by passing the
 * section's XML element, with the default application configuration file as its source path, to
 * BaseNameValueXmlConfigImpl.
 */
using System;
using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// Configuration section handler that converts a section of the
    /// application configuration file into a configuration.
    /// </summary>
    public class BaseConfigSectionHandler  : System.Configuration.IConfigurationSectionHandler
    {
        public const String SectionGroupName=  "SpcfConfig" ;

        public BaseConfigSectionHandler() { }

        #region IConfigurationSectionHandler Members

        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            IBaseConfiguration configuration = null;

            System.Xml.XmlElement element = section as System.Xml.XmlElement;
            // A section node that is not an XmlElement is not converted, so Create returns null
            // for it.
            if ( element != null ) 
            {
                configuration = BaseNameValueXmlConfigImpl.ConvertXmlElementToConfiguration(element, BaseConfigUtils.GetDefaultApplicationConfigurationFile(), null);
            } 
            return configuration;
        }
        #endregion
    }
}
