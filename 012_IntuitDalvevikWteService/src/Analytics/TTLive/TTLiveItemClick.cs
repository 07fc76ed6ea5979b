namespace Intuit.Dalvevik.Wte.Service.Analytics.TTLive
{
    /// <summary>
    /// Records a click on an item of the live tax advice offer: where it was, what it was and when.
    /// </summary>
    public class TTLiveItemClick : ApplicationMetrics
    {
        public string ItemCategory { get; set; }
        public string ItemType { get; set; }
        public string ItemName { get; set; }
        public string TimeStamp { get; set; }
    }
}
