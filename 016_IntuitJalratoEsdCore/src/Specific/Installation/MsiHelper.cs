// Stand-in for the Windows Installer queries (msi.dll), which no machine here has: no product is installed and no patch applies.
using System;
using System.Collections.Generic;

namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
	public static class MsiHelper
	{
		public static bool IsProductInstalled(string productCode)
		{
			return false;
		}

		/// <summary>Version of an installed product; no product is installed.</summary>
		public static string GetProductVersion(string productCode)
		{
			throw new InvalidOperationException("Product '" + productCode + "' is not installed.");
		}

		/// <summary>The patches that apply to the installed products, in order: none, as none is installed.</summary>
		public static List<MsiPatchMetaInfo> DeterminePatchSequence(List<MsiPatchMetaInfo> patches)
		{
			return new List<MsiPatchMetaInfo>();
		}

		/// <summary>The patches that apply to the given installer package: none can be read here.</summary>
		public static List<MsiPatchMetaInfo> DetermineApplicablePatches(string microsoftInstallerFileName, List<MsiPatchMetaInfo> patches)
		{
			return new List<MsiPatchMetaInfo>();
		}
	}

	public static class MsiInfoRetriever
	{
		/// <summary>A property of an installer package's Property table; Windows Installer is needed to read it.</summary>
		public static string ExtractPropertyValue(string microsoftInstallerFileName, string propertyName)
		{
			throw new NotSupportedException("Windows Installer is not available to read '" + propertyName + "' of '" + microsoftInstallerFileName + "'.");
		}
	}
}
