/*
 * Two proxy classes forward every interface call, with its arguments and out values unchanged, to
 * a remoting object on a named computer, and RemoteObjects supplies those objects. Each proxy
 * fetches its object once, in its constructor, and keeps it. The first time any proxy is built,
 * RemoteObjects registers a single TCP client channel; it then forms a tcp URL from the computer
 * name, the configured service port and the proxy's ObjectUri. Activator.GetObject only builds a
 * local proxy, so a missing or unreachable server shows up on the first forwarded call, not in the
 * constructor.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting
{
    /// <summary>
    /// Client side of the entitlement service's remoting endpoint on a primary server.
    /// </summary>
    public sealed class EntitlementServerProxy : IEntitlementServer
    {
        /// <summary>
        /// This is the object path at the end of the tcp URL; the service must expose its object
        /// under the same name for calls to reach it.
        /// </summary>
        public const string ObjectUri = "EntitlementServer";
        private readonly IEntitlementServer mServer;

        public EntitlementServerProxy(string computerName)
        {
            // No network traffic happens here. The cast works because Activator.GetObject returns
            // a transparent proxy of the type asked for.
            mServer = (IEntitlementServer)RemoteObjects.Get(typeof(IEntitlementServer), computerName, ObjectUri);
        }

        public string Acquire(string offeringCode, string licenseNumber, string pool, KeyValueArrayList resource,
            string machineName, string secondaryOfferingCode, string secondaryLicenseNumber)
        {
            // Any failure of the remote call, including an exception raised on the server,
            // surfaces from this call.
            return mServer.Acquire(offeringCode, licenseNumber, pool, resource, machineName, secondaryOfferingCode, secondaryLicenseNumber);
        }

        public void Release(string offeringCode, string licenseNumber, string ticket)
        {
            mServer.Release(offeringCode, licenseNumber, ticket);
        }

        public void Renew(string offeringCode, string licenseNumber, string ticket)
        {
            mServer.Renew(offeringCode, licenseNumber, ticket);
        }

        public void GetState(string offeringCode, string licenseNumber, out string status, out string reason)
        {
            // The out parameters are filled from the server's reply once the remote call returns.
            mServer.GetState(offeringCode, licenseNumber, out status, out reason);
        }

        public Properties GetOfferingProperties(string offeringCode, string licenseNumber)
        {
            return mServer.GetOfferingProperties(offeringCode, licenseNumber);
        }

        public InstalledEntitlementPair[] GetInstalledEntitlementPairsByCoreId(string coreId)
        {
            return mServer.GetInstalledEntitlementPairsByCoreId(coreId);
        }

        public InstalledEntitlementPair[] GetInstalledEntitlementPairsByOfferingCodes(string[] offerings)
        {
            return mServer.GetInstalledEntitlementPairsByOfferingCodes(offerings);
        }

        /// <summary>
        /// Sends the caller's version, gets the server's version back in primaryVersion, and
        /// returns the server's bool as is.
        /// </summary>
        public bool IsCompatible(Version secondaryVersion, out Version primaryVersion)
        {
            return mServer.IsCompatible(secondaryVersion, out primaryVersion);
        }

        public int GetEntitlementServerOfferingStartsConsumedInState(string offeringCode, string licenseNumber, string serverStatus)
        {
            return mServer.GetEntitlementServerOfferingStartsConsumedInState(offeringCode, licenseNumber, serverStatus);
        }

        public int GetEntitlementServerOfferingStartsRemainingInState(string offeringCode, string licenseNumber, string serverStatus)
        {
            return mServer.GetEntitlementServerOfferingStartsRemainingInState(offeringCode, licenseNumber, serverStatus);
        }

        public void GetEntitlementServerTimeConsumedInState(string offeringCode, string licenseNumber, string serverStatus,
            out int daysConsumed, out int hoursConsumed, out int minutesConsumed)
        {
            mServer.GetEntitlementServerTimeConsumedInState(offeringCode, licenseNumber, serverStatus,
                out daysConsumed, out hoursConsumed, out minutesConsumed);
        }

        public bool GetEntitlementServerTimeRemainingInState(string offeringCode, string licenseNumber, string serverStatus,
            out int daysRemaining, out int hoursRemaining, out int minutesRemaining)
        {
            return mServer.GetEntitlementServerTimeRemainingInState(offeringCode, licenseNumber, serverStatus,
                out daysRemaining, out hoursRemaining, out minutesRemaining);
        }

        public void GetEntitlementServerTimeConsumedSinceStart(string offeringCode, string licenseNumber,
            out int daysConsumed, out int hoursConsumed, out int minutesConsumed)
        {
            mServer.GetEntitlementServerTimeConsumedSinceStart(offeringCode, licenseNumber,
                out daysConsumed, out hoursConsumed, out minutesConsumed);
        }

        public void SyncServerEntitlementViaInternet(string offeringCode, string licenseNumber, string gatewayUrl)
        {
            mServer.SyncServerEntitlementViaInternet(offeringCode, licenseNumber, gatewayUrl);
        }
    }

    /// <summary>
    /// Client side of the entitlement service's administration endpoint on a primary server.
    /// </summary>
    public sealed class EntitlementServerAdminProxy : IEntitlementServerAdmin
    {
        /// <summary>
        /// Uses the same URL scheme as the server proxy, with this name as the object path.
        /// </summary>
        public const string ObjectUri = "EntitlementServerAdmin";
        private readonly IEntitlementServerAdmin mServer;

        public EntitlementServerAdminProxy(string computerName)
        {
            mServer = (IEntitlementServerAdmin)RemoteObjects.Get(typeof(IEntitlementServerAdmin), computerName, ObjectUri);
        }

        public void AddPartition(string offeringCode, string licenseNumber, string partitionName, int numberLicensesAssigned)
        {
            mServer.AddPartition(offeringCode, licenseNumber, partitionName, numberLicensesAssigned);
        }

        public void DeletePartition(string offeringCode, string licenseNumber, string partitionName)
        {
            mServer.DeletePartition(offeringCode, licenseNumber, partitionName);
        }

        public void ForceCheckin(string offeringCode, string licenseNumber, string ticket)
        {
            mServer.ForceCheckin(offeringCode, licenseNumber, ticket);
        }

        public ArrayList GetPartitionInformation(string offeringCode, string licenseNumber)
        {
            return mServer.GetPartitionInformation(offeringCode, licenseNumber);
        }

        public ArrayList GetSessionInformation(string offeringCode, string licenseNumber)
        {
            return mServer.GetSessionInformation(offeringCode, licenseNumber);
        }

        public string[] GetReportLines()
        {
            return mServer.GetReportLines();
        }

        public bool IsCompatible(Version secondaryVersion, out Version primaryVersion)
        {
            return mServer.IsCompatible(secondaryVersion, out primaryVersion);
        }

        public void ChangeNumberKeysAssigned(string offeringCode, string licenseNumber, string partitionName, int newKeyCount)
        {
            mServer.ChangeNumberKeysAssigned(offeringCode, licenseNumber, partitionName, newKeyCount);
        }

        public void RenameKeyPartition(string offeringCode, string licenseNumber, string oldPartitionName, string newPartitionName)
        {
            mServer.RenameKeyPartition(offeringCode, licenseNumber, oldPartitionName, newPartitionName);
        }
    }

    /// <summary>
    /// Reaches the service's remoting objects over TCP, through one client channel whose calls
    /// time out (TimeoutClientChannelSinkProvider).
    /// </summary>
    internal static class RemoteObjects
    {
        /// <summary>
        /// Timeout given to TimeoutClientChannelSinkProvider, which sits in the path of every call
        /// through the channel.
        /// </summary>
        private const int CallTimeoutSeconds = 30;
        private static readonly object mLock = new object();
        /// <summary>
        /// Guarded by mLock, so registration runs only once per application domain, even when
        /// proxies are built on several threads at once.
        /// </summary>
        private static bool mChannelRegistered;

        internal static object Get(Type type, string computerName, string objectUri)
        {
            lock (mLock)
            {
                // Registering a second channel under the same name "EntitlementClientTcp" would
                // throw, and this flag prevents that.
                if (!mChannelRegistered)
                {
                    IDictionary properties = new Hashtable();
                    properties["name"] = "EntitlementClientTcp";
                    BinaryClientFormatterSinkProvider formatter = new BinaryClientFormatterSinkProvider();
                    // Sets the sink order: each call is first serialized by the binary formatter,
                    // then passes through the timeout sink before reaching the TCP transport.
                    formatter.Next = new TimeoutClientChannelSinkProvider(CallTimeoutSeconds);
                    ChannelServices.RegisterChannel(new TcpClientChannel(properties, formatter), false);
                    mChannelRegistered = true;
                }
            }

            // The port is read on each Get, outside the lock; the registered channel itself
            // carries no port.
            int port = ConfigurationSettings.GetConfigurationSettings().IntuitEntitlementServiceTcpPort;
            return Activator.GetObject(type, string.Format(CultureInfo.InvariantCulture, "tcp://{0}:{1}/{2}", computerName, port, objectUri));
        }
    }
}
