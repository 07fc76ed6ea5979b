/*
 * Keeps a map from key to response handler and forwards each request to the handler registered
 * under its key.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.Net
{
    public class WebResponseManager : IWebResponseManager
    {
        private Dictionary<string, IWebResponseHandler> handlers = new Dictionary<string, IWebResponseHandler>();

        /// <summary>
        /// Adding under an existing key replaces that handler.
        /// </summary>
        public void AddHandler(string key, IWebResponseHandler handler)
        {
            if (this.handlers.ContainsKey(key))
            {
                this.handlers[key] = handler;
            }
            else
            {
                this.handlers.Add(key, handler);
            }
        }

        public void ClearHandlers()
        {
            this.handlers.Clear();
        }

        /// <summary>
        /// Removing a missing key does nothing.
        /// </summary>
        public void RemoveHandler(string key)
        {
            if (this.handlers.ContainsKey(key))
            {
                this.handlers.Remove(key);
            }
        }

        /// <summary>
        /// Returns the handler's response. When no handler has the key, it logs an error and
        /// returns null, so callers must allow null.
        /// </summary>
        public string SendRequest(string key, Endpoint endPoint, string request)
        {
            if (this.handlers.ContainsKey(key))
            {
                return this.handlers[key].SendRequest(endPoint, request);
            }
            Logger.Instance().Error(string.Format("WebResponseManager:SendRequest - Could not find handler for: {0}", key));
            return null;
        }
    }
}
