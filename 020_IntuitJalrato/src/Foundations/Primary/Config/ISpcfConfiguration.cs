/*
 * Adds writes to the read-only configuration contract. A generic SetEntry and typed setters store
 * values by string key, Copy exposes a writable configuration, and ToImmutable hands the
 * configuration back as an ISpcfImmutableConfiguration.
 */
namespace Intuit.Jalrato.Foundations.Primary.Config {
    using Intuit.Jalrato.Foundations.Portability.Collections;

    internal interface ISpcfConfiguration : ISpcfImmutableConfiguration {
        ISpcfConfiguration Copy { get; }

        ISpcfImmutableConfiguration ToImmutable();

        /// <summary>
        /// Takes any object value. The typed setters below are the primitive and string
        /// counterparts of the typed getters on the inherited contract.
        /// </summary>
        void SetEntry(string key, object configValue);

        void SetBoolean(string key, bool configValue);
        void SetDouble(string key, double configValue);
        void SetFloat(string key, float configValue);

        void SetInteger(string key, int configValue);
        void SetLong(string key, long configValue);
        void SetShort(string key, short configValue);
        void SetString(string key, string configValue);
    }
}
