using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
	public static class NetworkUtilities
	{
		/// <summary>Name of the local IPC channel of the update service's remoting objects.</summary>
		public const string IpcPipeName = "IntuitUpdateService";

		public static string GetMachineName()
		{
			return Environment.MachineName;
		}

		/// <summary>The first IPv4 address the machine's name resolves to; the loopback address when it resolves to none.</summary>
		public static IPAddress GetHostIPAddress()
		{
			var address = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
			return address ?? IPAddress.Loopback;
		}

		/// <summary>User agent of the update client's requests, with the client's version.</summary>
		public static string GetIntuitUpdaterUserAgentText()
		{
			return "Intuit-Updater/" + Assembly.GetExecutingAssembly().GetName().Version;
		}

		/// <summary>Speed of the fastest network interface that is up, in bytes per second; 0 when there is none.</summary>
		public static long GetConnectionSpeedInBytesPerSecond()
		{
			var speeds = NetworkInterface.GetAllNetworkInterfaces()
				.Where(i => i.OperationalStatus == OperationalStatus.Up && i.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.Select(i => i.Speed / 8).ToList();
			return speeds.Count == 0 ? 0 : speeds.Max();
		}
	}
}
