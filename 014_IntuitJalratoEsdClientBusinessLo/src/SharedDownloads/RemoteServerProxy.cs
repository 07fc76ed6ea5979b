/*
 * Wraps a .NET Remoting TCP connection to a RemoteServer at one object URL. GetRemoteObject
 * registers a single process-wide TcpClientChannel on first use. It then connects and reads
 * MachineName to prove the peer answers, returning null on any failure. Every public call maps an
 * unreachable peer to TransientException, the type CachedFileJobProcessor treats as retryable. A
 * proxy built from a RemoteServer instance calls it directly and never creates the channel.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;
using System.Collections;
using System.Net.Sockets;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Client.Common.Logging;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    internal class RemoteServerProxy
    {
        private static ClientLogger sLog = ClientLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Guards the one-time creation of the shared client channel.
        /// </summary>
        private static object mSyncRoot = new object();

        /// <summary>
        /// Static, so all proxies share one channel, created once and reused.
        /// </summary>
        static TcpClientChannel clientChannel = null;

        private string mObjectUrl;

        public RemoteServerProxy(string objectUrl)
        {
            mObjectUrl = objectUrl;
        }

        public bool Available
        {
            get { return GetRemoteObject() != null; }
        }

        private RemoteServer mMock;

        /// <summary>
        /// The channel check and creation run under mSyncRoot, so two threads cannot register two
        /// channels. Connect does not contact the peer on its own, so the MachineName read is what
        /// exposes an unreachable or refusing host.
        /// </summary>
        private RemoteServer GetRemoteObject()
        {
            if (mMock != null)
            {
                return mMock;
            }
            
            lock (mSyncRoot)
            {
                if (clientChannel == null)
                {
                    IDictionary properties = new Hashtable();
                    // 30 000 ms timeout applied to remoting calls on this channel.
                    uint dataTimeOut = 30 * 1000;

                    properties["timeout"] = dataTimeOut;

                    //assign a unique name for the channel in case it exists
                    properties["name"] = Guid.NewGuid().ToString();

                    // Create a TCP channel that can talk with peer-to-peer
                    clientChannel = new TcpClientChannel(properties, null);

                    // Now register this client channel so that we can talk on this Channel.
                    ChannelServices.RegisterChannel(clientChannel, false);
                }
            }

            try
            {
                RemoteServer remoteServer = (RemoteServer)RemotingServices.Connect(typeof(RemoteServer), mObjectUrl);

                sLog.Debug("SHAREDDOWNLOADS: Connected to " + remoteServer.MachineName);

                return remoteServer;
            }
            catch (Exception ex)
            {
                sLog.Error("Server is not available", ex);
                return null;
            }
        }

        /// <summary>
        /// Each call reconnects, so a peer that vanished since the previous call surfaces here as
        /// TransientException.
        /// </summary>
        public byte[] GetBytes(string fileReferenceXml, int index, int count)
        {
            RemoteServer remoteServer = GetRemoteObject();

            if (remoteServer == null)
            {
                throw new TransientException("The server is no longer available");
            }
            return remoteServer.GetBytes(fileReferenceXml, index, count);
        }

        public string MachineName
        {
            get
            {
                RemoteServer remoteServer = GetRemoteObject();

                if (remoteServer == null)
                {
                    throw new TransientException("The server is no longer available");
                }
                return remoteServer.MachineName;
            }
        }

	    public bool IsPresent(string fileReferenceXml)
	    {
            RemoteServer remoteServer = GetRemoteObject();

            if (remoteServer == null)
            {
                throw new TransientException("The server is no longer available");
            }
            return remoteServer.IsPresent(fileReferenceXml);
	    }

        public DateTime? GetLastServerCheck(string applicationId)
        {
            RemoteServer remoteServer = GetRemoteObject();

            if (remoteServer == null)
            {
                throw new TransientException("The server is no longer available");
            }
            return remoteServer.GetLastServerCheck(applicationId);
        }

        public string[] GetDeliveryPackages(string applicationId, string[] uniqueIDs, out DateTime? lastServerCheck)
        {
            RemoteServer remoteServer = GetRemoteObject();

            if (remoteServer == null)
            {
                throw new TransientException("The server is no longer available");
            }
            return remoteServer.GetDeliveryPackages(applicationId, uniqueIDs, out lastServerCheck);
        }

        /// <summary>
        /// Connection setup is skipped entirely, and calls go straight to the given RemoteServer.
        /// </summary>
        internal RemoteServerProxy(RemoteServer mock)
        {
            mMock = mock;
        }
    }
}
