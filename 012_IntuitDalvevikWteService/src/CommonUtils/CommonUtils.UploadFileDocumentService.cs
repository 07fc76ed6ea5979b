/*
 * Sends one local file and its JSON metadata to the document service as a multipart/form-data POST
 * and returns the id from the JSON reply. The endpoint address comes from the product URL
 * configuration. The headers carry the caller's token, an offering id from configuration and a
 * fresh transaction id. Any exception, from reading the file to parsing the reply, is logged under
 * the caller's tag and import type, and the method returns an empty string. It also returns an
 * empty string when no endpoint is configured.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Wte.Service.CommonUtils
{
    public static partial class CommonUtils
    {
        /// <summary>
        /// Uploads a user's document to the document service, which extracts its data.
        /// </summary>
        public static class UploadFileDocumentService
        {
            private const string UploadEndpoint = "Endpoint.UploadFileDocumentService";

            /// <summary>
            /// Posts the metadata (JSON) and the file as a multipart form with the user's
            /// authorization; the service's document id, or empty on any failure.
            /// </summary>
            public static string uploadFileToDocumentService(string docType, string filePath, string metaData, string token, string loggingTag, string importType)
            {
                try
                {
                    Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, UploadEndpoint);
                    if (endpoint == null)
                    {
                        return string.Empty;
                    }

                    // A random boundary keeps the delimiter from appearing inside the file bytes.
                    // The same string opens both parts and, with two trailing dashes, closes the
                    // body.
                    string boundary = "----" + Guid.NewGuid().ToString("N");
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(endpoint.Address);
                    request.Method = "POST";
                    request.ContentType = "multipart/form-data; boundary=" + boundary;
                    request.Accept = "application/json";
                    // The token is placed in the header exactly as given, with no scheme prefix
                    // added here.
                    request.Headers.Add("Authorization: " + token);
                    request.Headers.Add("intuit_offeringId:" + ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.TaxReturnSync.CFP.OfferingId", string.Empty));
                    request.Headers.Add("intuit_tid:" + Guid.NewGuid());

                    using (Stream body = request.GetRequestStream())
                    {
                        WriteText(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"metadata\"\r\nContent-Type: application/json\r\n\r\n" + metaData + "\r\n");
                        WriteText(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + Path.GetFileName(filePath) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                        // The whole file is read into memory before it is written to the request
                        // stream.
                        byte[] file = File.ReadAllBytes(filePath);
                        body.Write(file, 0, file.Length);
                        WriteText(body, "\r\n--" + boundary + "--\r\n");
                    }

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        // A reply without an id gives an empty string. A non-success HTTP status
                        // makes GetResponse throw a WebException, which the catch below handles.
                        return (string)JObject.Parse(reader.ReadToEnd())["id"] ?? string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    LoggerUtil.CloudLoggingError(loggingTag, string.Concat("Exception in uploadFileToDocumentService (", importType, "): ", ex.Message));
                    return string.Empty;
                }
            }

            /// <summary>
            /// Text is encoded as UTF-8, so a non-ASCII file name or non-ASCII metadata is sent as
            /// UTF-8 bytes.
            /// </summary>
            private static void WriteText(Stream stream, string text)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
