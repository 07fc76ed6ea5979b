// Stand-in for the host's telemetry service: events are written to the log, nothing is sent.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;

namespace Intuit.DORLEDEX.Accelerators.Telemetry
{
    public interface ITelemetry
    {
        void TrackWithoutEnabledFeatureCheck(string eventName, string property, string value);
        Task TrackWithoutEnabledFeatureCheckAsync(string eventName, Dictionary<string, string> properties);
    }

    public class LogTelemetry : ITelemetry
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LogTelemetry));

        public void TrackWithoutEnabledFeatureCheck(string eventName, string property, string value)
        {
            log.Info(eventName + ": " + property + "=" + value);
        }

        public Task TrackWithoutEnabledFeatureCheckAsync(string eventName, Dictionary<string, string> properties)
        {
            log.Info(eventName + ": " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)));
            return Task.FromResult(0);
        }
    }
}
