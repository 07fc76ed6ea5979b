using Intuit.Jalrato.Foundations.Primary.Config.Util;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Impl;
using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip
{
    /// <summary>
    /// Configuration settings used by OIP Client
    /// </summary>
    sealed class OipConfiguration : DefaultOipSpcfConfiguration
    {
        const string ESD_CUSTOMER_ID = "esd";

        const string ESD_TARGET_DOMAIN = "esd";

        internal OipConfiguration(string server, string directory)
        {
            // We expect http://myserver/, but just do some work to handle garbage passed in
            //

            ParamValidator.CheckIsNotNullOrEmptyString(server, "server");
            // Both checks run before any setting is written, so bad input leaves nothing half
            // configured.
            ParamValidator.CheckIsNotNullOrEmptyString(directory, "directory");

            // A server with no recognised scheme is used unchanged, with secure comm off.
            bool requireSecureComm = false;

            if (server.StartsWith("http://"))
            {
                server = server.Remove(0, "http://".Length);
                requireSecureComm = false;
            }
            else if (server.StartsWith("https://"))
            {
                server = server.Remove(0, "https://".Length);
                requireSecureComm = true;
            }

            // NOTE This is crucial to the OIP server to associate requests with one another
            SetString("CustomerId", ESD_CUSTOMER_ID);
            // WARNING: requires server names with no HTTP(S)://
            SetString("OipServerHost", server);

            SetString("PersistencePath", directory);
            //	WARNING: https requires WinInet proxy/to be set up for https!
            SetBoolean("RequireSecureComm", requireSecureComm);

            // APP RESTRICTION
            // NOTE: must be esd to be interpreted at proxy properly
            SetString("TargetDomain", ESD_TARGET_DOMAIN);

            // OIP Config #2: Thread Delay Override
            // This timer thread periodically wakes to check for promoter requests and also to do some maintenance
            // the default is totally unacceptable - 30 seconds - to say the least... set to 1 hour
            // NOTE: The below override actually modifies your working copy of OIP config. The default file on SPC should say 1 hr.
            SetString("AsyncThreadDelay", "3600000");
        }

        /// <summary>
        /// Returns the directory passed to the constructor.
        /// </summary>
        internal string PersistencePath
        {
            get
            {
                return GetString("PersistencePath");
            }
        }
    }
}
