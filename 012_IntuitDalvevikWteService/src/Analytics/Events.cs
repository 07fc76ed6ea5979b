namespace Intuit.Dalvevik.Wte.Service.Analytics
{
    /// <summary>
    /// Names of the metrics events sent on MapEvents.MapMetricsEvent.
    /// </summary>
    public static class Events
    {
        public static class GlobalSearch
        {
            public const string WidgetLoadError = "GlobalSearch.WidgetLoadError";
        }
    }
}
