using System;
using System.Collections.Generic;
using System.Net;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Util;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast
{
    /// <summary>
    /// Class for sending broadcast messages.
    /// </summary>
    public class BroadcastClient : IDisposable
    {
        /// <summary>
        /// All three broadcast classes log through this shared per-type logger.
        /// </summary>
        private static Common.Logging.ClientLogger sLog = Common.Logging.ClientLogger.GetInstance(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        private IBroadcastReceiver mResponseReceiver;
        private IPEndPoint mBroadcastEndpoint;

        private bool mRunning;
        private bool mDisposed;

        internal event EventHandler<ResponseReceivedEventArgs> ResponseReceived;

        /// <summary>
        /// Keyed by TransactionId. Dictionary.Add throws on a duplicate key, so a given message, or
        /// any message with the same TransactionId, can go through Send only once per client.
        /// </summary>
        private Dictionary<string, BroadcastMessage> mSentRequests = new Dictionary<string, BroadcastMessage>();

        /// <summary>
        /// Construct a new BroadcastClient
        /// </summary>
        /// <param name="broadcastEndpoint">The UDP endpoint to send the message to</param>
        /// <param name="defaultResponsePort">The default port to listen for responses</param>
        public BroadcastClient(IPEndPoint broadcastEndpoint, int defaultResponsePort)
        {
            ParamValidator.CheckIsNotNull(broadcastEndpoint, "broadcastEndpoint");

            // A null address means no multicast join. Dynamic port determination lets the listener
            // fall back to an OS-chosen port when the default is taken, so the real port must be
            // read from PortInUse and not assumed.
            mResponseReceiver = BroadcastFactory.GetListener(null, defaultResponsePort, true);
            mResponseReceiver.MessageReceived += new EventHandler<MessageReceivedEventArgs>(mListener_MessageReceived);

            mBroadcastEndpoint = broadcastEndpoint;
        }

        /// <summary>
        /// Identifies whether this client is running
        /// </summary>
        public bool Running { get { return mRunning; } }

        /// <summary>
        /// Starts this client listening for incoming messages
        /// </summary>
        public void Start()
        {
            sLog.Info("BROADCAST: Starting BroadcastClient");
            // The receiver's Start blocks for up to 5 seconds waiting for the bind. mRunning is
            // set afterwards even if binding failed.
            mResponseReceiver.Start();
            sLog.Info("BROADCAST: Started BroadcastClient");

            mRunning = true;
        }

        /// <summary>
        /// Stops this client from listening for incoming messages
        /// </summary>
        public void Stop()
        {
            sLog.Info("BROADCAST: Stopping BroadcastClient");
            mResponseReceiver.Stop();
            sLog.Info("BROADCAST: Stopped BroadcastClient");

            mRunning = false;
        }

        /// <summary>
        /// Sends a message.
        /// </summary>
        public void Send(BroadcastMessage message)
        {
            // Registered before sending, so a reply that arrives quickly still finds its request.
            mSentRequests.Add(message.TransactionId, message);

            // PortInUse is null until the receiver has bound, so Value throws unless Start
            // succeeded. The server replies to this port, not to the source port of the outgoing
            // datagram.
            message.ResponsePort = mResponseReceiver.PortInUse.Value;

            byte[] bytes = message.ToByteArray();

            sLog.Info("BROADCAST:  Sending message " + message.TransactionId);
            IBroadcastSender sender = BroadcastFactory.GetSender();
            sender.Send(bytes, mBroadcastEndpoint);
            sLog.Info("BROADCAST:  Sent message " + message.TransactionId);
        }

        /// <summary>
        /// Runs on the receiver's background thread. A message whose TransactionId matches a
        /// request sent here counts as a response. Others are logged and dropped. Exceptions,
        /// including those from ResponseReceived handlers, are logged and not rethrown, so the
        /// receive loop keeps going.
        /// </summary>
        private void mListener_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                string key = e.Message.TransactionId.ToString();
                if (mSentRequests.ContainsKey(key))
                {
                    var originalMessage = mSentRequests[key];
                    var response = e.Message;
                    sLog.Info("BROADCAST:  Received response to " + response.TransactionId);

                    OnResponseReceived(new ResponseReceivedEventArgs(originalMessage, response));
                }
                else
                {
                    sLog.Debug("BROADCAST: Message received, but this instance didn't send the request");
                }
            }
            catch (Exception ex)
            {
                sLog.Error("BROADCAST: Failed to process message", ex);
            }
        }

        private void OnResponseReceived(ResponseReceivedEventArgs args)
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a NullReferenceException.
            EventHandler<ResponseReceivedEventArgs> handler = ResponseReceived;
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
                        // Stops the receiver before disposing it. Failures are logged so Dispose
                        // never throws.
                        Stop();
                        mResponseReceiver.Dispose();
                    }
                    catch (Exception ex)
                    {
                        sLog.Error("Failed to dispose the class.", ex);
                    }
                }
            }
            // Later calls see this flag and do nothing. The finalizer passes false and touches no
            // managed objects.
            mDisposed = true;
        }

        /// <summary>
        /// Finalizer to delete resources if the Dispose method wasn't called
        /// </summary>
        ~BroadcastClient()
        {
            Dispose(false);
        }
    }
}
