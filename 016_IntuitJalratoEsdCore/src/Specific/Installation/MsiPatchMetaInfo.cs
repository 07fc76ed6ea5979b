namespace Intuit.Jalrato.Esd.Core.Specific.Installation
{
	/// <summary>
	/// A Windows Installer patch of a package: its metadata xml, file name and size.
	/// </summary>
	public class MsiPatchMetaInfo
	{
		public MsiPatchMetaInfo(string patchXml, string fileName, long fileSize)
		{
			PatchXml = patchXml;
			FileName = fileName;
			FileSize = fileSize;
		}

		public string PatchXml { get; private set; }

		public string FileName { get; private set; }

		public long FileSize { get; private set; }
	}
}
