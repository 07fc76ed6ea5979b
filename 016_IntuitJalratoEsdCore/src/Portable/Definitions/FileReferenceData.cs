using System;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
	/// <summary>
	/// One file of a package: where it goes locally, where it is on the content network, its size and signature.
	/// </summary>
	[Serializable]
	[XmlRoot("FileReference")]
	public class FileReferenceData
	{
		public string LocalPath { get; set; }

		public string ContentNetworkPath { get; set; }

		public long FileSize { get; set; }

		public SignatureData Signature { get; set; }
	}

	/// <summary>
	/// Signature of a file: algorithm (e.g. "rsa"), key pair index, base64 signature value and base64 file hash.
	/// </summary>
	[Serializable]
	public class SignatureData
	{
		public string Algorithm { get; set; }

		public int KeyId { get; set; }

		public string Value { get; set; }

		public string Hash { get; set; }
	}

	[Serializable]
	public class HashData
	{
		/// <summary>"SHA256" or "SHA1".</summary>
		[XmlAttribute]
		public string Algorithm { get; set; }

		[XmlText]
		public string Value { get; set; }
	}

	[Serializable]
	public class BasicFileData
	{
		public string FileName { get; set; }

		public string FileVersion { get; set; }

		public HashData Hash { get; set; }
	}

	[Serializable]
	public class MicrosoftInstallerData
	{
		public string InstallerFileName { get; set; }

		public string ProductCode { get; set; }

		public string ProductVersion { get; set; }
	}

	[Serializable]
	public class MicrosoftPatchData
	{
		public string PatchFileName { get; set; }

		/// <summary>The patch's own metadata xml.</summary>
		public string PatchXml { get; set; }
	}
}
