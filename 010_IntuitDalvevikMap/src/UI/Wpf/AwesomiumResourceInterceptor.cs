/*
 * Rewrites a single outgoing request: a caller sets the static UploadBytes and ExtraHeaders and
 * turns on InterceptionEnabled, and the next request OnRequest sees gets the body appended. If
 * headers are present, that request also becomes a POST carrying them. All three static values are
 * then cleared, so later requests pass through unchanged. Because the state is static, every
 * instance shares it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Awesomium.Core;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class AwesomiumResourceInterceptor : IResourceInterceptor
    {
        public static byte[] UploadBytes { get; set; }

        public static Dictionary<string, string> ExtraHeaders { get; set; }

        public static bool InterceptionEnabled { get; set; }

        #region IResourceInterceptor Members

        public bool OnFilterNavigation(NavigationRequest request)
        {
            return false;
        }

        public ResourceResponse OnRequest(ResourceRequest request)
        {
            if (!InterceptionEnabled)
            {
                return null;
            }

            if (UploadBytes != null)
            {
                // The body is decoded as UTF-8 and appended as text; the passed length is the
                // UTF-8 byte count.
                string uploadString = Encoding.UTF8.GetString(UploadBytes);
                if (!string.IsNullOrWhiteSpace(uploadString))
                {
                    request.AppendUploadBytes(uploadString, (uint) Encoding.UTF8.GetByteCount(uploadString));
                }

                // Headers and the switch to POST happen only inside the UploadBytes branch, so
                // headers set without a body are discarded.
                if (ExtraHeaders != null && ExtraHeaders.Any())
                {
                    request.Method = "POST";
                    foreach (KeyValuePair<string, string> kvp in ExtraHeaders)
                    {
                        request.AppendExtraHeader(kvp.Key.Trim(), kvp.Value.Trim());
                    }
                }
            }

            // Reset happens whether or not anything was applied, so each enablement affects
            // exactly one request.
            InterceptionEnabled = false;
            UploadBytes = null;
            ExtraHeaders = null;

            return null;
        }

        #endregion
    }
}
