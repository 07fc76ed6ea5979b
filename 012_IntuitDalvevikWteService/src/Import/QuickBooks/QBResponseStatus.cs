/*
 * Carries a status code, severity and message reported by the SDK. ToString joins them into one
 * line, for example "Error Code: 5; Severity: Error; Message: ...".
 */
namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    public class QBResponseStatus
    {
        public int StatusCode
        {
            get;
            set;
        }

        public string Severity
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        public override string ToString()
        {
            return string.Format("Error reported by SDK. Error Code: {0}; Severity: {1}; Message: {2}", StatusCode, Severity, Message);
        }
    }
}
