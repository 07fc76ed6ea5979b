/*
 * Connects an xml meta configuration entry to the name-value XML reader. Init runs the base setup
 * and then takes the shared reader for the full file path, keyed also by the assembly name when
 * the entry is embedded. Load and Store call CheckState first and then pass the entry's node name
 * and optional flag to that reader. Each method lets the module's own exceptions and argument
 * errors pass, and wraps any other failure in the provider exception for its step.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// The default provider of an &lt;xml&gt; meta configuration entry: name-value entries read
    /// from the node of a file or of an embedded resource.
    /// </summary>
    public class BaseXmlConfigurationProvider : BaseAbstractXmlConfigurationProvider
    {
        /// <summary>
        /// Shared with every provider that uses the same path and assembly; only Init sets it.
        /// </summary>
        private BaseNameValueXmlConfigImpl mProxy;

        public override void Init(Dictionary<string, object> properties)
        {
            try
            {
                base.Init(properties);
                mProxy = Embedded
                    ? BaseNameValueXmlConfigImpl.GetInstance(FullConfigurationFilePath, EmbeddedAssembly)
                    : BaseNameValueXmlConfigImpl.GetInstance(FullConfigurationFilePath);
                // Set only after the reader has been obtained, so a failed Init leaves this flag
                // unset.
                mInitialized = true;
            }
            catch (ConfigModuleException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                // Argument errors, such as an empty file path rejected by GetInstance, pass
                // unchanged.
                throw;
            }
            catch (Exception ex)
            {
                throw new ProviderInitException(ConstructErrorMessage("Unable to initialize BaseXmlConfigurationProvider", ex), ex);
            }
        }

        public override IBaseConfiguration Load(IBaseImmutableConfiguration configConstants)
        {
            CheckState();
            try
            {
                // Embedded entries read the resource from the named assembly; all other entries
                // read the file on disk.
                return Embedded
                    ? mProxy.LoadFromAssembly(NodeName, Optional, configConstants, EmbeddedAssembly)
                    : mProxy.Load(NodeName, Optional, configConstants);
            }
            catch (ConfigModuleException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ProviderLoadException(ConstructErrorMessage("Unable to load configuration from XML file", ex), ex);
            }
        }

        public override void Store(IBaseConfiguration config)
        {
            // The null check comes before CheckState, so a null config throws
            // ArgumentNullException even on a provider that was never initialised.
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            CheckState();
            try
            {
                mProxy.Store(config, NodeName, Optional);
            }
            catch (ConfigModuleException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ProviderUpdateException(ConstructErrorMessage("Unable to store configuration to XML file", ex), ex);
            }
        }
    }
}
