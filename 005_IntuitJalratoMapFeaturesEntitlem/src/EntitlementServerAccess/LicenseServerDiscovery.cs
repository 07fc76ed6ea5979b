/*
 * Finds entitlement servers on the local network by UDP multicast and collects a connection
 * specifier for every entitlement pair they report. StartServiceDiscovery sends a request tagged
 * with a random transaction id, accepts only replies that echo it, and starts one
 * InstalledEntitlementsFinder thread per newly seen host name. Each finder opens a version-checked
 * connection and queries pairs by core id or by offering codes, depending on which constructor
 * built the discoverer. It then claims a slot through IncrementServerCount before adding
 * specifiers to the shared enumerator. Discovery stops taking replies once the count reaches
 * mMaxServerCount and then waits for every finder thread to stop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using System.Diagnostics;
using System.Reflection;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Server;
using System.Threading;
using System.Net.NetworkInformation;
using System.IO;
using System.Collections.Specialized;
using System.Security.Cryptography;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess
{
    internal class LicenseServerDiscovery
    {
        private static readonly ILog mLog = LogManager.GetLogger("Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess.LicenseServerDiscovery");

        /// <summary>
        /// Group that requests are sent to; the sender socket joins it and
        /// BroadcastDiscoveryRequest targets it.
        /// </summary>
        private IPAddress mClientToServiceUdpGroupAddress = null;
        /// <summary>
        /// Group that replies arrive on; the receiver socket joins it.
        /// </summary>
        private IPAddress mServiceToClientUdpGroupAddress = null;
        /// <summary>
        /// One port serves both directions: the receiver binds to it and requests are sent to it.
        /// </summary>
        private int mServiceDiscoveryGroupPort = 0;

        /// <summary>
        /// Shared by all finder threads, which add specifiers to it concurrently.
        /// </summary>
        internal EntitlementServerConnectionEnumerator mSpecifierList;
        
        /// <summary>
        /// Chooses which server query each finder makes: by mCoreId when true, by mOfferings when
        /// false.
        /// </summary>
        internal bool mSearchByCoreId;
        internal String mCoreId;
        internal String[] mOfferings;

        /// <summary>
        /// Counts only servers that reported at least one pair and won a slot, not every server
        /// that replied.
        /// </summary>
        private int mServerCount = 0;
        private ArrayList mFinderThreadList;

        /// <summary>
        /// Upper bound on servers that may contribute pairs; the constructors turn -1 into 3.
        /// </summary>
        internal int mMaxServerCount = 1;

        private FileInfo mManifestFileInfo;

        /// <summary>
        /// Called from finder threads, so the check and the increment happen under one lock. With
        /// mMaxServerCount 3, the first three calls return true and any later call returns false
        /// without changing the count.
        /// </summary>
        internal bool IncrementServerCount()
        {
            lock (this)
            {
                if (mServerCount < mMaxServerCount)
                {
                    mServerCount++;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Core-id mode; the manifest file is handed on to every specifier the finders build.
        /// </summary>
        internal LicenseServerDiscovery(FileInfo manifestFileInfo, EntitlementServerConnectionEnumerator serverEnumerator, string coreId, int maxServerCount)
        {
            mManifestFileInfo = manifestFileInfo;
            if (serverEnumerator == null)
            {
                throw new ArgumentNullException("serverEnumerator");
            }
            EntitlementClient.Common.Utilities.ErrorUtilities.ValidateStringArguments("coreId", coreId);
            
            // Only -1 or a positive count passes: -1 becomes 3, 5 stays 5, while 0 or -2 throw.
            if (maxServerCount != -1 && maxServerCount < 1)
            {
                throw new ArgumentOutOfRangeException("Invalid server count", "maxServerCount");
            }

            mSpecifierList = serverEnumerator;
            mSearchByCoreId = true;
            mCoreId = coreId;
            mFinderThreadList = new ArrayList();
            if (maxServerCount == -1)
            {
                mMaxServerCount = 3;
            }
            else
            {
                mMaxServerCount = maxServerCount;
            }

            // The port comes from the settings instance, but both group addresses come from static
            // properties; IPAddress.Parse throws if either string is not a valid address.
            ConfigurationSettings configSettings = ConfigurationSettings.GetConfigurationSettings();
            mServiceDiscoveryGroupPort = configSettings.IntuitEntitlementServiceDiscoveryUdpPort;

            mClientToServiceUdpGroupAddress = IPAddress.Parse(ConfigurationSettings.ClientToServiceUdpGroupAddress);
            mServiceToClientUdpGroupAddress = IPAddress.Parse(ConfigurationSettings.ServiceToClientUdpGroupAddress);
        }

        /// <summary>
        /// Offering-code mode; mOfferings is stored as given and passed to the server query
        /// unchanged.
        /// </summary>
        internal LicenseServerDiscovery(EntitlementServerConnectionEnumerator serverEnumerator, String[] offerings, int maxServerCount)
        {
            if (serverEnumerator == null)
            {
                throw new ArgumentNullException("serverEnumerator");
            }
            
            if (maxServerCount != -1 && maxServerCount < 1)
            {
                throw new ArgumentOutOfRangeException("Invalid server count", "maxServerCount");
            }
            
            mSpecifierList = serverEnumerator;
            mSearchByCoreId = false;
            mOfferings = offerings;
            mFinderThreadList = new ArrayList();
            if (maxServerCount == -1)
            {
                mMaxServerCount = 3;
            }
            else
            {
                mMaxServerCount = maxServerCount;
            }

            ConfigurationSettings configSettings = ConfigurationSettings.GetConfigurationSettings();
            mServiceDiscoveryGroupPort = configSettings.IntuitEntitlementServiceDiscoveryUdpPort;
            mClientToServiceUdpGroupAddress = IPAddress.Parse(ConfigurationSettings.ClientToServiceUdpGroupAddress);
            mServiceToClientUdpGroupAddress = IPAddress.Parse(ConfigurationSettings.ServiceToClientUdpGroupAddress);
        }

        // Generates the Service Discovery Request
        private String GenerateDiscoveryRequest(out string transactionId)
        {
            // The transaction id lets StartServiceDiscovery tell replies to this request apart
            // from replies to other clients' requests on the shared group.
            byte[] randomBytes = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(randomBytes);
            }
            // Masking with int.MaxValue clears the sign bit, so the id is always a non-negative
            // decimal string. For example, bytes that read as -5 (0xFFFFFFFB) become 0x7FFFFFFB,
            // which is "2147483643".
            transactionId = (BitConverter.ToInt32(randomBytes, 0) & int.MaxValue).ToString();
            // Fields are key=value pairs joined by '|'; IsValidDiscoveryResponse expects a reply
            // in the same layout.
            return "Signature=IntuitEntitlementServiceDiscovery|User-Agent=EntitlementClient|Version=" +
                   FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion + "|TransactionId=" + 
                   transactionId + "|Action=DiscoveryRequest";
        }

        // Check if the response is the valid reply to the Discovery Request sent out
        private bool IsValidDiscoveryResponse(String response, string transactionId, out String hostName)
        {
            // hostName is only meaningful when the method returns true.
            hostName = null;
            try
            {
                // Splitting on both '=' and '|' puts keys at even indexes and values at odd ones.
                // For example, a six-field reply yields tokens 0 to 11, with the version value at
                // 5, the transaction id at 7 and the host name at 11.
                char[] delimiters = new char[] { '=', '|' };
                String[] responseTokens = response.Split(delimiters);

                // The version value at index 5 and the key at index 10 are not compared, so any
                // version string is accepted here; compatibility is checked later, when a finder
                // opens its connection.
                bool bIsValid = responseTokens[0].Equals("Signature") && responseTokens[1].Equals("IntuitEntitlementServiceDiscovery") &&
                                responseTokens[2].Equals("User-Agent") && responseTokens[3].Equals("EntitlementService") &&
                                responseTokens[4].Equals("Version") && 
                                responseTokens[6].Equals("TransactionId") && responseTokens[7].Equals(transactionId) && 
                                responseTokens[8].Equals("Action") && responseTokens[9].Equals("DiscoveryResponse");

                // A reply with fewer than 12 tokens throws IndexOutOfRangeException here, and the
                // catch below turns that into false.
                hostName = responseTokens[11];
                return bIsValid;
            }
            catch
            {
                return false;
            }
        }

        private Socket InitReceiverSocket()
        {
            Socket receiver = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            IPAddress localIP = NetworkUtilities.GetHostIPAddress();
            EndPoint localEP = new IPEndPoint(localIP, mServiceDiscoveryGroupPort);

            // ReuseAddress must be set before Bind, so that another socket can share the discovery
            // port on this host.
            receiver.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
            receiver.Bind(localEP);

            // Joining the reply group on the host's own IP makes multicast replies arrive at this
            // socket.
            MulticastOption multicastOption = new MulticastOption(mServiceToClientUdpGroupAddress, localIP);
            receiver.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, multicastOption);

            return receiver;
        }

        private Socket InitSenderSocket()
        {
            Socket sender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPAddress localIP = NetworkUtilities.GetHostIPAddress();
            IPEndPoint localIPEndPoint = new IPEndPoint(localIP, 0);
            // Port 0 lets the system choose a free local port for sending.
            sender.Bind(localIPEndPoint);

            MulticastOption multicastOption = new MulticastOption(mClientToServiceUdpGroupAddress, localIP);
            sender.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, multicastOption);

            return sender;
        }

        // Broadcast the Discovery Request
        private void BroadcastDiscoveryRequest(Socket senderSocket, String discoveryRequest)
        {
            mLog.Info("Sending discovery request: " + discoveryRequest);

            IPEndPoint multicastIPEndPoint = new IPEndPoint(mClientToServiceUdpGroupAddress, mServiceDiscoveryGroupPort);
            // The same request is sent twice in a row with no pause between the sends.
            short retryCount = 2;
            for (short iter = 0; iter < retryCount; iter++)
            {
                senderSocket.SendTo(Encoding.ASCII.GetBytes(discoveryRequest), multicastIPEndPoint);
            }
        }
        
        /// <summary>
        /// Blocks the calling thread until enough servers have been counted and every started
        /// finder thread has stopped. Socket failures inside a receive are logged and the loop goes
        /// on; any other exception is logged and rethrown. The sockets are closed on every exit
        /// path.
        /// </summary>
        internal void StartServiceDiscovery()
        {
            Socket receiver = null;
            Socket sender = null;

            // Keyed by host name, with the finder Thread as the value; it drives duplicate
            // suppression and the later wait for the threads.
            ListDictionary foundServersDictionary = new ListDictionary();

            try
            {
                receiver = InitReceiverSocket();
                sender = InitSenderSocket();

                string transactionId;
                String discoveryRequest = GenerateDiscoveryRequest(out transactionId);

                BroadcastDiscoveryRequest(sender, discoveryRequest);

                while (true)
                {
                    // mServerCount only moves when a finder thread succeeds, so this loop ends
                    // only when enough finders report pairs or an exception, such as a thread
                    // abort, leaves it.
                    if (mServerCount >= mMaxServerCount)
                    {
                        mLog.Info("Max server count reached.");
                        break;
                    }

                    // Polling Available keeps ReceiveFrom from blocking; when nothing is waiting,
                    // the loop sleeps for one second below.
                    if (receiver.Available > 0)
                    {
                        mLog.Info("Bytes available to receive: " + receiver.Available);

                        try
                        {
                            // Replies longer than 1024 bytes do not fit this buffer, and the
                            // resulting SocketException is logged by the catch below.
                            Byte[] receiveBuffer = new Byte[1024];

                            EndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
                            int receiveLength = receiver.ReceiveFrom(receiveBuffer, ref endPoint);

                            if (receiveLength > 0) 
                            {
                                // Decode  the response receive
                                String response = Encoding.ASCII.GetString(receiveBuffer, 0, receiveLength);
                                String remoteAddress = ((IPEndPoint)endPoint).Address.ToString();

                                mLog.Info("Incoming message: " + response + ", from: " + remoteAddress);
                        
                                String hostName = null;
                                if (IsValidDiscoveryResponse(response, transactionId, out hostName))
                                {
                                    // A server that answers both sends of the request, or answers
                                    // twice, gets only one finder thread.
                                    if (foundServersDictionary.Contains(hostName))
                                    {
                                        mLog.Info(String.Format("Already discovered server {0} ({1}): skipping.", hostName, remoteAddress));
                                    }
                                    else
                                    {
                                        mLog.Info("Discovered server: '" + hostName + "' IP Address: '" + remoteAddress + "'");
                                        foundServersDictionary.Add(hostName, FindInstalledEntitlements(hostName, remoteAddress));
                                    }
                                }
                                else
                                {
                                    mLog.Info("Invalid discovery response received");
                                }
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(1000);
                            }
                        }
                        catch (SocketException ex)
                        {
                            mLog.Warning("Socket error: " + ex.Message + " code: " + ex.ErrorCode);
                        }

                        continue;
                    }

                    System.Threading.Thread.Sleep(1000);
                }

                // A thread counts as finished only when it is Unstarted or Stopped. Running has no
                // flag bits, so (Running & mask) == 0 keeps the wait going, while Stopped makes it
                // nonzero.
                while (true)
                {
                    bool bAllThreadsInactive = true;
                    foreach (DictionaryEntry de in foundServersDictionary)
                    {
                        if ((((Thread)de.Value).ThreadState & (System.Threading.ThreadState.Unstarted | System.Threading.ThreadState.Stopped))
                            == 0)
                        {
                            bAllThreadsInactive = false;
                            break;
                        }
                    }
                    if (bAllThreadsInactive)
                    {
                        break;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Aborts any finder still working so it does not outlive discovery; the runtime
                // raises the ThreadAbortException again once this catch block ends.
                foreach (DictionaryEntry de in foundServersDictionary)
                {
                    Thread th = (Thread)de.Value;

                    if ((th.ThreadState & (System.Threading.ThreadState.Unstarted | System.Threading.ThreadState.Stopped))
                            == 0)
                    {
                        th.Abort();
                    }
                }
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                throw;
            }
            finally
            {
                mLog.Info("Exiting StartServerDiscovery method");

                if (receiver != null)
                {
                    receiver.Close();
                }

                if (sender != null)
                {
                    sender.Close();
                }
            }
        }

        /// <summary>
        /// The thread is started before it is returned, so its entry in the dictionary is already
        /// active or already done.
        /// </summary>
        internal Thread FindInstalledEntitlements(String computerName, String ipAddress)
        {
            InstalledEntitlementsFinder finder = new InstalledEntitlementsFinder(mManifestFileInfo, this, computerName, ipAddress);
            Thread finderThread = new Thread(new ThreadStart(finder.QueryForInstalledEntitlementPairs));
            mLog.Info(String.Format("Starting finder thread for server {0} ({1}).", computerName, ipAddress));
            finderThread.Start();
            return finderThread;
        }

    }

    internal class InstalledEntitlementsFinder
    {
        private static readonly ILog mLog = LogManager.GetLogger("Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess.InstalledEntitlementsFinder");

        private string mComputerName;
        private string mIPAddress;
        private LicenseServerDiscovery mDiscoverer;
        private FileInfo mManifestFileInfo;

        internal InstalledEntitlementsFinder(FileInfo manifestFileInfo, LicenseServerDiscovery discoverer, string computerName, string ipAddress)
        {
            mManifestFileInfo = manifestFileInfo;
            mComputerName = computerName;
            mIPAddress = ipAddress;
            mDiscoverer = discoverer;
        }

        /// <summary>
        /// Runs on its own thread and never lets an exception escape; a failure only gets logged
        /// and the thread ends. The caller learns about the outcome only through the shared server
        /// count and specifier list.
        /// </summary>
        internal void QueryForInstalledEntitlementPairs()
        {
            EntitlementServerConnection serverConnection = null;

            try
            {
                EntitlementServerConnectionSpecifier specifier = new EntitlementServerConnectionSpecifier(mManifestFileInfo);
                // The first connection uses one address form, preferring the IP address. The
                // specifiers added below carry both.
                if (mIPAddress == null)
                {
                    specifier.ComputerName = mComputerName;
                }
                else
                {
                    specifier.IPAddress = mIPAddress;
                }
                serverConnection = new EntitlementServerConnection(specifier);

                // Open also checks versions, so an incompatible server throws here and is logged
                // as failed without taking a slot.
                serverConnection.Open();

                InstalledEntitlementPair[] iePairList = null;
                if (mDiscoverer.mSearchByCoreId)
                {
                    iePairList = serverConnection.EntitlementServer.GetInstalledEntitlementPairsByCoreId(mDiscoverer.mCoreId);
                }
                else
                {
                    iePairList = serverConnection.EntitlementServer.GetInstalledEntitlementPairsByOfferingCodes(mDiscoverer.mOfferings);
                }
                // A server with no matching pairs returns before IncrementServerCount, so it never
                // uses up one of the mMaxServerCount slots.
                if (iePairList.Length == 0)
                {
                    mLog.Info(String.Format("Server {0} ({1}) does not support any pairs.", mComputerName, mIPAddress));
                    return;
                }

                if (!mDiscoverer.IncrementServerCount())
                {
                    mLog.Info(String.Format("Server {0} ({1}) skipped: max server count reached.", mComputerName, mIPAddress));
                    return;
                }

                for (int i = 0; i < iePairList.Length; i++)
                {
                    specifier = new EntitlementServerConnectionSpecifier(mManifestFileInfo);

                    specifier.ComputerName = mComputerName;
                    specifier.IPAddress = mIPAddress;
                    specifier.OfferingCode = iePairList[i].OfferingCode;
                    specifier.LicenseNumber = iePairList[i].LicenseNumber;

                    // A false result from AddSpecifier stops adding this server's remaining pairs,
                    // but the server stays counted.
                    if (!mDiscoverer.mSpecifierList.AddSpecifier(specifier))
                    {
                        break;
                    }

                    mLog.Info(String.Format("Server {0} ({1}) supports offering code {2}, license number {3}.", 
                        mComputerName, mIPAddress, specifier.OfferingCode, specifier.LicenseNumber));
                }

                return;
            }
            catch (ThreadAbortException)
            {
                mLog.Info(String.Format("QueryForInstalledEntitlementPairs to server {0} ({1}) aborted.", mComputerName, mIPAddress));
                return;
            }
            catch (Exception ex)
            {
                mLog.Error(String.Format("QueryForInstalledEntitlementPairs to server {0} ({1}) failed.", mComputerName, mIPAddress), ex);
                return;
            } 
            finally
            {
                // Runs on every path, including early returns and aborts, so the proxy reference
                // is always dropped.
                if (serverConnection != null)
                {
                    serverConnection.Close();
                }
            }
        }
    }
}
