using System;
using System.IO;
using Intuit.Jalrato.Esd.Core.Util;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
	/// <summary>
	/// Where the update client keeps its data: one folder per application (named by its id), the global files and the logs.
	/// </summary>
	public static class ClientDirectoryUtilities
	{
		private const string VERSION_DIRECTORY = "v5";

		/// <summary>The machine's common application data folder, under which the update service keeps its data.</summary>
		public static string CommonApplicationDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

		/// <summary>The update service's folder of the machine's common application data.</summary>
		public static string GetAppDataVersionIndependentDirectory()
		{
			return Path.Combine(CommonApplicationDataDirectory, "Intuit", "Update Service");
		}

		public static string GetUpdateServiceProgramFilesDirectory()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Intuit", "Update Service");
		}

		/// <summary>The folder of the global persistent store and the files shared by all applications.</summary>
		public static string GetGlobalFileDirectory()
		{
			return Path.Combine(GetAppDataVersionIndependentDirectory(), VERSION_DIRECTORY, "Global");
		}

		public static string GetLogFileDirectory()
		{
			return Path.Combine(GetAppDataVersionIndependentDirectory(), VERSION_DIRECTORY, "Log");
		}

		/// <summary>The persistent store folder of the application, whether it exists or not.</summary>
		public static string GetApplicationDataDirectory(string applicationId)
		{
			ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
			return Path.Combine(GetAppDataVersionIndependentDirectory(), VERSION_DIRECTORY, "Applications", applicationId);
		}

		/// <summary>The persistent store folder of the application; null when it has none.</summary>
		public static string FindApplicationDataDirectory(string applicationId)
		{
			var directory = GetApplicationDataDirectory(applicationId);
			return Directory.Exists(directory) ? directory : null;
		}

		/// <summary>The application id of a folder given by GetApplicationDataDirectory.</summary>
		public static string GetApplicationIdFromApplicationDirectory(string applicationDirectory)
		{
			ParamValidator.CheckIsNotNullOrEmptyString(applicationDirectory, "applicationDirectory");
			return Path.GetFileName(applicationDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
		}
	}
}
