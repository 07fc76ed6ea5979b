/*
 * Thin wrapper that gets server helpers from ServerHelperManager and forwards requests to them. It
 * fetches delivery packages for a set of target settings, sends metric events for a channel, and
 * resets a channel. The first two use the server address the caller passes, while ClearMessages
 * always uses the fixed MESSAGE_SERVER constant.
 */
using System.Collections.Generic;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics;
using Intuit.Jalrato.Esd.Core.Portable.Logging;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
    public class MessageManager
    {
        private const string MESSAGE_SERVER = "https://dev.esd.example";

        private static ClientLogger mLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        public MessageManager() { }

        public DeliveryPackageData[] GetDeliveryPackagesFromServer(string dataDirectory, string server, DeliveryTargetSettings[] settings)
        {
            IMessageServerHelper serverHepler = ServerHelperManager.Instance.GetMessageServerHelper(server, dataDirectory);   
            List<DeliveryTargetSettings> channelSettingList = new List<DeliveryTargetSettings>();
            // Settings are copied into a list one at a time so that each channel name is logged; a
            // null array throws here.
            foreach (DeliveryTargetSettings targetSetting in settings)
            {
                mLog.Debug("Getting packages for " + targetSetting.ChannelName);
                channelSettingList.Add(targetSetting);
            }

            DeliveryPackageData[] packages = serverHepler.GetDeliveryPackages(channelSettingList);
            mLog.Debug("Obtained " + packages.Length + " total packages");
            return packages;
        }

        public void SendEventsToServer(string dataDirectory, string server, Events events, string channelId)
        {
            IMetricsServerHelper serverHelper = ServerHelperManager.Instance.GetMetricsServerHelper(server);
            mLog.Debug("Before sending events to server");
            // There is no exception handling, so a failure in SendEvents passes to the caller and
            // the success line is not logged.
            serverHelper.SendEvents(events, channelId);
            mLog.Debug("Successfully sent events to server");
        }

        public void ClearMessages(string dataDirectory, string channelId)
        {
            mLog.Debug("Resetting channel " + channelId);
            IMessageServerHelper serverHelper = ServerHelperManager.Instance.GetMessageServerHelper(MESSAGE_SERVER, dataDirectory);
            // The caller's dataDirectory picks the helper, but the server is never taken from a
            // parameter.
            serverHelper.ResetChannel(channelId);
        }
    }
}
