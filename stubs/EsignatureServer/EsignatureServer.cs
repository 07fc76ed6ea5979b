// Local stand-in for the e-signature web service: links accounts after a sign-in redirect, keeps envelopes in memory and answers from what it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EsignatureServer
{
    public class EsignatureServer : IDisposable
    {
        private class Envelop
        {
            public string Id, Provider, Status = "created";
            public JToken Recipients;
            public readonly Dictionary<string, byte[]> Documents = new Dictionary<string, byte[]>();
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> linkedAccounts = new Dictionary<string, string>();
        private readonly Dictionary<string, Envelop> envelops = new Dictionary<string, Envelop>();
        private int next;

        /// <summary>Address the service answers on, ending in a slash, e.g. http://127.0.0.1:18620/.</summary>
        public string BaseAddress { get; }

        /// <summary>Every request received, as "METHOD path", for a reader of the run.</summary>
        public List<string> Requests { get; } = new List<string>();

        public EsignatureServer(string baseAddress)
        {
            BaseAddress = baseAddress.TrimEnd('/') + "/";
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception ex) { Write(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message)); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.Substring(new Uri(BaseAddress).AbsolutePath.Length);
            string provider = request.QueryString["provider"];
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            lock (envelops)
            {
                Requests.Add(request.HttpMethod + " " + path);
                string account;
                bool linked = provider != null && linkedAccounts.TryGetValue(provider, out account);
                Match m;
                switch (request.HttpMethod + " " + path)
                {
                    case "GET BYOAStatus":
                        Json(context, new { ConnectionStatus = linked ? 1 : 0, ProviderAccountLinked = linked, ProviderAccountId = linked ? linkedAccounts[provider] : null });
                        return;
                    case "GET authorizationURI":
                        Json(context, BaseAddress + "oauth/authorize?provider=" + provider + "&redirect_uri=" + Uri.EscapeDataString(request.QueryString["redirectURI"]));
                        return;
                    case "GET oauth/authorize":
                        // The provider's sign-in page: signs the user in at once and sends the browser back with a token.
                        string token = Guid.NewGuid().ToString("N");
                        tokens[token] = request.QueryString["provider"];
                        context.Response.Redirect(request.QueryString["redirect_uri"] + "?response_token=" + token);
                        context.Response.Close();
                        return;
                    case "GET authorizationUserProfile":
                        string signedIn;
                        if (!tokens.TryGetValue(request.QueryString["responseToken"] ?? "", out signedIn)) { Write(context.Response, 401, "text/plain", new byte[0]); return; }
                        Json(context, new { AccountList = new[] { new { EsigProviderAccountId = "acct-" + signedIn, EsigProviderAccountName = signedIn + " account", ProviderBaseURI = BaseAddress } } });
                        return;
                    case "POST connectProviderAccount":
                        var user = JObject.Parse(body);
                        bool known = tokens.ContainsKey(request.QueryString["responseToken"] ?? "") && user["DefaultAccount"].HasValues;
                        if (known) linkedAccounts[provider] = (string) user["DefaultAccount"]["EsigProviderAccountId"];
                        Json(context, known);
                        return;
                    case "POST disconnectProviderAccount":
                        Json(context, linkedAccounts.Remove(provider));
                        return;
                    case "GET modified-envelopes":
                        Json(context, envelops.Values.Where(e => e.Provider == provider).Select(e => new { EnvelopId = e.Id, e.Status }));
                        return;
                    case "GET providers/BYOAActiveProviders":
                        Json(context, string.Join(",", linkedAccounts.Keys));
                        return;
                    case "GET BYOAProviderConsole":
                        Json(context, BaseAddress + "console?provider=" + provider);
                        return;
                    case "POST envelopes":
                        var full = JObject.Parse(body);
                        Json(context, linked ? Create(provider, full["Envelop"]["Recipients"], full["Documents"]) : Refused("No linked account"));
                        return;
                }
                if ((m = Regex.Match(path, "^accounts/([^/]+)/envelopes$")).Success && request.HttpMethod == "POST")
                {
                    Json(context, linked && linkedAccounts[provider] == m.Groups[1].Value ? Create(provider, JObject.Parse(body)["Recipients"], null) : Refused("Unknown account"));
                    return;
                }
                if ((m = Regex.Match(path, "^senderview/([^/]+)$")).Success)
                {
                    Write(context.Response, 200, "text/html", Encoding.UTF8.GetBytes("<html><title>DocuSign Adobe sender view</title><body>Envelope " + m.Groups[1].Value + "</body></html>"));
                    return;
                }
                if (!(m = Regex.Match(path, "^envelopes/(draft/)?([^/]+)(/[^/]+)?(/[^/]+)?$")).Success || !envelops.ContainsKey(m.Groups[2].Value))
                {
                    Write(context.Response, 404, "text/plain", new byte[0]);
                    return;
                }
                var envelop = envelops[m.Groups[2].Value];
                switch (request.HttpMethod + " " + m.Groups[1].Value + m.Groups[3].Value + m.Groups[4].Value)
                {
                    case "POST /documents":
                        AddDocuments(envelop, JArray.Parse(body));
                        Json(context, new { IsSuccess = true });
                        return;
                    case "POST /recipients":
                        envelop.Recipients = JArray.Parse(body);
                        Json(context, new { IsSuccess = envelop.Recipients.Any() });
                        return;
                    case "GET /view":
                        Json(context, BaseAddress + "senderview/" + envelop.Id);
                        return;
                    case "POST /send":
                        bool ready = envelop.Documents.Count > 0 && envelop.Recipients != null && envelop.Recipients.Any();
                        if (ready) envelop.Status = "sent";
                        Json(context, ready);
                        return;
                    case "POST /reminder":
                        Json(context, envelop.Status == "sent");
                        return;
                    case "DELETE ":
                        bool voidable = envelop.Status == "sent";
                        if (voidable) envelop.Status = "voided";
                        Json(context, voidable);
                        return;
                    case "DELETE draft/":
                        bool draft = envelop.Status == "created";
                        if (draft) envelops.Remove(envelop.Id);
                        Json(context, new { IsSuccess = draft });
                        return;
                    case "GET /completionCertificate":
                        Write(context.Response, 200, "application/pdf", Encoding.UTF8.GetBytes("Certificate of envelope " + envelop.Id + " (" + envelop.Status + ")"));
                        return;
                    case "GET /documents":
                        Write(context.Response, 200, "application/pdf", envelop.Documents.Values.SelectMany(d => d).ToArray());
                        return;
                }
                byte[] document;
                if (request.HttpMethod == "GET" && m.Groups[3].Value == "/documents" && envelop.Documents.TryGetValue(m.Groups[4].Value.TrimStart('/'), out document))
                    Write(context.Response, 200, "application/pdf", document);
                else
                    Write(context.Response, 404, "text/plain", new byte[0]);
            }
        }

        private object Create(string provider, JToken recipients, JToken documents)
        {
            var envelop = new Envelop { Id = "env-" + (++next), Provider = provider, Recipients = recipients };
            if (documents != null)
                AddDocuments(envelop, documents);
            envelops[envelop.Id] = envelop;
            return new { IsSuccess = true, EnvelopId = envelop.Id };
        }

        private static object Refused(string message)
        {
            return new { IsSuccess = false, Message = message };
        }

        private static void AddDocuments(Envelop envelop, JToken documents)
        {
            foreach (var document in documents)
                envelop.Documents[(string) document["Name"]] = Convert.FromBase64String((string) document["Content"]);
        }

        private static void Json(HttpListenerContext context, object value)
        {
            Write(context.Response, 200, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, byte[] content)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
            response.Close();
        }
    }
}
