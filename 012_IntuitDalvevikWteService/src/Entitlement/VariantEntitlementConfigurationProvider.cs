using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class VariantEntitlementConfigurationProvider : IBaseConfigurationProvider
    {
        /// <summary>
        /// Implementation of Init method of IConfigurationProvider.
        /// </summary>
        /// <param name="properties"></param>
        public void Init(Dictionary<string, object> properties)
        {
            // Each Init replaces the held instance. Load before Init returns null.
            myConfiguration = new VariantEntitlementConfiguration();
        }

        /// <summary>
        /// Implementation of Load method of IConfigurationProvider.
        /// </summary>
        /// <param name="configConstants"></param>
        /// <returns></returns>
        public IBaseConfiguration Load(IBaseImmutableConfiguration configConstants)
        {
            // Every Load returns the same instance, which is possible because it holds no state
            // beyond ModuleID.
            return myConfiguration;
        }

        /// <summary>
        /// Legacy configs are always read-only.
        /// </summary>
        public bool Readonly
        {
            get { return true; }
        }

        /// <summary>
        /// Legacy configs never return copies.
        /// </summary>
        public bool ReturnCopyRequired
        {
            // This is false because the configuration cannot be copied; its Copy property throws.
            get { return false; }
        }

        /// <summary>
        /// Illegal for legacy configs, which are always read-only.
        /// </summary>
        public void Store(IBaseConfiguration config)
        {
            throw new InvalidOperationException("LegacyConfigurationProvider.Store is not supported; Legacy Configurations are always read only.");
        }

        private VariantEntitlementConfiguration myConfiguration;
    }

}
