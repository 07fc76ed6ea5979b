/*
 * Reports whether the current session is remote by querying user32's GetSystemMetrics, and defines
 * numeric startup types for the entitlement service.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Native
{
	public class Utilities
	{
		/// <summary>
		/// Each member has an explicit value, so reordering members keeps their numbers.
		/// </summary>
		public enum NTEntitlementServiceStartupType
		{
			NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_DISABLED = 2, 
			NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_MANUAL = 1, 
			NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_AUTO = 0
		}

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute()]
		private static extern int GetSystemMetrics(int index);

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool IsRemoteSession()
		{
			// Operating systems with a major version below 5 return false without calling user32.
			if (System.Environment.OSVersion.Version.Major < 5) return false;
			return GetSystemMetrics(4096) != 0;
		}
	}
}
