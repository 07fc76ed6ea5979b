namespace Intuit.Dalvevik.Wte.Service.Analytics.ECommerce
{
    /// <summary>
    /// This class Occurs when contingency is selected for RefundTransfer
    /// </summary>
    public class RefundTransferContingency : ApplicationMetrics
    {
        // Temp Table columns data
        public string TriggeredInFlow { get; set; }
        public string EfileType { get; set; }
        public string AuditDefenseType { get; set; }
        public string StatesEFileList { get; set; }
        public string StatusCode { get; set; }
        public string Contingency { get; set; }
        /// <summary>
        /// TimeStamp is held as a string, so its format is whatever the caller writes.
        /// </summary>
        public string TimeStamp { get; set; }

        /// <summary>
        /// Sets nothing, so every field stays null until the caller assigns it.
        /// </summary>
        public RefundTransferContingency()
        { }
    }
}
