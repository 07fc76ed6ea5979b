// Stand-in for the identity SDK's device risk profiler: no device profiling service can be had, so it profiles nothing and gives no headers.
using System.Net;
using System.Threading.Tasks;

namespace Intuit.Jalrato.Authorization
{
    public class RiskProfilerClient
    {
        public RiskProfilerClient(string offeringId, IdentityEnvironment environment)
        {
        }

        public Task<WebHeaderCollection> PerformRiskProfilingAsync()
        {
            return Task.FromResult(new WebHeaderCollection());
        }
    }
}
