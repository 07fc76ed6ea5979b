namespace Intuit.Dalvevik.Wte.Service.Analytics
{
    /// <summary>
    /// Base of the metric payloads: a payload is published as the EventType of an
    /// ImprovedMetricsAggregatorEventArgs on the "Intuit.Dalvevik.Map.ImprovedMetricsEvent" event,
    /// and its public properties are the fields sent.
    /// </summary>
    public class ApplicationMetrics
    {
    }
}
