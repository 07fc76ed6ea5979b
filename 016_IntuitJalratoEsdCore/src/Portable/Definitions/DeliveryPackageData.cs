using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
	/// <summary>
	/// A delivery package as published for a delivery target (the deliverypackage.xml document).
	/// </summary>
	[Serializable]
	[XmlRoot("DeliveryPackage")]
	public class DeliveryPackageData
	{
		public string Domain { get; set; }

		public string InternalName { get; set; }

		public int MajorVersion { get; set; }

		public int MinorVersion { get; set; }

		/// <summary>
		/// Package kind, e.g. "CustomUpdatePackage".
		/// </summary>
		public string DeliveryPackageType { get; set; }

		public string MinimumSupportedClientVersion { get; set; }

		/// <summary>The publishing phase the package was published in (Author, Test, Verified or Live).</summary>
		public string PublishingPhase { get; set; }

		/// <summary>ISO 8601 times, e.g. 2008-08-19T11:03:00-05:00.</summary>
		public string PublishDateTime { get; set; }

		public string ValidFromDateTime { get; set; }

		public string ValidToDateTime { get; set; }

		public DeliveryTargetData DeliveryTarget { get; set; }

		[XmlArrayItem("Text")]
		public LocalizedText[] DisplayTitle { get; set; }

		[XmlArrayItem("Property")]
		public ExtensionProperty[] ExtensionProperties { get; set; }

		public UpdateInfoData UpdateInfo { get; set; }

		public InstallerInfoData InstallerInfo { get; set; }

		public FileContentData FileContent { get; set; }

		public CustomFileSetData CustomFileSet { get; set; }

		/// <summary>
		/// Id of this package version: target domain, parent, name, version and platform, the internal
		/// name and the package version, joined by '~'.
		/// </summary>
		public string GetUniqueId()
		{
			return string.Join("~", new[]
				{
					DeliveryTarget.Domain, DeliveryTarget.ParentName, DeliveryTarget.Name, DeliveryTarget.Version,
					DeliveryTarget.Platform, InternalName,
					MajorVersion.ToString(CultureInfo.InvariantCulture) + "." + MinorVersion.ToString(CultureInfo.InvariantCulture)
				});
		}
	}

	[Serializable]
	public class LocalizedText
	{
		[XmlAttribute]
		public string Locale { get; set; }

		[XmlText]
		public string Text { get; set; }
	}

	[Serializable]
	public class ExtensionProperty
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string Value { get; set; }
	}

	[Serializable]
	public class UpdateInfoData
	{
		/// <summary>ServicePack or HotFix.</summary>
		public string Type { get; set; }

		/// <summary>Critical, Recommended or Optional.</summary>
		public string Importance { get; set; }
	}

	[Serializable]
	public class InstallerInfoData
	{
		[XmlArrayItem("Text")]
		public LocalizedText[] Summary { get; set; }
	}

	/// <summary>
	/// The files of a package and the content network root they are downloaded from.
	/// </summary>
	[Serializable]
	public class FileContentData
	{
		public string ContentNetworkBaseUri { get; set; }

		[XmlArrayItem("FileReference")]
		public FileReferenceData[] FileReferences { get; set; }
	}

	/// <summary>
	/// The files of a custom update package, grouped by how their applicability is decided.
	/// </summary>
	[Serializable]
	public class CustomFileSetData
	{
		[XmlArrayItem("BasicFile")]
		public BasicFileData[] BasicFiles { get; set; }

		[XmlArrayItem("MicrosoftPatch")]
		public MicrosoftPatchData[] MicrosoftPatches { get; set; }

		[XmlArrayItem("MicrosoftInstaller")]
		public MicrosoftInstallerData[] MicrosoftInstallers { get; set; }
	}
}
