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

		/// <summary>When set, the address the update client uses as this machine's own (e.g. the loopback address).</summary>
		public static IPAddress HostIPAddress;

		/// <summary>HostIPAddress when set; else the first IPv4 address the machine's name resolves to, or the loopback address.</summary>
		public static IPAddress GetHostIPAddress()
		{
			if (HostIPAddress != null)
			{
				return HostIPAddress;
			}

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
