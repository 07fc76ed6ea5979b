/*
 * Reports the e-file host's REST flow to metrics and picks the filer's audit-defense product. Each
 * metrics method copies its arguments into a string dictionary and publishes it on the use-case
 * event mediator under the metrics event topic, with a fixed event name per method.
 * getAuditDefenseRTType asks the entitlement service about three items in turn and returns the
 * first one the filer holds.
 */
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
            // The event goes out with a null sender; a null argument is kept as a null value under
            // its key, since the dictionary accepts null values.
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("EFERestStatusCheck", data));
        }

        public static void SendEFERestContingencyMetrics(string stage, string message)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data["Stage"] = stage;
            data["Message"] = message;
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("EFERestContingency", data));
        }

        /// <summary>
        /// The audit-defense product the filer has taken, bundles first; None without an entitlement service.
        /// </summary>
        public static Entitlement.AuditDefenseSelection getAuditDefenseRTType(Entitlement.IEntitlementService entitlementService)
        {
            if (entitlementService == null)
                return Entitlement.AuditDefenseSelection.None;
            // The order settles overlaps: a filer entitled to both the one-year bundle and plain
            // audit defense gets RTOneYearBundle, and plain AuditDefense is returned only when
            // neither bundle is held.
            if (entitlementService.IsEntitled(new Entitlement.AuditDefenseRTLifeTimeBundleItem()))
                return Entitlement.AuditDefenseSelection.RTLifeTimeBundle;
            if (entitlementService.IsEntitled(new Entitlement.AuditDefenseRTOneYearBundleItem()))
                return Entitlement.AuditDefenseSelection.RTOneYearBundle;
            return entitlementService.IsEntitled(new Entitlement.AuditDefenseItem()) ? Entitlement.AuditDefenseSelection.AuditDefense : Entitlement.AuditDefenseSelection.None;
        }
    }
}
