/*
 * Event arguments that pair an event name with a string-to-string details map, plus ForceSend and
 * SendToSplunk flags that stay false unless they are set.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map
{
    public class MetricsAggregatorEventArgs : EventArgs
    {
        public MetricsAggregatorEventArgs(string EventName, IDictionary<string, string> EventDetails)
        {
            this.EventName = EventName;
            this.EventDetails = EventDetails;
        }

        public MetricsAggregatorEventArgs(string eventName, IDictionary<string, string> eventDetails, bool forceSend) : this(eventName, eventDetails)
        {
            this.ForceSend = forceSend;
        }

        /// <summary>
        /// A public field rather than a property; the constructor stores the caller's dictionary
        /// reference as given, so later changes by either side are shared.
        /// </summary>
        public IDictionary<string, string> EventDetails;

        public string EventName { get; set; }
        public bool ForceSend { get; set; }
        public bool SendToSplunk { get; set; }
    }
}
