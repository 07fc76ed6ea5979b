using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Reflection;
using System.Data;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Exceptions;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class CachedFileClientServiceProxy
    {
        #region Fields and Properties

        private static ClientLogger sLog = ClientLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        public CachedFileClientServiceProxy()
        {
        }

        /// <summary>
        /// Object name used as the last URL segment; it is the simple type name,
        /// CachedFileClientService.
        /// </summary>
        public static string Uri
        {
            get { return typeof(CachedFileClientService).Name; }
        }

        private static string Url
        {
            get { return "ipc://" + NetworkUtilities.IpcPipeName + "/" + Uri; }
        }

        /// <summary>
        /// True only when GetRemoteObject can reach the service; each read makes a fresh connection
        /// and a real round trip.
        /// </summary>
        public bool Available
        {
            get { return GetRemoteObject() != null; }
        }

        #endregion
        #region Methods
        /// <summary>
        /// RemotingServices.Connect only builds a transparent proxy without contacting the
        /// endpoint, so reading Available forces one real call. If the host is not listening, that
        /// call throws, and the method logs and returns null instead of a dead proxy. A service
        /// installed through BypassClientRemoting skips all of this.
        /// </summary>
        private static CachedFileClientService GetRemoteObject()
        {
            if (mMock != null)
            {
                return mMock;
            }

            try
            {
                CachedFileClientService cachedFileClientService = RemotingServices.Connect(typeof(CachedFileClientService), Url) as CachedFileClientService;

                bool available = cachedFileClientService.Available;

                sLog.Debug("ClientService is " + available);

                return cachedFileClientService;
            }
            catch (Exception ex)
            {
                sLog.Error("ClientService is not available", ex);
                return null;
            }
        }

        public bool CanTransfer(string applicationId, string applicationPersistenceStore, FileResource resource)
        {
            CachedFileClientService cachedFileClientService = GetRemoteObject();

            if (cachedFileClientService == null)
            {
                return false;
            }

			// The file reference travels as an XML string built by XmlSerializer.ToXml, not as an
			// object.
			return cachedFileClientService.CanTransfer(applicationId, applicationPersistenceStore, XmlSerializer.ToXml(resource.FileReference));
        }

        public bool HandleSharedDownloadSettingUpdated(string applicationId)
        {
            CachedFileClientService cachedFileClientService = GetRemoteObject();

            if (cachedFileClientService == null)
            {
                //When we check in the service proxy we need to return a value, but we dont really care what the value is
                //because we only want to know if there IS a service running - not what that value is
                return false;
            }

            cachedFileClientService.HandleSharedDownloadSettingChanged(applicationId);
            return true;
        }
        
        /// <summary>
        /// Queue-changing calls throw RequestedServiceNotAvailableException instead of returning a
        /// flag, so a caller cannot mistake an unreached service for a completed request.
        /// </summary>
        public void AddJob(string esdJobId, string applicationId, string applicationPersistenceDirectory, int noProgressTimeoutInSeconds, DownloadMode downloadMode)
        {
            CachedFileClientService client = GetRemoteObject();

            if (client == null)
            {
                throw new RequestedServiceNotAvailableException();
            }

            client.AddJob(esdJobId, applicationId, applicationPersistenceDirectory, noProgressTimeoutInSeconds, downloadMode);
        }

        public void PromoteExistingJob(string esdJobId, int noProgressTimeoutInSeconds)
        {
            CachedFileClientService client = GetRemoteObject();

            if (client == null)
            {
                throw new RequestedServiceNotAvailableException();
            }

            client.PromoteExistingJob(esdJobId, noProgressTimeoutInSeconds);
        }

        public bool CanTransferLocally(FileResource resource)
        {
            CachedFileClientService client = GetRemoteObject();

            if (client == null)
            {
                return false;
            }

            // Unlike CanTransfer and GetBytes, this passes the FileReference object itself rather
            // than XML.
            return client.CanTransferLocally(resource.FileReference);
        }

        public byte[] GetBytes(string applicationId, FileResource resource, int index, int count)
        {
            CachedFileClientService client = GetRemoteObject();

            if (client == null)
            {
                // Null means the service was unreachable; CachedFileJobProcessor.TransferRemotely
                // turns a null result into an ApplicationException, which faults the job instead
                // of retrying it.
                return null;
            }

            // Any failure of the remote read becomes a TransientException;
            // CachedFileJobProcessor.ProcessJob treats that as retryable until the job's
            // no-progress timeout has passed.
            try
            {
                return client.GetBytes(applicationId, XmlSerializer.ToXml(resource), index, count);
            }
            catch (Exception ex)
            {
                sLog.Error("Error getting bytes from remote server.",ex);
                throw new TransientException("There are no available servers to handle the request.", ex);
            }
        }

        /// <summary>
        /// Throws RequestedServiceNotAvailableException when the service cannot be reached;
        /// otherwise lastServerCheck carries the value reported by the service.
        /// </summary>
        internal DeliveryPackageData[] GetDeliveryPackages(string applicationId, string[] uniqueIDs, out DateTime? lastServerCheck)
        {
            CachedFileClientService client = GetRemoteObject();

            if (client == null)
            {
                throw new RequestedServiceNotAvailableException();
            }

            return client.GetDeliveryPackages(applicationId, uniqueIDs, out lastServerCheck);
        }

        public List<string> DiscoverPeers(string applicationId)
        {
            CachedFileClientService client = GetRemoteObject();
            if (client == null)
            {
                throw new RequestedServiceNotAvailableException();
            }
            return client.DiscoverPeers(applicationId);
        }

        /// <summary>
        /// Static, so once set, every proxy in the process gets this instance from GetRemoteObject
        /// and no IPC connection is attempted.
        /// </summary>
        private static CachedFileClientService mMock = null;
        internal static void BypassClientRemoting(CachedFileClientService service)
        {
            mMock = service;
        }

        /// <summary>
        /// Forwards a RemoteServer to the service installed by BypassClientRemoting;
        /// BypassClientRemoting must be called first, because mMock is dereferenced directly.
        /// </summary>
        internal static void BypassServerRemoting(RemoteServer service)
        {
            mMock.BypassServerRemoting(service);
        }
        #endregion
    }
}
