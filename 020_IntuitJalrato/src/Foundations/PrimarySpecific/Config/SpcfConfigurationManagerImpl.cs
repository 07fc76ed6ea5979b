/*
 * Loads, validates and serves the meta-configuration for the configuration manager. Init must run
 * first. It takes the caller's meta-config XML, else the string from the registered SpcfMetaConfig
 * section, else builds a MetaConfig from the application config file. It then validates the result
 * and keeps it in mMetaConfig. Providers and ConfigurationConstants both read that stored
 * MetaConfig and ask SpcfConfigurationProviderFactory for providers on each read. Module
 * exceptions pass through unchanged, while all other failures are wrapped with context.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;
using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Foundations.Primary.Config.Util;
using Intuit.Jalrato.Foundations.PrimarySpecific.Config.MetaData;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config
{
	/// <summary>
	/// <p>SpcfConfigurationManagerImpl serves as an implementation delegate of SpcfConfigurationManager</p>
	/// </summary>
	internal class SpcfConfigurationManagerImpl : SpcfConfigurationManager
	{
        private MetaConfig mMetaConfig;

        /// <summary>
        /// Constant references in XML from the caller or the section are expanded using
        /// metaConfigConstants. The app-config-file path builds the MetaConfig directly and never
        /// uses metaConfigConstants.
        /// </summary>
        protected override void Init(String metaConfigXml, ISpcfImmutableConfiguration metaConfigConstants)
        {
            try
            {
                // use ConfigurationManager for app.config support when metaConfigXml is not passed in
                if (metaConfigXml == null)
                {
                    // An unregistered section, or a null from SpcfMetaConfigSectionHandler.Create,
                    // leaves metaConfigXml null.
                    metaConfigXml = ConfigurationManager.GetSection(SpcfMetaConfigSectionHandler.SectionName) as String;
                }

                if (metaConfigXml == null)
                {
                    // Must both be null at this point
                    String appConfigFile = SpcfConfigUtils.GetDefaultApplicationConfigurationFile();
                    mMetaConfig = SpcfMetaConfigUtils.GetMetaConfigFromAppConfigFile(appConfigFile);
                }
                else
                {
                    // Trim removes the whitespace that surrounds the section's inner XML; an XML
                    // declaration preceded by whitespace would otherwise make the reader fail.
                    mMetaConfig = SpcfConfigurationManagerImpl.DeserializeMetaConfig(metaConfigXml.Trim(), metaConfigConstants);
                }
                // Validation applies to both sources, so empty or duplicate module ids and missing
                // attributes are caught before any provider is created.
                mMetaConfig.Validate();
            }
            catch (SpcfConfigModuleException ex)
            {
                // SpcfConfigModuleException and its subtypes propagate unwrapped. Anything else
                // becomes SpcfConfigInitException, carrying the XML text and the inner messages.
                throw ex;
            }
            catch (Exception e)
            {
                StringBuilder sb = new StringBuilder("Unable to parse meta configuration xml: metaConfigXml=");
                // When no XML string was found, the message points the reader to the app config
                // file instead.
                sb.Append(metaConfigXml == null ? "<check the app config file>" : metaConfigXml);
                sb.Append(e.Message);
                if (e.InnerException != null)
                {
                    sb.Append("; ");
                    sb.Append(e.InnerException.Message);
                }
                throw new SpcfConfigInitException(sb.ToString(), e);
            }
        }

        /// <summary>
        /// Builds a fresh SpcfProviderMap on every read, walking the modules in list order. It
        /// depends on Init having set mMetaConfig.
        /// </summary>
        protected override SpcfProviderMap Providers
        {
            get
            {
                SpcfProviderMap retVal = null;
                // parse 
                try
                {
                    retVal = new SpcfProviderMap();
                    foreach (Module module in mMetaConfig.Modules)
                    {
                        ParseModule(module, retVal);
                    }
                    
                }
                catch (SpcfConfigModuleException ex)
                {
                    throw ex;
                }
                catch (Exception e)
                {
                    StringBuilder sb = new StringBuilder("Unable to parse one or more modules in the meta configuration: ");
                    sb.Append(e.Message);
                    if (e.InnerException != null)
                    {
                        sb.Append("; ");
                        sb.Append(e.InnerException.Message);
                    }
                    // Factory or map failures other than module exceptions are reported as an
                    // invalid meta-config entry, and the original is kept as the inner exception.
                    throw new SpcfMetaConfigEntryInvalidException(sb.ToString(), e);
                }
            
                return retVal;
            }
        }
        /// <summary>
        /// Loads constants from the providers of every constants element. Each provider's Load
        /// receives null, so no existing constants are supplied while the constants themselves are
        /// read.
        /// </summary>
        protected override ISpcfImmutableConfiguration ConfigurationConstants
        {
            get
            {
                IList metaConstants = mMetaConfig.Constants;
                // With no constants element, the shared empty configuration is returned and no
                // provider is created.
                if (metaConstants == null || metaConstants.Count == 0)
                {
                    return SpcfImmutableConfiguration.Empty;
                }
                else
                {
                    int providersCount = 0;
                    SpcfAggregateConfiguration providerConstants = new SpcfAggregateConfiguration();

                    foreach (Constant constants in metaConstants)
                    {
                        // The count is captured once in i, and j runs from 0 to i-1, visiting the
                        // providers in document order.
                        for (int i = constants.ConfigProviders.Count, j = 0; j <= i - 1; j++)
                        {
                            ConfigProvider providerDef = (ConfigProvider)constants.ConfigProviders[j];

                            ISpcfConfigurationProvider provider= SpcfConfigurationProviderFactory.GetConfigurationProvider(providerDef);
                            ISpcfConfiguration constantsFromThisProvider = provider.Load(null);
                            CheckForLazyLoad(provider, constantsFromThisProvider, "Constants");
                            // Each provider's entries go into one aggregate, in the order the
                            // providers appear.
                            providerConstants.AddConfiguration(constantsFromThisProvider);
                            providersCount++;
                        }
                    }

                    // providersCount stays 0 only when no constants element has a provider, a case
                    // MetaConfig.Validate rejects for the single constants element it allows.
                    return providersCount == 0
                        ? SpcfImmutableConfiguration.Empty
                        : providerConstants.ToImmutable();
                }
            }
        }

        /// <summary>
        /// Registers every provider of a module under the module id, in document order. A module
        /// with two providers therefore produces two AddProvider calls with the same id.
        /// </summary>
        private static void ParseModule(Module module, SpcfProviderMap providerMap) 
        {

            for (int i = module.ConfigProviders.Count, j = 0;  j <= i - 1; j++)
            {
                    ConfigProvider providerDef = (ConfigProvider) module.ConfigProviders[j];
                    ISpcfConfigurationProvider provider = SpcfConfigurationProviderFactory.GetConfigurationProvider(providerDef);
                    providerMap.AddProvider(module.Id, provider);
            }
		}

        /// <summary>
        /// Init uses this for XML from the caller or the config section. Constant references are
        /// expanded on the raw text before parsing, so they may appear in any attribute or element
        /// content. A null expansion result is reported as an invalid constant reference.
        /// </summary>
        internal static MetaConfig DeserializeMetaConfig(String metaConfigXml, ISpcfImmutableConfiguration metaConfigConstants)
        {
            MetaConfig temp = null;

            // expand constant references in the meta configuration
            if (metaConfigConstants != null)
            {
                String temp2 = SpcfConfigUtils.ExpandConstant(metaConfigConstants, metaConfigXml);
                if (temp2 == null)
                {
                    throw new SpcfMetaConfigEntryInvalidException("Meta Configuration is having invalid constant reference(s)");
                }
                else
                {
                    metaConfigXml = temp2;
                }
            }

            // Xsd documentation states: [Therefore] a serializer that uses the typeof keyword with
            // two or more class types, results in an XmlSerializer being generated twice. This
            // doubles the startup time but drops the problem of using the additional classes.
            // -- http://msdn.microsoft.com/library/en-us/dndotnet/html/serializeDistribute4.asp
            // Therefore, there's no xsd:choice capability.  The alternate strategy is
            // to use AbstractValueProvider with a switch statement (or concrete object building Factory) to determine the type and instantiate the object. 
            try
            {
                // The serializer is created on each call and maps the whole MetaConfig graph,
                // including the provider subclasses declared through the XmlInclude and XmlElement
                // attributes.
                XmlSerializer metconSerializer = new XmlSerializer(typeof(MetaConfig));

                // Without these handlers the serializer would skip unknown markup; with them, any
                // misspelt element or attribute stops deserialization.
                metconSerializer.UnknownElement +=
                    new XmlElementEventHandler(
                    SpcfMetaConfigUtils.serializer_UnknownElement);
                metconSerializer.UnknownAttribute +=
                    new XmlAttributeEventHandler(
                    SpcfMetaConfigUtils.serializer_UnknownAttribute);

                // The same reader restrictions as the app-config path apply: DTDs are rejected and
                // nothing external is resolved.
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;

                using (TextReader reader = new StringReader(metaConfigXml))
                using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                {

                    temp = (MetaConfig)metconSerializer.Deserialize(xmlReader);

                }
            }
            catch (SpcfConfigModuleException ex)
            {
                throw ex;
            }
            catch (Exception e)
            {
                String errDetail = e.Message;
                // XmlSerializer wraps an exception thrown from the handlers in an
                // InvalidOperationException. The handler's message, which gives the position, is
                // therefore taken from the inner exception when it is present.
                if (e.InnerException is SpcfMetaConfigEntryInvalidException)
                {
                    errDetail = e.InnerException.Message;
                }
                throw new SpcfMetaConfigEntryInvalidException("Unable to deserialize meta configuration: " + errDetail, e);
            }
            return temp;
        }
    }
}
