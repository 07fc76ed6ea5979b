/*
 * Client remoting sink that limits how long a synchronous call may take: it runs the next sink's
 * ProcessMessage on another thread and waits up to mTimeout seconds for it. Asynchronous requests
 * and responses pass straight through with no limit.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting
{
    using System;
    using System.IO;
    using System.Net.Sockets;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Messaging;

    internal class TimeoutClientChannelSink : BaseChannelSinkWithProperties, IClientChannelSink
    {
        private int mTimeout;
        private IClientChannelSink nextClientSink;

        public TimeoutClientChannelSink(IClientChannelSink nextSink, int timeout)
        {
            this.nextClientSink = nextSink;
            mTimeout = timeout;
        }
        
        public IClientChannelSink NextChannelSink
        {
            get
            {
                return this.nextClientSink;
            }
        }
            
        private delegate void ProcessMessageDelegate(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream);

        public void ProcessMessage(
            IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
            out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            ProcessMessageDelegate ProcessMessageDeleg = new ProcessMessageDelegate(nextClientSink.ProcessMessage);
            
            // BeginInvoke runs the next sink's ProcessMessage on a thread-pool thread; the out
            // values are collected later by EndInvoke.
            IAsyncResult ar = ProcessMessageDeleg.BeginInvoke(msg, requestHeaders, requestStream, out responseHeaders, out responseStream, null, null);

            if (!ar.IsCompleted)
            {
                // mTimeout is in seconds: a value of 30 waits 30,000 ms.
                ar.AsyncWaitHandle.WaitOne(mTimeout * 1000, false);
                // If the call is still running, the caller gets a SocketException with the timeout
                // code while the call itself goes on in the background.
                if (!ar.IsCompleted)
                {
                    //10060 WSAETIMEDOUT Connection timed out.
                    throw new SocketException(10060);
                }
            }

            // EndInvoke fills the response headers and stream and rethrows any exception the next
            // sink raised.
            ProcessMessageDeleg.EndInvoke(out responseHeaders, out responseStream, ar);
        }

        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg,
            ITransportHeaders headers, Stream myStream)
        {
            // Pushing this sink onto the stack lets the response travel back through
            // AsyncProcessResponse.
            sinkStack.Push(this, null);

            nextClientSink.AsyncProcessRequest(sinkStack, msg, headers, myStream);
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, Object state,
            ITransportHeaders headers, Stream myStream)
        {
            sinkStack.AsyncProcessResponse(headers, myStream);
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            return null;
        }
    }
}
