/*
 * Exposes a settable configuration provider, which can be assigned or replaced after the
 * implementing object exists.
 */
namespace Intuit.Jalrato.Foundations.Primary.Config {
    internal interface ISpcfLazyConfiguration {
        ISpcfConfigurationProvider ConfigurationProvider { get; set;}
    }
}
