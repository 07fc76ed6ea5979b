/*
 * Receives configuration change notices for a module, either as a whole new configuration or as
 * one changed key with its new value.
 */
namespace Intuit.Jalrato.Foundations.Primary.Config {
    internal interface ISpcfConfigurationChangeListener {
        void OnChange(string moduleId, ISpcfImmutableConfiguration newConfig);

        void OnChange(string moduleId, string configurationKey, object newValue);
    }
}
