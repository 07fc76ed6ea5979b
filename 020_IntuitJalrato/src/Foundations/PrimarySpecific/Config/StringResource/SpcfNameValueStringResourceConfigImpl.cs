using System;
using System.Collections;
using System.Web;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Resources;
using Intuit.Jalrato.Foundations.Primary.Config;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Config.StringResource
{
    /// <summary>
    /// SpcfNameValueStringResourceConfigImpl
    /// Implementation in this class must support .NET Compact framework.
    /// 
    /// Only "static" data member is allowed in this class.  It must be stateless.
    /// 
    /// The unit of caching is a String resource name + resource assembly combo.
    /// In other words, each instance returned by this factory method represents a
    /// given string resource (w/ a given random accessor storage managed by this provider within the instance). 
    /// Caching simply means sharing this proxy instance
    /// </summary>
    internal class SpcfNameValueStringResourceConfigImpl
    {
        #region fields
        private String mResourceName;
        private String mResourceAssembly;
        private static readonly Hashtable Instances = new Hashtable();
        private static readonly char[] XPathChars = { '/', '*', '[', ']', '@', '=' }; 
        #endregion fields

        #region properties

        #endregion properties

        #region constructors
        // Note: in order to support caching, this constructor must either be of no
        // arg(s) or must use the args that are passed in by the factory method as the
        // hash keys.
        private SpcfNameValueStringResourceConfigImpl(String resourceName, String resourceAssembly)
        {
            mResourceName = resourceName;
            mResourceAssembly = resourceAssembly;
        } 
        #endregion constructors

        #region methods
        /// <summary>
        /// Returns one shared instance per resource name and assembly pair, creating it on first
        /// request. Both arguments must be non-empty.
        /// </summary>
        internal static SpcfNameValueStringResourceConfigImpl GetInstance(String resourceName, String resourceAssembly)
        {
            // check null or emtpy string input
            SpcfParamValidator.CheckIsNotNullOrEmptyString(resourceName, "resourceName");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(resourceAssembly, "resourceAssembly");

            // create the compound caching key.
            SpcfStringBuilder keyStrBuilder = SpcfFactory.Instance.CreateStringBuilder(resourceName);
            keyStrBuilder.Append(resourceAssembly);

            // The cache key is the resource name directly followed by the assembly name, with no
            // separator, so "ab"+"c" and "a"+"bc" share one instance.
            SpcfNameValueStringResourceConfigImpl impl = Instances[keyStrBuilder.ToString()] as SpcfNameValueStringResourceConfigImpl;
            if (impl == null)
            {
                impl = new SpcfNameValueStringResourceConfigImpl(resourceName, resourceAssembly);
                // Two threads that both miss the lookup can both reach Add with the same key;
                // Hashtable.Add throws on a duplicate key.
                Instances.Add(keyStrBuilder.ToString(), impl);
            }
            return impl;
        }

        // This method loads all the config items into memory
        internal ISpcfConfiguration Load(ISpcfImmutableConfiguration configConstants)
        {
            ISpcfConfiguration config = new SpcfInMemoryConfiguration();
            try
            {
                SpcfResourceManager resourceManager = SpcfResourceManager.CreateInstance(mResourceName, mResourceAssembly);
                SpcfIterator<String> keys = resourceManager.Keys;
                while (keys.HasNext())
                {
                    keys.MoveNext();
                    String key = keys.Current;
                    String value = resourceManager.GetString(key);
                    // Expansion may return null when a referenced constant is missing; the entry
                    // is still set rather than rejected.
                    String strKeyExpanded = SpcfConfigUtils.ExpandConstant(configConstants, key);
                    String strValueExpanded = SpcfConfigUtils.ExpandConstant(configConstants, value);
                    // The key and the value could come back to be null if they reference constants that don't exist.
                    // In keeping with the current functionality style, silently proceed and add the config entry
                    // to the config.
                    config.SetEntry(strKeyExpanded, strValueExpanded);
                }
            }
            catch (SpcfMissingResourceException e)
            {
                // A missing resource gets its own message with hints about the embedding, because
                // the name and assembly are the usual causes.
                throw new SpcfProviderLoadException("Error loading configuration from the resouce file. Make sure the resource name and resource assembly are correct and the resource is properly embedded in the assembly. Resource: " + mResourceName + ", ResourceAssembly: " + mResourceAssembly + ". Exception: " + e.Message);
            }
            catch (Exception ex)
            {
                // Any other failure while reading is also wrapped as a load exception, so callers
                // see only one exception type from this method.
                throw new SpcfProviderLoadException("Error loading configuration from the resouce file. Resource: " + mResourceName + ", ResourceAssembly: " + mResourceAssembly + ". Exception: " + ex.Message);
            }
            return config;
        }

        /// <summary>
        /// String resources are read-only; this always throws.
        /// </summary>
        internal void Store(ISpcfConfiguration config)
        {
            throw new SpcfProviderUpdateUnsupportedException("Storing Configuration is not supported with String Resource Configuration Provider");
        }

        #endregion methods
    }
}
