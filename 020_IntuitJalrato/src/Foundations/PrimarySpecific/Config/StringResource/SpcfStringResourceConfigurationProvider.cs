using System;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.Config;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config.StringResource
{
    /// <summary>
    /// A Configuration Provider that utilizes the .NET String Resource to store
    /// a list of name/value pairs of Configuration data.  This class is thread-safe,
    /// since it does not hold any state after the initial Configuration load.
    /// </summary>
    internal class SpcfStringResourceConfigurationProvider :
        ISpcfConfigurationProvider
    {

        #region fields
        protected bool initialized = false;
        private bool returnCopy = true;
        private String resourceName, resourceAssembly;

        private SpcfNameValueStringResourceConfigImpl proxy;
        #endregion fields

        #region constructors
        public SpcfStringResourceConfigurationProvider()
        {
        }
        #endregion constructors

        #region ISpcfConfigurationProvider Members

        public bool Readonly
        {
            get { return true; }
        }

        public virtual void Init(SpcfMap<String, Object> properties)
        {
            try
            {
                SpcfParamValidator.CheckIsNotNull(properties, "properties");
                // A missing or non-string property yields null here, which ValidateProperties then
                // reports as a missing attribute.
                resourceName = properties.GetItem("resourceName") as String;
                resourceAssembly = properties.GetItem("resourceAssembly") as String;
                if (properties.ContainsKey("returnCopy"))
                {
                    // The cast throws if the value is not a boxed Boolean; the general catch below
                    // turns that into an init exception.
                    returnCopy = (Boolean)properties.GetItem("returnCopy");
                }
                ValidateProperties(resourceName, resourceAssembly);

                // The proxy is shared with every other provider that names the same resource and
                // assembly.
                proxy = SpcfNameValueStringResourceConfigImpl.GetInstance(resourceName, resourceAssembly);

                // Set only after every step has succeeded, so a failed Init leaves CheckState
                // rejecting Load.
                initialized = true;
            }
            catch (SpcfArgumentNullException ex)
            {
                throw ex;
            }
            catch (SpcfConfigModuleException ex)
            {
                throw ex;
            }
            catch (Exception e)
            {
                throw new SpcfProviderInitException(e.Message);
            }
        }

        private void ValidateProperties(String resourceName, String resourceAssembly)
        {
            if (SpcfConfigUtils.IsStringBlank(resourceName))
            {
                throw new SpcfMetaConfigEntryMissingException("stringResource.resourceName",
                    "Missing required 'resourceName' attribute for <stringResource> element.");
            }
            if (SpcfConfigUtils.IsStringBlank(resourceAssembly))
            {
                throw new SpcfMetaConfigEntryMissingException("stringResource.resourceAssembly",
                    "Missing required 'resourceAssembly' attribute for <stringResource> element.");
            }
        }

        /// <summary>
        /// Checks that this Provider has been properly initialized.
        /// If it wasn't, then an exception gets thrown.
        /// 		
        /// </summary>
        protected void CheckState()
        {
            if (!initialized)
            {
                throw new SpcfIllegalStateException("Instance has not been properly initialized.");
            }
        }

        /// <summary>
        /// Loads all the name/value pairs in the string resource
        /// associated with this Provider into a new configuration object and returns
        /// it.
        /// 
        /// </summary>
        /// <returns>
        /// A new configuration object that contains the values loaded
        /// from the string resource.
        /// 
        /// </returns>
        /// <exception cref="SpcfProviderLoadException">.  
        /// Thrown if there was an error reading the string resource.
        /// 
        /// </exception>
        public virtual ISpcfConfiguration Load(ISpcfImmutableConfiguration configConstants)
        {
            // Load is only valid after a successful Init.
            CheckState();

            ISpcfConfiguration config = null;
            try
            {
                config = proxy.Load(configConstants);
            }
            catch (SpcfConfigModuleException ex)
            {
                throw ex;
            }
            catch (Exception e)
            {
                throw new SpcfProviderLoadException(e.Message);
            }
            return config;
        }

        public virtual void Store(ISpcfConfiguration config)
        {
            throw new SpcfProviderUpdateUnsupportedException("Storing Configuration is not supported with String Resource Configuration Provider");
        }

        /// <summary>
        /// Defaults to true unless Init found a returnCopy property.
        /// </summary>
        public bool ReturnCopyRequired
        {
            get { return returnCopy; }
        }
        #endregion
    }
}
