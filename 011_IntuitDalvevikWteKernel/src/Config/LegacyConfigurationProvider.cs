/*
 * Adapts LegacyConfiguration to IBaseConfigurationProvider. Init must run first with a "file"
 * property; it creates the single configuration that Load returns on every call, and
 * XmlFilePathProperty forwards to it. The provider reports itself as read-only and needing no
 * copy, and Store always throws.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Kernel.Config
{
    /// <summary>
    /// Provides access to configuration parameters.
    /// </summary>
    public class LegacyConfigurationProvider : IBaseConfigurationProvider
    {
        private LegacyConfiguration myConfiguration;
        #region Properties
        public string XmlFilePathProperty
        {
            get
            {
                return myConfiguration.XmlFilePathProperty;
            }
        }
        #endregion

        #region IBaseConfigurationProvider Members

        public void Init(Dictionary<string, object> properties)
        {
            // A missing "file" key throws. A value that is not a string becomes a null file name
            // through the as-cast.
            if (!properties.ContainsKey("file"))
            {
                Logger.Instance().Error("LegacyConfigurationProvider requires the file property; Init function; InvalidOperationException");
                throw new InvalidOperationException("LegacyConfigurationProvider requires the file property");
            }
            myConfiguration = new LegacyConfiguration(properties["file"] as String);
        }

        public IBaseConfiguration Load(IBaseImmutableConfiguration configConstants)
        {
            // configConstants is ignored; every call returns the same instance created by Init.
            return myConfiguration;
        }

        public bool Readonly
        {
            get
            {
                return true;
            }
        }

        public bool ReturnCopyRequired
        {
            get
            {
                return false;
            }
        }

        public void Store(IBaseConfiguration config)
        {
            Logger.Instance().Error("LegacyConfigurationProvider.Store is not supported; Legacy Configurations are always read only; Store function; InvalidOperationException");
            throw new InvalidOperationException("LegacyConfigurationProvider.Store is not supported; Legacy Configurations are always read only.");
        }
        #endregion
    }
}
