/*
 * Decides whether a URL may be opened by matching it against a static list of case-insensitive
 * regular expressions read from product URL configuration. The static constructor reads the
 * disable flag and builds the list only when filtering is on. Setting IsURLWhiteListingDisabled
 * rebuilds the list whichever way it is set. Filter publishes a URLFilterEvent through
 * EventMediator both when a URL is allowed and when it is blocked, carrying the URL, the outcome
 * and any matching pattern. The list is shared static state that AddWhiteListedDomain extends and
 * BuildWhitelist resets.
 */
namespace Intuit.Dalvevik.Wte.Service.Security
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Wte.Kernel;
    using Intuit.Dalvevik.Wte.Kernel.Config;
    using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
    using Intuit.Dalvevik.Wte.Service.Outline;

    public class SafeURLFilter
    {
        private static bool myIsURLWhiteListingDisabled;

        private static IList<string> myUrlWhiteList;

        public static bool IsURLWhiteListingDisabled
        {
            get
            {
                return myIsURLWhiteListingDisabled;
            }

            set
            {
                myIsURLWhiteListingDisabled = value;
                // The list is rebuilt even when filtering is being disabled, so UrlWhiteList shows
                // the configured entries whatever the flag's value.
                BuildWhitelist();
            }
        }

        public static IList<string> UrlWhiteList
        {
            get
            {
                // Returns the live list rather than a new one, so a caller holding it sees later
                // Add and Clear calls.
                return myUrlWhiteList;
            }
        }

        static SafeURLFilter()
        {
            // Defaults to false, so filtering is on unless configuration sets this key to true.
            myIsURLWhiteListingDisabled = Intuit.Dalvevik.Map.ConfigManager.GetBoolean(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductUrlConfiguration, "Intuit.Dalvevik.Wte.Service.Security.DisableURLWhitelisting", false);
            myUrlWhiteList = new List<string>();

            // When filtering is disabled at startup, the list stays empty until BuildWhitelist
            // runs, for example through the IsURLWhiteListingDisabled setter.
            if (!myIsURLWhiteListingDisabled)
            {
                BuildWhitelist();
            }
        }

        /// <summary>
        /// Check Url by the rules defined in the whitelist, using regular expressions instead
        /// of Uri.Host
        /// </summary>
        /// <param name="url">a url will be tested whether it can be opened or not</param>
        /// <returns>can this url be open (true if it's in whitelist,false otherwise)</returns>
        public static bool Filter(string url)
        {
            // With filtering disabled, every URL passes and no event is published.
            if (myIsURLWhiteListingDisabled)
            {
                return true;
            }

            URLFilterEventArgs args = new URLFilterEventArgs();
            args.Success = false;
            args.URL = url;
            foreach (string domainRegex in myUrlWhiteList)
            {
                try
                {
                    if (IsMatch(domainRegex, url))
                    {
                        args.Success = true;
                        args.MatchingPattern = domainRegex;
                        EventMediator.Publish(EasyStepDebugTransactions.URLFilterEvent, null, args);

                        return true;
                    }
                }
                catch (Exception ex)
                {
                    string errMessage = string.Format("SafeUrlFilter: URL Whitelist, failed to perform regular expressnion match: Uri={0} ,Regex={1}", url, domainRegex);
                    Logger.Instance().Warn(errMessage);
                    Logger.Instance().Warn("Exception details:");
                    Logger.Instance().Warn(ex);
                }
            }

            // Reached when no pattern matched, which includes an empty list. An empty whitelist
            // therefore blocks every URL while filtering is enabled.
            Logger.Instance().Warn("SafeUrlFilter: blocked URL: " + url);

            EventMediator.Publish(EasyStepDebugTransactions.URLFilterEvent, null, args);

            return false;
        }

        public static bool AddWhiteListedDomain(string url)
        {
            foreach (string domain in myUrlWhiteList)
            {
                // Duplicates are found by case-insensitive exact string comparison, not by regex
                // equivalence. A duplicate returns false and leaves the list unchanged. A null url
                // throws here unless the list is empty.
                if (url.Equals(domain, StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }

            myUrlWhiteList.Add(url);

            return true;
        }

        /// <summary>
        /// Build the URL whitelist using the configurations setting Domain Whitelist
        /// </summary>
        /// <returns>true if the whitelist is valid, false if it's not set</returns>
        public static bool BuildWhitelist()
        {
            // Clearing first discards any entries added through AddWhiteListedDomain, which is how
            // the debug view restores the configured list.
            myUrlWhiteList.Clear();

            // Build the domain whilelist
            string domainWhiteList = Intuit.Dalvevik.Map.ConfigManager.GetString(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductUrlConfiguration, "Intuit.Dalvevik.Wte.Service.Security.DomainWhiteList", string.Empty);

            if (!string.IsNullOrEmpty(domainWhiteList))
            {
                // Entries are separated by semicolons, and the empty pieces left by doubled or
                // trailing separators are dropped: a;;b; yields a and b. Entries are not trimmed.
                string[] domains = domainWhiteList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                if (domains != null)
                {
                    foreach (string domain in domains)
                    {
                        myUrlWhiteList.Add(domain);
                    }
                }
            }

            // Build the local dialog domains whilelist,
            string dialogFolder = Intuit.Dalvevik.Map.ConfigManager.GetString(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductUrlConfiguration, "Intuit.Dalvevik.Wte.Service.Security.LocalDialogFolder", string.Empty);

            if (!string.IsNullOrEmpty(dialogFolder))
            {
                try
                {
                    // The folder becomes one entry, its absolute URI, which is then used as a
                    // regex pattern like the others. A value that Uri cannot parse is skipped
                    // without logging.
                    Uri uriBase = new Uri(dialogFolder);
                    myUrlWhiteList.Add(uriBase.AbsoluteUri);
                }
                catch (Exception)
                {
                }
            }

            // Returns true in every case, including when neither setting is present.
            return true;
        }

        private static bool IsMatch(string domainRegex, string url)
        {
            bool result = false;

            // An empty pattern or URL never matches; without this check, an empty pattern would
            // match any URL.
            if (string.IsNullOrEmpty(domainRegex) || string.IsNullOrEmpty(url))
            {
                return false;
            }

            try
            {
                // An invalid pattern makes Regex.Match throw, and that is treated as no match.
                Match match = Regex.Match(url, domainRegex, RegexOptions.IgnoreCase);
                if (match.Success == true)
                {
                    result = true;
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }
    }
}
