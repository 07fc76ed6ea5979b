/*
 * Classifies the running Windows release once, in the static constructor, from
 * Environment.OSVersion's platform and major/minor version, then exposes that cached result
 * through boolean checks and the service pack string.
 */
namespace Intuit.Jalrato.Map.Core.Platform
{
	public class WindowsVersion
	{
		protected enum WinVersion
		{
			UNKNOWN,
			WIN_98,
			WIN_ME,
			WIN_NT,
			WIN_2000,
			WIN_XP_OR_LATER
		}

		protected static System.OperatingSystem sCurrentOS;

		protected static WinVersion sWinVersion;

		/// <summary>
		/// Reads the OSVersion captured when the type was first initialized.
		/// </summary>
		public static string ServicePackString => sCurrentOS.ServicePack;

		static WindowsVersion()
		{
			sCurrentOS = System.Environment.OSVersion;
			// Stays UNKNOWN for other platforms and for Win32Windows versions other than 4.10 and
			// 4.90.
			sWinVersion = WinVersion.UNKNOWN;
			switch (sCurrentOS.Platform)
			{
			case System.PlatformID.Win32Windows:
				if (sCurrentOS.Version.Major == 4 && sCurrentOS.Version.Minor == 10)
				{
					sWinVersion = WinVersion.WIN_98;
				}
				else if (sCurrentOS.Version.Major == 4 && sCurrentOS.Version.Minor == 90)
				{
					sWinVersion = WinVersion.WIN_ME;
				}
				break;
			case System.PlatformID.Win32NT:
				if (sCurrentOS.Version.Major <= 4)
				{
					sWinVersion = WinVersion.WIN_NT;
				}
				else if (sCurrentOS.Version.Major == 5 && sCurrentOS.Version.Minor == 0)
				{
					sWinVersion = WinVersion.WIN_2000;
				}
				else if (sCurrentOS.Version.Major >= 5)
				{
					// Reached by major 5 with any nonzero minor, such as 5.1, and by every major
					// of 6 or higher, such as 10.0.
					sWinVersion = WinVersion.WIN_XP_OR_LATER;
				}
				break;
			}
		}

		public static bool IsWindows98()
		{
			return sWinVersion == WinVersion.WIN_98;
		}

		public static bool IsWindowsME()
		{
			return sWinVersion == WinVersion.WIN_ME;
		}

		public static bool IsWindowsNT()
		{
			return sWinVersion == WinVersion.WIN_NT;
		}

		public static bool IsWindows2000()
		{
			return sWinVersion == WinVersion.WIN_2000;
		}

		public static bool IsWindowsXPOrLater()
		{
			return sWinVersion == WinVersion.WIN_XP_OR_LATER;
		}
	}
}
