// Stand-in for the entitlement (licence) server service: it holds no licences, so it refuses every key, on 127.0.0.1 only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging.Custom;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace LicensingServers
{
    /// <summary>
    /// Publishes the service's two remoting endpoints on the port the client is set to use.
    /// </summary>
    public sealed class LicenseServer : IDisposable
    {
        private readonly TcpServerChannel mChannel;
        private readonly Server mServer = new Server();
        private readonly Admin mAdmin = new Admin();
        private static readonly List<string> mReportLines = new List<string>();

        public LicenseServer()
        {
            IDictionary properties = new Hashtable();
            properties["name"] = "LicenseServerStandIn";
            properties["port"] = ConfigurationSettings.GetConfigurationSettings().IntuitEntitlementServiceTcpPort;
            properties["bindTo"] = "127.0.0.1";
            mChannel = new TcpServerChannel(properties, new BinaryServerFormatterSinkProvider());
            ChannelServices.RegisterChannel(mChannel, false);
            RemotingServices.Marshal(mServer, EntitlementServerProxy.ObjectUri);
            RemotingServices.Marshal(mAdmin, EntitlementServerAdminProxy.ObjectUri);
        }

        /// <summary>
        /// Number of requests refused so far.
        /// </summary>
        public static int RefusedRequests { get; private set; }

        /// <summary>
        /// Number of queries for installed licences and sessions answered so far.
        /// </summary>
        public static int Queries { get; private set; }

        public void Dispose()
        {
            RemotingServices.Disconnect(mServer);
            RemotingServices.Disconnect(mAdmin);
            mChannel.StopListening(null);
            ChannelServices.UnregisterChannel(mChannel);
        }

        private static Exception Refuse(string offeringCode, string licenseNumber)
        {
            RefusedRequests++;
            return new EntitlementNotInstalledException(string.Format(
                "No licence for offering {0}, license number {1} is installed on this server.", offeringCode, licenseNumber));
        }

        private static bool IsCompatible(Version secondaryVersion, out Version primaryVersion)
        {
            string version = FileVersionInfo.GetVersionInfo(typeof(IEntitlementServer).Assembly.Location).FileVersion;
            primaryVersion = new Version(string.IsNullOrEmpty(version) ? "0.0.0.0" : version);
            return General.IsMajorMinorVersionSame(primaryVersion, secondaryVersion);
        }

        private sealed class Server : MarshalByRefObject, IEntitlementServer
        {
            public override object InitializeLifetimeService() { return null; }

            public string Acquire(string offeringCode, string licenseNumber, string pool, KeyValueArrayList resource,
                string machineName, string secondaryOfferingCode, string secondaryLicenseNumber)
            {
                RefusedRequests++;
                lock (mReportLines)
                {
                    mReportLines.Add(new LanReportEntry(licenseNumber, LanAction.DenyAccess, resource ?? new KeyValueArrayList(),
                        0, DateTime.UtcNow, pool).GetLine());
                }
                throw new NotEnoughKeysException(string.Format(
                    "No key of offering {0}, license number {1} is free in partition '{2}'.", offeringCode, licenseNumber, pool));
            }

            public void Release(string offeringCode, string licenseNumber, string ticket)
            {
                throw new SessionNotFoundException("No key was handed out for ticket " + ticket);
            }

            public void Renew(string offeringCode, string licenseNumber, string ticket)
            {
                throw new SessionNotFoundException("No key was handed out for ticket " + ticket);
            }

            public void GetState(string offeringCode, string licenseNumber, out string status, out string reason)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public Properties GetOfferingProperties(string offeringCode, string licenseNumber)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public InstalledEntitlementPair[] GetInstalledEntitlementPairsByCoreId(string coreId)
            {
                Queries++;
                return new InstalledEntitlementPair[0];
            }

            public InstalledEntitlementPair[] GetInstalledEntitlementPairsByOfferingCodes(string[] offerings)
            {
                Queries++;
                return new InstalledEntitlementPair[0];
            }

            bool IEntitlementServer.IsCompatible(Version secondaryVersion, out Version primaryVersion)
            {
                return IsCompatible(secondaryVersion, out primaryVersion);
            }

            public int GetEntitlementServerOfferingStartsConsumedInState(string offeringCode, string licenseNumber, string serverStatus)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public int GetEntitlementServerOfferingStartsRemainingInState(string offeringCode, string licenseNumber, string serverStatus)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public void GetEntitlementServerTimeConsumedInState(string offeringCode, string licenseNumber, string serverStatus,
                out int daysConsumed, out int hoursConsumed, out int minutesConsumed)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public bool GetEntitlementServerTimeRemainingInState(string offeringCode, string licenseNumber, string serverStatus,
                out int daysRemaining, out int hoursRemaining, out int minutesRemaining)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public void GetEntitlementServerTimeConsumedSinceStart(string offeringCode, string licenseNumber,
                out int daysConsumed, out int hoursConsumed, out int minutesConsumed)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public void SyncServerEntitlementViaInternet(string offeringCode, string licenseNumber, string gatewayUrl)
            {
                throw Refuse(offeringCode, licenseNumber);
            }
        }

        private sealed class Admin : MarshalByRefObject, IEntitlementServerAdmin
        {
            public override object InitializeLifetimeService() { return null; }

            public void AddPartition(string offeringCode, string licenseNumber, string partitionName, int numberLicensesAssigned)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public void DeletePartition(string offeringCode, string licenseNumber, string partitionName)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public void ForceCheckin(string offeringCode, string licenseNumber, string ticket)
            {
                throw new SessionNotFoundException("No key was handed out for ticket " + ticket);
            }

            public ArrayList GetPartitionInformation(string offeringCode, string licenseNumber)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public ArrayList GetSessionInformation(string offeringCode, string licenseNumber)
            {
                Queries++;
                return new ArrayList();
            }

            public string[] GetReportLines()
            {
                lock (mReportLines)
                {
                    return mReportLines.ToArray();
                }
            }

            bool IEntitlementServerAdmin.IsCompatible(Version secondaryVersion, out Version primaryVersion)
            {
                return IsCompatible(secondaryVersion, out primaryVersion);
            }

            public void ChangeNumberKeysAssigned(string offeringCode, string licenseNumber, string partitionName, int newKeyCount)
            {
                throw Refuse(offeringCode, licenseNumber);
            }

            public void RenameKeyPartition(string offeringCode, string licenseNumber, string oldPartitionName, string newPartitionName)
            {
                throw Refuse(offeringCode, licenseNumber);
            }
        }
    }
}
