/*
 * Remoting sink provider that places a TimeoutClientChannelSink, built with the configured
 * timeout, in front of the sink created by the next provider in the chain. If a next provider
 * exists and returns no sink, this provider returns none either. With no next provider, the new
 * sink gets a null next sink.
 */
using System.Runtime.Remoting.Channels;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting
{
    public class TimeoutClientChannelSinkProvider : IClientChannelSinkProvider
    {
        private int mTimeout;
        private IClientChannelSinkProvider _next;

        public TimeoutClientChannelSinkProvider(int timeout)
        {
            mTimeout = timeout;
        }

        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            IClientChannelSink nextSink = null;
            if (_next != null)
            {
                nextSink = _next.CreateSink(channel, url, remoteChannelData);
                if (nextSink == null)
                {
                    return null;
                }
            }

            return new TimeoutClientChannelSink(nextSink, mTimeout);
        }

        public IClientChannelSinkProvider Next
        {
            get { return _next; }
            set { _next = value; }
        }
    }
}
