/*
 * Answers an "isconnected" generic step by writing "1" or "0" into a form field chosen by the
 * step's formid and fieldid. The handler picks an endpoint: an upgrade-content endpoint when
 * feature=upsell, otherwise a configured ping endpoint. It asks IWebResponse whether that endpoint
 * is reachable, then forces the answer to disconnected when the step requests it or when the
 * machine looked like a slow dial-up link. The slow-link check runs once, in the constructor, and
 * its outcome is kept in myIsFastConnection for every later call.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;

using System.Linq;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System.Net.NetworkInformation;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Step
{
    public class ConnectivityStep
    {
        private const string kIsConnected = "isconnected";
        private const string kABContentUrl = "OnLine.ABContentUrl";
        private const string kABConnectivityPing = "Endpoint.ABConnectivityPing";

        /// <summary>
        /// Compared against Speed / 1024 of each interface in IsBroadbandConnection; values at or
        /// below it count as slow.
        /// </summary>
        private const int myModemSpeed = 56000; // broadband must be faster than modem
        /// <summary>
        /// Set once at construction; it stays true unless a matching dial-up interface was found
        /// then.
        /// </summary>
        private bool myIsFastConnection = true;

        public ConnectivityStep()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            if (genericActions != null)
                genericActions.AddStepHandler(kIsConnected, IsConnectedHandler);

            myIsFastConnection = IsBroadbandConnection();
        }

        public void Release()
        {
            var genericActions = Ioc.TryResolve<IGenericActions>();

            if (genericActions != null)
                genericActions.RemoveStepHandler(kIsConnected);
        }

        public GenericStepResult IsConnectedHandler(System.Collections.Generic.Dictionary<string, string> keyValuePairs)
        {
            var result = new GenericStepResult();

            var parser = new KeyValueParser() { KeyValuePairs = keyValuePairs };

            Endpoint connectionUrl = null;

            // Key and value must match exactly, including case, for the upsell endpoint to be
            // used.
            if(keyValuePairs.Any(kv => kv.Key.Equals("feature") && kv.Value.Equals("upsell")))
            {
                connectionUrl = UpgradeExternalContentHelper.GetUpgradeExternalContentEndPoint(keyValuePairs);
            }
            else
            {
                connectionUrl = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, kABConnectivityPing);
            }

            // With no endpoint the step returns early, without Handled set and without writing the
            // form field.
            if (connectionUrl == null)
            {
                Logger.Instance().Error("IsConnectedHandler - Missing endpoint in UrlConfig; Can not check AB content");
                return result;
            }

            var isConnected = Ioc.Resolve<IWebResponse>().IsConnected(connectionUrl);

            var formId = parser.Find("formid");
            var fieldId = parser.Find("fieldid");

            // We check if we are connected the fast way (at least broadband speeds) or the slow way (using the .Net isConnected function)
            // We must avoid unnecessary calls to story/external entries if being sent to wasp is not recommended based on their speed.
            if (parser.Find("forcedisconnect") == "true" || !myIsFastConnection)
            {
                isConnected = false;  // should force story / external complete message
            }

            // The form field receives the string "1" or "0", written to copy 0.
            var Is1or0 = "0";

            if (isConnected)
            {
                Is1or0 = "1";
            }

            var dataModel = Ioc.TryResolve<ITaxDataModelService>();

            if (dataModel != null)
            {
                dataModel.SetFormFieldValue(formId, fieldId, 0, Is1or0);
            }

            result.Handled = true;
            return result;
        }

        // false return raises performance risks
        private bool IsBroadbandConnection()
        {
            // Starts true, so a machine with no interfaces, or none that match, reports a fast
            // connection.
            bool fastConnection = true;

            //System.Net method for user's service connection (ppp), not user's network adaptor (eth)
            //http://msdn.microsoft.com/en-us/library/system.net.networkinformation.networkinterfacetype.aspx
            NetworkInterface[] objNetworkInterface = NetworkInterface.GetAllNetworkInterfaces();

            for (int i = 0; i < objNetworkInterface.Length; i++)
            {
                Logger.Instance().Info("**************** Network Connection Info ****************");
                Logger.Instance().Info("NIC name = " + objNetworkInterface[i].Name.ToString());

                long speedInKbps = (objNetworkInterface[i].Speed / 1024);
                string speedInKbpsStr = speedInKbps.ToString() + " Kbps";

                Logger.Instance().Info("User Connection Speed = " + speedInKbpsStr);
                Logger.Instance().Info("Network interface type = " + objNetworkInterface[i].NetworkInterfaceType.ToString());
                Logger.Instance().Info("Network description = " + objNetworkInterface[i].Description.ToString());
                Logger.Instance().Info("Network operational status = " + objNetworkInterface[i].OperationalStatus.ToString());

                // Only an interface that is point-to-point, up, and at or below the threshold
                // flips the result. For example, Speed 1,000,000 gives 976 and counts as slow,
                // while an Ethernet adapter of any speed is ignored.
                if ((objNetworkInterface[i].NetworkInterfaceType == NetworkInterfaceType.Ppp)
                    && (objNetworkInterface[i].OperationalStatus == OperationalStatus.Up)
                    && (speedInKbps <= myModemSpeed))
                {
                    // Once false it is never set back to true, so one slow interface decides the
                    // result even when others are fast.
                    fastConnection = false;
                    Logger.Instance().Info("===========>  Detected 56K modem connection and telling TD to show default external content for interview screens.");
                }

                Logger.Instance().Info("**************** End: Network Connection Info ****************");
            }

            return fastConnection;
        }
    }
}
