// Stand-in for the employer (EIN) lookup service: answers which payroll partners hold W-2s for an employer identification number, from the partners registered with it.
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Text;

namespace LocalServers
{
    /// <summary>
    /// Answers GET ?ein=nnnnnnnnn with the partners registered for that number
    /// (&lt;partners&gt;&lt;partner id=".." name=".." /&gt;...&lt;/partners&gt;, empty when none).
    /// A request without the API key header is refused with 401.
    /// </summary>
    public class EinLookupServer : LocalHttpServer
    {
        private readonly Dictionary<string, List<KeyValuePair<string, string>>> myPartners = new Dictionary<string, List<KeyValuePair<string, string>>>();

        /// <summary>
        /// The query strings of the lookups received, in order.
        /// </summary>
        public List<string> Queries { get; } = new List<string>();

        public void AddPartner(string ein, string partnerId, string partnerName)
        {
            if (!myPartners.ContainsKey(ein))
                myPartners[ein] = new List<KeyValuePair<string, string>>();
            myPartners[ein].Add(new KeyValuePair<string, string>(partnerId, partnerName));
        }

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            contentType = "text/xml";
            Queries.Add(request.Url.Query);
            if (string.IsNullOrEmpty(request.Headers["Authorization"]) || !request.Headers["Authorization"].Contains("intuit_apikey="))
            {
                status = 401;
                return "";
            }

            status = 200;
            var answer = new StringBuilder("<partners>");
            List<KeyValuePair<string, string>> partners;
            if (myPartners.TryGetValue(request.QueryString["ein"] ?? "", out partners))
            {
                foreach (var partner in partners)
                    answer.Append("<partner id=\"" + SecurityElement.Escape(partner.Key) + "\" name=\"" + SecurityElement.Escape(partner.Value) + "\" />");
            }

            return answer.Append("</partners>").ToString();
        }
    }
}
