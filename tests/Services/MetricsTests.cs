using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Analytics.OnlineMenuItems;
using Intuit.Jalrato.Map.Features.Metrix;
using Intuit.Jalrato.Map.Features.Metrix.Models;
using Intuit.Jalrato.Map.Features.Metrix.Transport;
using LocalServers;
using Xunit;

namespace Tests.Services
{
    [Collection("ConfigManager")]
    public class MetricsTests
    {
        // A metric payload published on the service mediator becomes a Metrix event of the product's application
        // configuration, named after the payload's type and carrying its properties, and goes to the metrics
        // service; with sending switched off in the preferences only a forced payload goes. (The Metrix send queue
        // runs over the entity framework, which does not run under Mono: the event is handed to the sender that
        // the Metrix worker sends the queue with.)
        [Fact]
        public void PublishedPayloadIsSentAsAMetrixEventOfTheApplication()
        {
            using (var soap = new MetrixEventServer())
            using (new ServicesTestConfig(new[] { "Intuit.Dalvevik.Wte.Service.MetricsEventService.ApplicationConfigurationId", "42" }, new string[0]))
            {
                var service = MetricsEventService.Instance;
                var configuration = new MetrixClientConfiguration { ThrottlingPercentageTimes1000 = 100000, SoapWebServiceEndpointUrl = soap.BaseUrl, SoapWebServiceSoapProtocolVersion = "SOAP 1.1" };
                var queue = service.SendEvent;
                service.SendEvent = metrixEvent => new SoapServiceMetrixSender().Send(configuration, new List<AbstractMetrixEvent> { metrixEvent });
                try
                {
                    service.Start();
                    Publish("ButtonClick", false);
                    var sent = Assert.Single(soap.EventSets);
                    Assert.Equal(42, sent.Key);
                    Assert.Contains("SendDiagnosticCopy", sent.Value);
                    Assert.Contains("ButtonClick", sent.Value);

                    service.EnableService = false;
                    Publish("CancelClick", false);
                    Assert.Single(soap.EventSets);
                    Publish("CancelClick", true);
                    Assert.Contains("CancelClick", soap.EventSets[1].Value);
                }
                finally
                {
                    service.SendEvent = queue;
                }
            }
        }

        private static void Publish(string action, bool forceSend)
        {
            var metric = new SendDiagnosticCopy { Action = action, ItemName = "SendDiagnosticCopy" };
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(metric, forceSend));
        }
    }
}
