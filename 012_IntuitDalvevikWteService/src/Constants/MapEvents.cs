namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// The application's metrics events: MetricsAggregatorEventArgs go on MapMetricsEvent, metric
    /// payloads (ImprovedMetricsAggregatorEventArgs) on ImprovedMapMetricsEvent.
    /// </summary>
    public static class MapEvents
    {
        public const string MapMetricsEvent = "Intuit.Dalvevik.Map.MetricsEvent";

        public const string ImprovedMapMetricsEvent = "Intuit.Dalvevik.Map.ImprovedMetricsEvent";
    }

    public static class ConfigMapConst
    {
        public const string ImprovedMetricsEvent = MapEvents.ImprovedMapMetricsEvent;
    }
}
