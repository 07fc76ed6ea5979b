/*
 * Records creation of a refund-transfer cart: account, e-file type, audit defense type, the state
 * e-file list as one string, result, status code and time stamp.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.ECommerce
{
    public class RefundTransferCartCreated : ApplicationMetrics
    {
        public string AccountID { get; set; }
        public string EfileType { get; set; }
        public string AuditDefenseType { get; set; }
        public string StatesEFileList { get; set; }
        public string Result { get; set; }
        public string StatusCode { get; set; }
        public string TimeStamp { get; set; }
    }
}
