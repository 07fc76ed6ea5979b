/*
 * Keyed store of configuration entries. Values are written and read as objects by string key, keys
 * can be enumerated, emptiness and key presence can be checked, and Copy yields a writable
 * ISpcfConfiguration.
 */
namespace Intuit.Jalrato.Foundations.Primary.Config {
    using Intuit.Jalrato.Foundations.Portability.Collections;

    internal interface ISpcfConfigurationEntryProvider {
        ISpcfConfiguration Copy { get; }

        ISpcfIterator<string>        Keys                 { get; }
        SpcfMap<string, object> ConfigurationEntries { get; }

        void         SetEntry(string key, object configValue);
        object GetEntry(string key);

        bool IsEmpty();
        bool ContainsKey(string configKey);
    }
}
