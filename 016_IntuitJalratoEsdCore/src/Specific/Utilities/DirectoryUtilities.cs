using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Intuit.Jalrato.Esd.Core.Specific.Utilities
{
	public static class DirectoryUtilities
	{
		public static void CreateDirectoryIfMissing(string directoryName)
		{
			CreateDirectoryIfMissing(directoryName, false);
		}

		/// <summary>
		/// addEveryoneAllAccess: on Windows, lets every user of the machine use the directory (shared stores and logs).
		/// </summary>
		public static void CreateDirectoryIfMissing(string directoryName, bool addEveryoneAllAccess)
		{
			// An existing directory is returned untouched, so its permissions never change, even
			// when everyone access is asked for.
			if (Directory.Exists(directoryName))
			{
				return;
			}

			var directory = Directory.CreateDirectory(directoryName);
			if (addEveryoneAllAccess && Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				var security = directory.GetAccessControl();
				// The World SID avoids the localised "Everyone" name; the inheritance flags pass
				// the rule on to new subfolders and files.
				security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
					FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
					PropagationFlags.None, AccessControlType.Allow));
				directory.SetAccessControl(security);
			}
		}
	}
}
