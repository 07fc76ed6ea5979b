using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Fuego.Services;
using Intuit.Dalvevik.Wte.UseCase;
using Xunit;

namespace Tests.Services
{
    [Collection("ConfigManager")]
    public class FuegoTests
    {
        // The web player's persistence service starts before its return-logic service; when it does not start
        // (the platform's services are not installed here) the start fails with a metric naming it, and the
        // services' state, which a refused topic reports, says which did not start. (FuegoService itself, whose
        // PlayTopic refuses the topic with that state, is WPF and does not load under Mono.)
        [Fact]
        public void WebPlayerStartFailsWithAMetricNamingTheServiceThatDidNotStart()
        {
            var metrics = new List<MetricsAggregatorEventArgs>();
            EventHandler handler = (s, e) => metrics.Add((MetricsAggregatorEventArgs)e);
            UseCaseMeditor.EventMediator.Subscribe("Intuit.Dalvevik.Map.MetricsEvent", handler);
            try
            {
                Assert.False(FuegoServicesManager.Instance.Start());
                var failure = Assert.Single(metrics);
                Assert.Equal("Fuego.Services.Startup.Failure", failure.EventName);
                Assert.Equal("Persistence", failure.EventDetails["Service"]);

                Assert.False(FuegoServicesManager.Instance.IsServiceHealthGood());
                Assert.Equal("PersistenceService=LoadFailed,ReturnLogicService=Stopped", FuegoServicesManager.Instance.GetServiceHealthStatusMessage());
            }
            finally
            {
                UseCaseMeditor.EventMediator.Unsubscribe("Intuit.Dalvevik.Map.MetricsEvent", handler);
            }
        }
    }
}
