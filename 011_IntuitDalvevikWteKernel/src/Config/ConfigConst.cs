/*
 * Section names passed to configuration lookups. Each value equals its field name, and JumpToUrl
 * reads URLs from the ProductUrlConfiguration section.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Config
{
    public static class ConfigConst
    {
        public static readonly string ProductAttributes = "ProductAttributes";
        public static readonly string ProductEntitlementAttributes = "ProductEntitlementAttributes";
        public static readonly string ProductOptions = "ProductOptions";
        public static readonly string ProductConfiguration = "ProductConfiguration";
        public static readonly string WntaConfiguration = "WntaConfiguration";
        public static readonly string WntaPreferences = "WntaPreferences";
        public static readonly string ProductUrlConfiguration = "ProductUrlConfiguration";
    }
}
