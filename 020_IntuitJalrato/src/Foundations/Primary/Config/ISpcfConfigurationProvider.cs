/*
 * Backing source for configurations. Init takes a property map, Load builds a writable
 * configuration from the given immutable constants, and Store accepts a configuration back.
 */
namespace Intuit.Jalrato.Foundations.Primary.Config {
    using Intuit.Jalrato.Foundations.Portability.Collections;

    internal interface ISpcfConfigurationProvider {
        bool Readonly            { get; }
        bool ReturnCopyRequired { get;}

        void Init(SpcfMap<string, object> properties);

        ISpcfConfiguration Load(ISpcfImmutableConfiguration configConstants);

        void Store(ISpcfConfiguration config);
    }
}
