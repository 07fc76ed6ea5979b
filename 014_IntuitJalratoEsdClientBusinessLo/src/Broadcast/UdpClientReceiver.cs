using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast
{
    /// <summary>
    /// Class for listening for incoming broadcast messages.
    /// </summary>
    internal class UdpClientReceiver : IDisposable, IBroadcastReceiver
    {
        private static Common.Logging.ClientLogger sLog = Common.Logging.ClientLogger.GetInstance(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// mStarted is set once the socket is bound and reset when the worker exits. mStopListening
        /// asks the receive loop to end.
        /// </summary>
        private ManualResetEvent mStopListening = new ManualResetEvent(false);
        private ManualResetEvent mStarted = new ManualResetEvent(false);
        private object mSyncRoot = new object();

        private bool mAllowDynamicPortDetermination;
        /// <summary>
        /// Null until the socket is bound, and null again after the worker exits.
        /// </summary>
        private int? mPortInUse;
        private int mDefaultPort;
        private IPAddress mMulticastGroup;

        /// <summary>
        /// The port on which this instance is listening (if any)
        /// </summary>
        public int? PortInUse
        {
            get { return mPortInUse; }
        }

        /// <summary>
        /// Constructs a new UdpClientReceiver
        /// </summary>
        /// <param name="defaultPort">The port to listen on.</param>
        public UdpClientReceiver(int defaultPort)
        {
            mDefaultPort = defaultPort;
        }

        /// <summary>
        /// Constructs a new UdpClientReceiver
        /// </summary>
        /// <param name="multicastGroup">The multicast group to listen on</param>
        /// <param name="defaultPort">The default port to listen on.</param>
        /// <param name="allowDynamicPortDetermination">Sets whether to allow the port to be switched if the default is in use, if this is source discovery</param>
        public UdpClientReceiver(IPAddress multicastGroup, int defaultPort, bool allowDynamicPortDetermination)
        {
            mDefaultPort = defaultPort;
            mMulticastGroup = multicastGroup;
            mAllowDynamicPortDetermination = allowDynamicPortDetermination;
        }

        /// <summary>
        /// Starts listening for incoming messages.
        /// </summary>
        public void Start()
        {
            // The lock makes Start and Stop run one at a time. The zero-timeout check turns a
            // second Start while running into a no-op.
            lock (mSyncRoot)
            {
                if (!mStarted.WaitOne(0, false))
                {
                    ThreadStart threadStart = new ThreadStart(BackgroundWorker);
                    Thread thread = new Thread(threadStart);
                    // Waits at most 5 seconds. If binding fails, mStarted is never set, so Start
                    // returns after the full wait with PortInUse still null and no exception.
                    thread.Start();

                    // Wait until the send/receive port has been opened by the BackgroundWorker method
                    mStarted.WaitOne(5000, false);
                }
            }
        }

        /// <summary>
        /// Worker that actually listens for the messages and sends them to the OnMessageReceived method
        /// </summary>
        private void BackgroundWorker()
        {
            UdpClient udpClient = new UdpClient();
            try
            {
                // Must be set before Bind to take effect, so several sockets can bind the same
                // address.
                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);

                var localIPAddress = NetworkUtilities.GetHostIPAddress();
                IPEndPoint endPoint = new IPEndPoint(localIPAddress, mDefaultPort);

                // Try to bind on the default port
                try
                {
                    udpClient.Client.Bind(endPoint);
                }
                catch (Exception ex)
                {
                    // In case the application running this code is the same as the server, we need another way to indicate whether to use the defualt port or not. That's why this logic is in here.
                    if (mAllowDynamicPortDetermination)
                    {
                        sLog.Warning("Failed to bind to " + mDefaultPort + "... picking random port to use instead");
                        // Port 0 lets the OS choose a free port. The real number is read back from
                        // LocalEndPoint below.
                        endPoint = new IPEndPoint(localIPAddress, 0);
                        udpClient.Client.Bind(endPoint);
                    }
                    else
                    {
                        sLog.Error("Failed to bind to " + mDefaultPort, ex);
                        // Rethrown to the outer catch, which logs it again and ends the worker.
                        // Start's caller only sees PortInUse stay null.
                        throw;
                    }
                }

                // Determine which port is being used (in the event that the default was in use)
                var boundEndPoint = udpClient.Client.LocalEndPoint as IPEndPoint;
                mPortInUse = boundEndPoint.Port;

                sLog.Info("BROADCAST: UdpClient Bound to " + boundEndPoint);

                // If the client is supposed to listen on a specific multicast group, set it up here
                if (mMulticastGroup != null)
                {
                    // Joined after binding, on the interface of the local host address.
                    udpClient.JoinMulticastGroup(mMulticastGroup, localIPAddress);
                    sLog.Info("BROADCAST: UdpClient Joined  " + mMulticastGroup.ToString());
                }

                // Signalled only after the bind and the multicast join have succeeded, which
                // releases the waiting Start.
                mStarted.Set();

                // Receive messages
                ReceiveMessages(udpClient);
            }
            catch (Exception ex)
            {
                sLog.Error("Failed to receive messages", ex);
            }
            finally
            {
                sLog.Info("Shutting down UdpClient listener");

                // Resetting both events lets Start be called again later. Clearing mStopListening
                // keeps the next run from stopping at once.
                udpClient.Close();
                mPortInUse = null;
                mStopListening.Reset();
                mStarted.Reset();
            }
        }

        /// <summary>
        /// Actually processes the message once it's received
        /// </summary>
        /// <param name="udpClient"></param>
        private void ReceiveMessages(UdpClient udpClient)
        {
            // Receive from any IP
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);

            // Polls every 500 ms, so a stop request is noticed within about half a second. The
            // inner loop drains all queued datagrams before checking again.
            while (!mStopListening.WaitOne(500, true))
            {
                while (udpClient.Available > 0)
                {
                    try
                    {
                        // Receive overwrites endPoint with the datagram's source. A bad datagram
                        // is logged and skipped. So is any exception from MessageReceived
                        // handlers, which run on this thread.
                        var receiveBytes = udpClient.Receive(ref endPoint);
                        sLog.Debug("BROADCAST: UdpClient received " + receiveBytes.Length + " bytes");

                        BroadcastMessage message = BroadcastMessage.GetFromByteArray(receiveBytes);

                        OnMessageReceived(new MessageReceivedEventArgs(endPoint, message));
                    }
                    catch (Exception ex)
                    {
                        sLog.Error("BROADCAST: UdpClient failed to receive message", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Stops listening for incoming messages.
        /// </summary>
        public void Stop()
        {
            lock (mSyncRoot)
            {
                // Only stop the listener if it was started
                if (mStarted.WaitOne(0, false))
                {
                    sLog.Debug("Stopping");
                    mStopListening.Set();

                    // Waits for the worker to reset mStarted, at most 20 × 500 ms = 10 seconds. If
                    // it is still set after that, Stop returns without error while the worker may
                    // still be running.
                    int attempts = 0;

                    // Check every 500 milliseconds and give up after trying 20 times
                    while (mStarted.WaitOne(0, false) && attempts < 20)
                    {
                        Thread.Sleep(500);
                        attempts += 1;
                    }

                    if (mStarted.WaitOne(0, false))
                    {
                        sLog.Debug("Couldn't stop");
                        // Couldn't explicitly stop it
                        return;
                    }

                    sLog.Debug("Stopped");
                }
            }
        }

        private void OnMessageReceived(MessageReceivedEventArgs args)
        {
            EventHandler<MessageReceivedEventArgs> handler = MessageReceived;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// Dispose logic. Calls the virtual Dispose method passing "true".
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool mDisposed;
        /// <summary>
        /// Dispose logic
        /// </summary>
        /// <param name="disposing">True if it is running inside a Dispose method, False to call finalizers</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    try
                    {
                        // Only stops the listener. The finalizer path does nothing, because the
                        // worker thread owns and closes the socket.
                        Stop();
                    }
                    catch (Exception ex)
                    {
                        sLog.Error("Failed to dispose.", ex);
                    }
                }
            }
            mDisposed = true;
        }
        /// <summary>
        /// Finalizer to delete resources if the Dispose method wasn't called
        /// </summary>
        ~UdpClientReceiver()
        {
            Dispose(false);
        }
    }
}
