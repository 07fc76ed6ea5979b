namespace Intuit.Dalvevik.Wte.Service.Analytics.TTLive
{
    /// <summary>
    /// Records a step of the live tax advice offer: the screen, the event on it, the topic it was
    /// offered for and the e-file status at that time.
    /// </summary>
    public class LiveTaxAdviceMetrix : ApplicationMetrics
    {
        public string screen { get; set; }
        public string eventName { get; set; }
        public string topic { get; set; }
        public string efstatus { get; set; }
    }
}
