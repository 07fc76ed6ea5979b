using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// One lookup in the formset map: the entry whose SourceKey is SourceKeyValue, read at TargetKey.
    /// </summary>
    public class KeyValueMap
    {
        public KeyValueMap(string sourceKey, string sourceKeyValue, string targetKey)
        {
            SourceKey = sourceKey;
            SourceKeyValue = sourceKeyValue;
            TargetKey = targetKey;
        }

        public string SourceKey { get; private set; }
        public string SourceKeyValue { get; private set; }
        public string TargetKey { get; private set; }
        public string TargetKeyValue { get; set; }
    }

    /// <summary>
    /// The lookups of the "IEntitlementServiceGetMapValue" command, answered in place.
    /// </summary>
    public class EntitlementEventArgs : EventArgs
    {
        public EntitlementEventArgs()
        {
            StateMapList = new List<KeyValueMap>();
        }

        public List<KeyValueMap> StateMapList { get; private set; }
    }
}
