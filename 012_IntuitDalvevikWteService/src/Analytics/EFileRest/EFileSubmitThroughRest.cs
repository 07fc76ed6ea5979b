/*
 * Internal metric for one e-file submission over REST: selected states and filings, payment
 * option, status code and error text as strings, plus the request payload size in megabytes as a
 * double, so fractional sizes such as 0.25 are kept.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.EFileRest
{
    class EFileSubmitThroughRest : ApplicationMetrics
    {
        public string Result { get; set; }
        public string StatesSelected { get; set; }
        public string AdditionalFilingsSelected { get; set; }
        public string EfileType { get; set; }
        public string PaymentOption { get; set; }
        public string StatusCode { get; set; }
        public string ErrorDescription { get; set; }
        public string TimeStamp { get; set; }
        public double SubmitRequestPayloadInMegaByte { get; set; }
        public string EfileMode { get; set; }
    }
}
