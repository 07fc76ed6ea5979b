/*
 * Remote server object that reports the host's IP address. Because it derives from
 * MarshalByRefObject, remote callers work with a proxy and the call runs on the server.
 */
using System;
using System.Net;
using System.ServiceProcess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting
{
	public class RemotingServer : MarshalByRefObject, IRemoteServerTest
	{
		public RemotingServer()
		{}

		public string GetHostIP ()
		{
			IPAddress address = NetworkUtilities.GetHostIPAddress();
			// A null address from NetworkUtilities is shown as the text "Unknown", so callers
			// always get a string.
			if (address == null)
			{
				return "Unknown";
			}
			else
			{
				return address.ToString();
			}
		}
	}
}
