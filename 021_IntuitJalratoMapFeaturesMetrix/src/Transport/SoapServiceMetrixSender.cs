/*
 * Sends events to the SOAP web service. It repeatedly passes the working list to its first event's
 * SaveEventsToSoapWebService and gathers the row numbers that each call reports as sent.
 */
namespace Intuit.Jalrato.Map.Features.Metrix.Transport
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Intuit.Jalrato.Map.Features.Metrix.Models;

    internal class SoapServiceMetrixSender : MetrixSender
    {
        protected override Collection<int> SendWorker(MetrixClientConfiguration configuration, List<AbstractMetrixEvent> events)
        {
            List<AbstractMetrixEvent> tmpEvents = events;
            Collection<int> tmpRowsSent = null;
            Collection<int> rowsSent = new Collection<int>();
            // The loop stops only once a call returns an empty list; an empty input makes no call
            // and returns an empty collection.
            while (tmpEvents.Count > 0) {
                tmpEvents = tmpEvents[0].SaveEventsToSoapWebService(
                    configuration,
                    tmpEvents,
                    out tmpRowsSent);
                foreach (int i in tmpRowsSent) {
                    rowsSent.Add(i);
                }
            }
            return rowsSent;
        }
    }
}
