using System;
using System.Collections.Generic;
using System.Net;
using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast
{
    /// <summary>
    /// Class for listening for and responding to broadcast messages.
    /// </summary>
    public class BroadcastServer : IDisposable
    {
        private static Common.Logging.ClientLogger sLog = Common.Logging.ClientLogger.GetInstance(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        private IBroadcastReceiver mRequestReceiver;
        private bool mRunning;
        private bool mDisposed;

        /// <summary>
        /// Determine if this server is running
        /// </summary>
        public bool Running { get { return mRunning; } }

        /// <summary>
        /// Indicates that messages originating on this machine should be ignored.
        /// </summary>
        public static bool IgnoreSameMachineMessages
        {
            // Static, so the setting applies to every BroadcastServer in the process. It defaults
            // to true.
            set { mIgnoreSameMachineMessages = value; }
        }

        private List<IBroadcastMessageHandler> mRequestHandlers = new List<IBroadcastMessageHandler>();
        private static bool mIgnoreSameMachineMessages = true;

        /// <summary>
        /// Construct a new BroadcastServer
        /// </summary>
        /// <param name="multicastAddress">The UDP multicast group to listen on</param>
        /// <param name="incomingMessagePort">The port to listen on</param>
        public BroadcastServer(IPAddress multicastAddress, int incomingMessagePort)
        {
            // Dynamic port determination is off, so if this port is taken the bind fails and the
            // server does not listen anywhere else.
            mRequestReceiver = BroadcastFactory.GetListener(multicastAddress, incomingMessagePort, false);
            mRequestReceiver.MessageReceived += new EventHandler<MessageReceivedEventArgs>(mListener_MessageReceived);
        }

        /// <summary>
        /// Adds a handler to this class
        /// </summary>
        /// <param name="handler"></param>
        public void AddHandler(IBroadcastMessageHandler handler)
        {
            mRequestHandlers.Add(handler);
        }

        /// <summary>
        /// Starts listening for incoming messages.
        /// </summary>
        public void Start()
        {
            sLog.Info("BROADCAST: Starting BroadcastServer");
            mRequestReceiver.Start();
            sLog.Info("BROADCAST: Started BroadcastServer");

            mRunning = true;
        }

        /// <summary>
        /// Stops listening for incoming messages.
        /// </summary>
        public void Stop()
        {
            sLog.Info("BROADCAST: Stopping BroadcastServer");
            mRequestReceiver.Stop();
            sLog.Info("BROADCAST: Stopped BroadcastServer");

            mRunning = false;
        }

        /// <summary>
        /// Handles a required request message and sends a response if needed.
        /// </summary>
        private void mListener_MessageReceived(object sender, MessageReceivedEventArgs args)
        {
            sLog.Info("BROADCAST: Received request " + args.Message.TransactionId);

            // Ignore the message if it originated from the same machine as this class and the setting says we're supposed to ignore it
            if (mIgnoreSameMachineMessages)
            {
                // Only machine names are compared. Two processes on one host, or two hosts
                // reporting the same name, count as the same machine.
                if (NetworkUtilities.GetMachineName() == args.Message.MachineName)
                {
                    sLog.Debug("Ignoring same machine message");

                    return;
                }
            }

            // Handlers are tried in the order they were added. Only the first whose CanHandle
            // returns true processes the message, and the loop stops even if that handler throws.
            foreach (var handler in mRequestHandlers)
            {
                if (handler.CanHandle(args.Message))
                {
                    sLog.Info("BROADCAST: " + handler.GetType().ToString() + " handling message");

                    try
                    {
                        ProcessMessage(handler, args);
                        break;
                    }
                    catch (Exception ex)
                    {
                        sLog.Error("BROADCAST: Error processing broadcast message", ex);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A null response from the handler means the request needs no reply.
        /// </summary>
        private void ProcessMessage(IBroadcastMessageHandler handler, MessageReceivedEventArgs e)
        {
            // Parse the request and respond if necessary
            var response = handler.Handle(e.Message);
            if (response == null)
            {
                sLog.Info("BROADCAST: No response necessary");
                return;
            }

            // Serialize in preparation for sending the response
            var bytes = response.ToByteArray();
            // The reply goes to the sender's IP address but to the port named in the message. The
            // request's source port belongs to a short-lived sending socket, not to the client's
            // listener.
            IPEndPoint endpoint = new IPEndPoint(e.Originator.Address, e.Message.ResponsePort);

            sLog.Info("BROADCAST: Sending response to " + response.TransactionId);
            IBroadcastSender sender = BroadcastFactory.GetSender();
            sender.Send(bytes, endpoint);
            sLog.Info("BROADCAST: Sent response " + response.TransactionId);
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
                        // Stop is not called here; the real receiver's Dispose calls it. Errors
                        // are logged so Dispose never throws.
                        mRequestReceiver.Dispose();
                    }
                    catch (Exception ex)
                    {
                        sLog.Error("Failed to dispose.", ex);
                    }
                }
            }
            // Later calls see this flag and do nothing.
            mDisposed = true;
        }

        /// <summary>
        /// Finalizer to delete resources if the Dispose method wasn't called
        /// </summary>
        ~BroadcastServer()
        {
            Dispose(false);
        }
    }
}
