using System;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces
{
    /// <summary>
    /// Functions that describe interaction with the entitlement server.
    /// </summary>
    [ComVisible(false)]
    public interface IEntitlementServer
    {
        /// <summary>
        /// Acquires the entitlement from the server.
        /// </summary>
        /// <param name="offeringCode"></param>
        /// <param name="licenseNumber"></param>
        /// <param name="pool"></param>
        /// <param name="resource"></param>
        /// <param name="machineName"></param>
        /// <returns></returns>
        string Acquire(string offeringCode, string licenseNumber,
            string pool, KeyValueArrayList resource, string machineName,
            string secondaryOfferingCode, string secondaryLicenseNumber);

        /// <summary>
        /// Releases the entitlement server session.
        /// </summary>
        /// <param name="offeringCode"></param>
        /// <param name="licenseNumber"></param>
        /// <param name="ticket"></param>
        void Release(string offeringCode, string licenseNumber, string ticket);

        /// <summary>
        /// Renews the entitlement server session.
        /// </summary>
        /// <param name="offeringCode"></param>
        /// <param name="licenseNumber"></param>
        /// <param name="ticket"></param>
        void Renew(string offeringCode, string licenseNumber, string ticket);

        /// <summary>
        /// Gets the status and reason from the server.
        /// </summary>
        /// <param name="offeringCode"></param>
        /// <param name="licenseNumber"></param>
        /// <param name="status"></param>
        /// <param name="reason"></param>
        void GetState(string offeringCode, string licenseNumber,
            out string status, out string reason);

        /// <summary>
        /// Gets the offering properties
        /// </summary>
        /// <param name="offeringCode"></param>
        /// <param name="licenseNumber"></param>
        /// <returns>A collection of properties, which represents the offering
        /// master record, is returned.</returns>
        Properties GetOfferingProperties(string offeringCode,
            string licenseNumber);

        /// <summary>
        /// gets the installed entitlement pairs using the core id
        /// This allows for license compatibility
        /// </summary>
        /// <param name="coreId"></param>
        /// <returns></returns>
        InstalledEntitlementPair[] GetInstalledEntitlementPairsByCoreId(
            string coreId);

        /// <summary>
        /// gets the installed entitlements of product being queried,
        /// and the products listed in the platforms qidonly.pbf file
        /// </summary>
        /// <param name="offerings">the offering codes to 
        /// retrieve license numbers for</param>
        /// <returns></returns>
        InstalledEntitlementPair[] GetInstalledEntitlementPairsByOfferingCodes(
            string[] offerings);

        /// <summary>
        /// Implementations must assign primaryVersion on every path, including when they return
        /// false.
        /// </summary>
        bool IsCompatible(Version secondaryVersion, out Version primaryVersion);

        /// <summary>
        /// The start counts are per offering, license and server status. The same three keys select
        /// the state for the time queries below.
        /// </summary>
        int GetEntitlementServerOfferingStartsConsumedInState(string offeringCode, string licenseNumber, string serverStatus);
        int GetEntitlementServerOfferingStartsRemainingInState(string offeringCode, string licenseNumber, string serverStatus);
        /// <summary>
        /// Durations come back split into days, hours and minutes through out parameters, which
        /// every implementation must set before returning.
        /// </summary>
        void GetEntitlementServerTimeConsumedInState(string offeringCode, string licenseNumber, string serverStatus, out int daysConsumed, out int hoursConsumed, out int minutesConsumed);
        /// <summary>
        /// Unlike the consumed-time query, this also returns a bool. The remaining days, hours and
        /// minutes must still be assigned whatever it returns.
        /// </summary>
        bool GetEntitlementServerTimeRemainingInState(string offeringCode, string licenseNumber, string serverStatus, out int daysRemaining, out int hoursRemaining, out int minutesRemaining);
        /// <summary>
        /// Measured from the start rather than within one server status, so it takes no status
        /// argument.
        /// </summary>
        void GetEntitlementServerTimeConsumedSinceStart(string offeringCode, string licenseNumber, out int daysConsumed, out int hoursConsumed, out int minutesConsumed);

        /// <summary>
        /// The gateway address is supplied by the caller, not looked up by the server.
        /// </summary>
        void SyncServerEntitlementViaInternet(string offeringCode, string licenseNumber, string gatewayUrl);
    }
}
