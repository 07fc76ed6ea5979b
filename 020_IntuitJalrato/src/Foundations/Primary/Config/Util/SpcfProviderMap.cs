using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Primary.Config.Util
{

    /// <summary>
    /// Convenience class that wraps the map of meta config modules (including the inner array list of providers)
    /// </summary>
    /// <remarks>
    /// Design notes: the implementation of this class is original idea. One possible improvement is to have a
    /// specialized map that contains SpcfList instances as its value. The wrapper can be eliminated from the
    /// implementation.
    /// </remarks>
    internal sealed class SpcfProviderMap
    {
        /// <summary>
        /// One factory is shared by all provider maps; it only creates the map and the per-module
        /// lists.
        /// </summary>
        private static readonly SpcfFactory Factory = SpcfFactory.Instance;
        
        /// <summary>
        /// The map contains keys of meta config module ID, values lists of providers that matches that meta config
        /// module id.
        /// </summary>
        private SpcfMap<String, SpcfList<ISpcfConfigurationProvider>> mMetaConfigMap = Factory.CreateHashMap<string, SpcfList<ISpcfConfigurationProvider>>();


        /// <summary>
        /// Default constructor
        /// </summary>
        public SpcfProviderMap()
        {
        }

        /// <summary>
        /// Add a provider to the map, under a specific module id.
        /// </summary>
        /// <param name="moduleId">meta config module id</param>
        /// <param name="provider">config provider</param>
        public void AddProvider(String moduleId, ISpcfConfigurationProvider provider)
        {
            // The list for a module is created on its first provider. A module key therefore never
            // maps to an empty list through this method.
            SpcfList<ISpcfConfigurationProvider> providerList = mMetaConfigMap.GetItem(moduleId);
            if (providerList == null)
            {
                providerList = Factory.CreateArrayList<ISpcfConfigurationProvider>();
                mMetaConfigMap.Add(moduleId, providerList);
            }

            // Insertion order is kept. GetProviderForUpdate relies on it, because it picks the
            // last provider added.
            providerList.Add(provider);
        }

        /// <summary>
        /// returns true if the map contains providers for exactly meta config module id
        /// </summary>
        /// <param name="moduleId">meta config module id</param>
        /// <returns>true if it contains, false if not</returns>
        public bool HasProvider(String moduleId)
        {
            // This is true for any module that received at least one provider, because lists are
            // only created when a provider is added.
            return mMetaConfigMap.ContainsKey(moduleId);
        }

        /// <summary>
        /// Returns a list of providers under a specific meta config module id
        /// </summary>
        /// <param name="moduleId">the meta config module id</param>
        /// <returns>list of providers</returns>
        /// <exception cref="SpcfConfigEntryMissingException">if the map dosen't contain meta config for that module, or the providers list is empty</exception>
        public SpcfList<ISpcfConfigurationProvider> GetProviders(String moduleId)
        {
            SpcfList<ISpcfConfigurationProvider> replyList = mMetaConfigMap.GetItem(moduleId);
            // An unknown module and an empty list are reported the same way, with
            // SpcfConfigEntryMissingException.
            if (replyList != null && replyList.Size > 0)
            {
                return replyList;
            }
            else
            {
                throw new SpcfConfigEntryMissingException(moduleId, "Missing provider for module '" + moduleId + "'.");
            }
        }

        /// <summary>
        /// Gets a provider under a specific meta config module id, that suppoers updatable. 
        /// </summary>
        /// <param name="moduleId">meta config module id</param>
        /// <returns>config provider that is updatable (readonly flag not on)</returns>
        /// <exception cref="SpcfConfigEntryMissingException">if there is no provider for that module id</exception> 
        /// <exception cref="SpcfProviderUpdateException">if the provider list for the module id doesn't contain a non-readonly provider</exception>
        public ISpcfConfigurationProvider GetProviderForUpdate(String moduleId)
        {
            SpcfList<ISpcfConfigurationProvider> providers = GetProviders(moduleId);
            int size = providers.Size;
            // Only the last provider is considered. If it is read-only, the update fails even when
            // an earlier provider is writable.
            ISpcfConfigurationProvider retVal = providers.GetItem(size-1);
            if (retVal.Readonly)
            {
                throw new SpcfProviderUpdateException("The last configuration provider for module '" + moduleId + "' is readonly.");
            }
            return retVal;
        }
        
        /// <value>
        /// Collection of meta config module IDs in the map
        /// </value>
        public SpcfCollection<String> ModuleIds
        {
            // The key collection comes straight from the backing map.
            get { return mMetaConfigMap.KeyList; }
        }
    }
}
