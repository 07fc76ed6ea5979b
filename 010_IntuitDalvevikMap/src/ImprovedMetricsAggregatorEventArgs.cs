/*
 * Event arguments that carry an arbitrary object in EventType, plus ForceSend and SendToSplunk
 * flags that stay false unless they are set.
 */
using System;

namespace Intuit.Dalvevik.Map
{
    public class ImprovedMetricsAggregatorEventArgs : EventArgs
    {
        public ImprovedMetricsAggregatorEventArgs(object eventObject)
        {
            this.EventType = eventObject;
        }

        /// <summary>
        /// Chains to the one-argument constructor, so EventType is set before ForceSend.
        /// </summary>
        public ImprovedMetricsAggregatorEventArgs(object eventObject, bool forceSend) : this(eventObject)
        {
            this.ForceSend = forceSend;
        }

        public object EventType { get; set; }
        public bool ForceSend { get; set; }
        public bool SendToSplunk { get; set; }
    }
}
