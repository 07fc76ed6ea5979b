using System.Diagnostics;
using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Features.Reporter.Tracing
{
    /// <summary>
    /// Process-wide trace source of the reporter library; its listeners and level come from the
    /// application configuration (source "ReporterTraceSource"), errors and above by default.
    /// </summary>
    public class ReporterTraceSource : DynamicTraceSource
    {
        private static readonly ReporterTraceSource sInstance = new ReporterTraceSource();

        private ReporterTraceSource()
            : base("ReporterTraceSource", SourceLevels.Error)
        {
        }

        public static ReporterTraceSource Instance
        {
            get { return sInstance; }
        }
    }
}
