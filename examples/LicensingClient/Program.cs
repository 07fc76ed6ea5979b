/*
 * Calls the entitlement API the way a caller would, with a default licence number and offering
 * code that the first two arguments replace. It validates both, then tries online activation
 * against a local gateway and looks for licence servers while a local licence server runs. Each
 * call goes through Try, which prints either the result or the exception's type and message, so
 * one refused step doesn't stop the later ones. At the end it counts the log entries the API has
 * recorded.
 */
using System;
using System.IO;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging;
using LicensingServers;

namespace LicensingClientExample
{
    // Uses the entitlement API as its caller does, with the licence server and the gateway
    // stood in on this machine, and prints what each call gives back or why it was refused.
    static class Program
    {
        static void Main(string[] args)
        {
            string licenseNumber = args.Length > 0 ? args[0] : "102400000000001";
            string offeringCode = args.Length > 1 ? args[1] : "160001";

            EntitlementManager manager = new EntitlementManager();
            // The manifest is kept under the temp folder, so the run leaves the machine's own
            // licensing files alone.
            manager.EntitlementManifestFileName = Path.Combine(Path.GetTempPath(), "licensing-example", "manifest.ecml");
            Console.WriteLine("License number {0} valid: {1}", licenseNumber, manager.CheckLicenseNumber(licenseNumber));
            Try("Offering code " + offeringCode, () => manager.CheckOfferingCode(offeringCode));

            using (GatewayServer gateway = new GatewayServer())
            {
                Try("Activation through " + gateway.BaseUrl, () =>
                {
                    // EnableViaInternet is reached through IOfferingEntitlement1; if the returned
                    // entitlement doesn't implement it, the cast throws and Try reports the step
                    // as refused.
                    IOfferingEntitlement1 offering = (IOfferingEntitlement1)manager.GetOfferingEntitlement(licenseNumber, offeringCode);
                    bool cancelled;
                    string activated;
                    EnablementDeniedReason reason;
                    // Only the denial reason is printed; the cancelled flag and the activation
                    // string are discarded.
                    offering.EnableViaInternet(IntPtr.Zero, gateway.BaseUrl, out cancelled, out activated, out reason);
                    return reason;
                });
            }

            using (new LicenseServer())
            {
                Try("Licence servers on this machine", () =>
                {
                    IEntitlementServerConnectionEnumerator servers = manager.GetEntitlementServerConnectionHelper()
                        .GetEntitlementServerConnectionEnumerator("CorePropertySet", 10, -1, "localhost");
                    // Only whether the enumerator yields a first server is reported.
                    return servers.MoveNext() ? "found one" : "none holds a licence to share";
                });
            }

            IStringEnumerator log = new LogManager().GetLogEntries();
            int entries = 0;
            // The log entries are counted by enumerating them; none is printed.
            while (log.MoveNext())
            {
                entries++;
            }
            Console.WriteLine("Log entries: {0}", entries);
        }

        /// <summary>
        /// Catches any exception thrown by call, prints it as a refusal and lets Main go on to the
        /// next step.
        /// </summary>
        private static void Try(string what, Func<object> call)
        {
            try
            {
                Console.WriteLine("{0}: {1}", what, call());
            }
            catch (Exception e)
            {
                Console.WriteLine("{0}: refused ({1}: {2})", what, e.GetType().Name, e.Message);
            }
        }
    }
}
