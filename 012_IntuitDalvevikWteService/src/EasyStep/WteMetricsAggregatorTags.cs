using Intuit.Dalvevik.Wte.Service.Constants;

namespace Intuit.Dalvevik.Wte.Service.EasyStep
{
    /// <summary>
    /// The metrics event and property names of the EasyStep screens.
    /// </summary>
    public static class WteMetricsAggregatorTags
    {
        public const string ImportFromQuicken = MetricsConstants.QUICKEN_IMPORT_EVENT;
        public const string IsImported = MetricsConstants.IMPORT_PROPERTY_IMPORTED;
        public const string IsSkipped = MetricsConstants.IMPORT_PROPERTY_SKIPPED;
    }
}
