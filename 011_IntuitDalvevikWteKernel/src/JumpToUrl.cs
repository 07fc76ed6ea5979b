/*
 * Resolves a key in the ProductUrlConfiguration section to a URL and hands it to
 * ProcessStart.Instance to open. StartBrowserAt returns silently on an empty key and logs an error
 * when the lookup yields an empty string. StartBrowserAtUrl strips leading spaces, HTML-decodes
 * the text and launches it, and it logs any launch failure instead of rethrowing it.
 */
using System;
using System.Net;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Kernel
{
    public static class JumpToUrl
    {
        /// <summary>
        /// Starts a browser at the stored port in the app configuration at the key in the parameter.
        /// </summary>
        /// <param name="configKey">The configKey is found in the ProductUrlConfiguration Section</param>
        public static void StartBrowserAt(string configKey)
        {
            ILogger wLogger = Logger.Instance();
            if (wLogger.IsTraceEnabled())
            {
                wLogger.Trace("StartBrowserAt: {0}".F(configKey));
            }

            if (string.IsNullOrEmpty(configKey))
            {
                return;
            }

            string wUrl = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, configKey, string.Empty);
            if (wLogger.IsTraceEnabled())
            {
                wLogger.Trace(" - URL={0}".F(wUrl));
            }

            // An empty lookup result is the string.Empty default passed above, which means the key
            // has no usable URL.
            if (wUrl.Length > 0)
            {
                StartBrowserAtUrl(wUrl);
            }
            else
            {
                wLogger.Error("JumpToURLCommand.StartBrowserAt: Empty URL, looking for {0}".F(configKey));
            }
        }
        public static void StartBrowserAtUrl(string url)
        {
            while (!string.IsNullOrEmpty(url) && url.StartsWith(" "))
            {
                url = url.Remove(0, 1);
            }

            if (!string.IsNullOrEmpty(url))
            {
                // Stored values may be HTML-encoded, e.g. "&amp;" becomes "&", so they are decoded
                // before launching.
                string wDestinationURL = (WebUtility.HtmlDecode(url));
                try
                {
                    ProcessStart.Instance.StartAtUrl(wDestinationURL);
                }
                catch (Exception wException)
                {
                    Logger.Instance().Info("JumpToUrl.StartBrowserAtUrl:" + wException);
                    // The logged URL is the trimmed text before HTML decoding, not the decoded
                    // value that was launched.
                    Logger.Instance().Error("JumpToUrl.StartBrowserAtUrl: Failed to Launch Browser Window for URL {0}".F(url));
                    Logger.Instance().Error("JumpToUrl.StartBrowserAtUrl:" + wException);
                }
            }
            else
            {
                Logger.Instance().Error("JumpToURLCommand.StartBrowserAtUrl: Empty URL");
            }
        }

    }
}
