/*
 * Groups configuration providers by module id and keeps each module's list in the order
 * AddProvider was called. GetProviders and GetProviderForUpdate throw ConfigEntryMissingException
 * for a module that has no providers. Updates go to a module's last provider only, and that
 * provider must not be readonly.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// The configuration providers of each module, in meta configuration order. The last one is
    /// the one that stores.
    /// </summary>
    public sealed class BaseProviderMap
    {
        private readonly Dictionary<string, List<IBaseConfigurationProvider>> mMetaConfigMap = new Dictionary<string, List<IBaseConfigurationProvider>>();

        public void AddProvider(string moduleId, IBaseConfigurationProvider provider)
        {
            List<IBaseConfigurationProvider> providerList;
            // The first provider for a module creates its list and later ones are appended, so
            // duplicates are kept.
            if (!mMetaConfigMap.TryGetValue(moduleId, out providerList))
            {
                providerList = new List<IBaseConfigurationProvider>();
                mMetaConfigMap.Add(moduleId, providerList);
            }

            providerList.Add(provider);
        }

        public bool HasProvider(string moduleId)
        {
            return mMetaConfigMap.ContainsKey(moduleId);
        }

        public List<IBaseConfigurationProvider> GetProviders(string moduleId)
        {
            List<IBaseConfigurationProvider> replyList;
            // Returns the stored list itself, so changes made to it change the map.
            if (mMetaConfigMap.TryGetValue(moduleId, out replyList) && replyList.Count > 0)
            {
                return replyList;
            }

            throw new ConfigEntryMissingException(moduleId, "Missing provider for module '" + moduleId + "'.");
        }

        public IBaseConfigurationProvider GetProviderForUpdate(string moduleId)
        {
            List<IBaseConfigurationProvider> providers = GetProviders(moduleId);
            // The last provider is the one added last; for example, after an xml provider and then
            // a custom provider, the custom one receives updates.
            IBaseConfigurationProvider retVal = providers[providers.Count - 1];
            if (retVal.Readonly)
            {
                throw new ProviderUpdateException("The last configuration provider for module '" + moduleId + "' is readonly.");
            }

            return retVal;
        }

        public ICollection<string> ModuleIds
        {
            // A live view of the module ids.
            get { return mMetaConfigMap.Keys; }
        }
    }
}
