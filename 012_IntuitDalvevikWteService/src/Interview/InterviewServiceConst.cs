/*
 * Holds string keys for the interview service. The external content and upsell keys end with a dot
 * so a suffix can be appended, and MetricsEvents is built from the external content prefix.
 */
namespace Intuit.Dalvevik.Wte.Service.Interview
{
    class InterviewServiceConst
    {
        public const string ExternalContentKey = "Intuit.Dalvevik.Wte.Service.Interview.ExternalContent.";
        public const string MetricsEvents = ExternalContentKey + "MetricsEvents";
        public const string UpSellScreenKey = "Intuit.Dalvevik.Wte.Service.Upgrade.IsUpsellScreenOptionApplicable.";
    }
}
