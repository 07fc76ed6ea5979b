/*
 * Read-side contract for a module's configuration. String-keyed entries can be enumerated,
 * counted, narrowed by prefix through Subset, and read either as typed values or as raw objects.
 */
namespace Intuit.Jalrato.Foundations.Primary.Config {
    using Intuit.Jalrato.Foundations.Portability.Collections;

    internal interface ISpcfImmutableConfiguration {
        /// <summary>
        /// Unlike the entries, ModuleID has a setter, so even this read-only contract lets callers
        /// change the module identifier.
        /// </summary>
        string ModuleID { get; set; }

        ISpcfIterator<string>        Keys                 { get; }
        SpcfMap<string, object> ConfigurationEntries { get; }
        int                             Count                { get; }

        /// <summary>
        /// Takes a key prefix and returns another immutable configuration. Callers get a new
        /// configuration object rather than a filtered key list.
        /// </summary>
        ISpcfImmutableConfiguration Subset(string prefix);

        bool IsEmpty();

        bool ContainsKey(string key);

        /// <summary>
        /// Each typed getter comes in pairs. The key-only form has no fallback, while the
        /// two-argument form returns the supplied default instead.
        /// </summary>
        bool   GetBoolean(string key);
        bool   GetBoolean(string key, bool   defaultValue);
        double GetDouble(string  key);
        double GetDouble(string  key, double defaultValue);
        float  GetFloat(string   key);
        float  GetFloat(string   key, float  defaultValue);
        int    GetInteger(string key);

        int    GetInteger(string key, int    defaultValue);
        long   GetLong(string    key);
        long   GetLong(string    key, long   defaultValue);
        short  GetShort(string   key);
        short  GetShort(string   key, short  defaultValue);
        string GetString(string  key);
        string GetString(string  key, string defaultValue);

        object GetEntry(string key);
        object GetEntry(string key, object defaultValue);
    }
}
