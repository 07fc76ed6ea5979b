/*
 * Turns an interview "jumptourl" click into a browser launch and a JumpToUrlRequested service
 * event marked as coming from the interview. The handler is registered and removed through the
 * IGenericActions resolved from Ioc, keyed by one constant. A missing key-value table, url entry,
 * or url value returns at once without logging.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Button
{
    /// <summary>
    /// Registers "jumptourl", which opens "url" in the browser: a value with "://" is the address
    /// itself, any other is a key of the product URL configuration. An unknown key opens nothing.
    /// </summary>
    public class JumpToUrlGenericButton
    {
        private const string kJumpToUrlVal = "jumptourl";
        private const string kUrl = "url";

        public JumpToUrlGenericButton()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.AddButtonHandler(kJumpToUrlVal, JumpToUrlButtonHandler);
        }

        public void Release()
        {
            IGenericActions actions = Ioc.TryResolve<IGenericActions>();
            if (actions != null)
                actions.RemoveButtonHandler(kJumpToUrlVal);
        }

        public string JumpToUrlButtonHandler(int id, Dictionary<string, string> kvp)
        {
            string value;
            if (kvp == null || !kvp.TryGetValue(kUrl, out value) || string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            string url = value.Contains("://") ? value : Map.ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, value, string.Empty);
            // An unresolved key is logged with the value that failed and ends the call here, so no
            // browser starts and no event is published.
            if (string.IsNullOrEmpty(url))
            {
                Map.Logger.Instance().Error("JumpToUrlGenericButton: Missing key in url.config; " + value);
                return string.Empty;
            }

            JumpToUrl.StartBrowserAtUrl(url);
            // The event is published only after the browser launch call returns, and it carries
            // the resolved address rather than the configuration key.
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceEvents.JumpToUrlRequested", this, new JumpToUrlEventArgs(JumpToUrlReqOrigin.Interview, url));
            return string.Empty;
        }
    }
}
