using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
    /// <summary>
    /// The metrics of the e-file host's REST flow: status checks and fallbacks to the older channel.
    /// </summary>
    public static class ElectronicFilingTransmitReturn
    {
        public static void SendEFERestStatusCheckMetrics(string status, string responseCode, string message)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data["Status"] = status;
            data["ResponseCode"] = responseCode;
            data["Message"] = message;
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("EFERestStatusCheck", data));
        }

        public static void SendEFERestContingencyMetrics(string stage, string message)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data["Stage"] = stage;
            data["Message"] = message;
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("EFERestContingency", data));
        }
    }
}
