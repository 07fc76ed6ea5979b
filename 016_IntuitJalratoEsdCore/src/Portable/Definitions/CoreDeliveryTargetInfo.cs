using System;
using System.Xml.Serialization;
using Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
	public enum DeliveryTargetState
	{
		Active,
		Inactive,
		Offline,
		COMPLETE,
		LEGACY
	}

	public enum DeliveryPackageState
	{
		Available,
		Unavailable
	}

	/// <summary>
	/// A published delivery target (the deliverytarget_{phase}.xml document): its state, the packages it lists
	/// and the metrics settings for its clients.
	/// </summary>
	[Serializable]
	[XmlRoot("DeliveryTargetInfo")]
	public class CoreDeliveryTargetInfo
	{
		public DeliveryTargetState State { get; set; }

		public MetricsSettings MetricsSettings { get; set; }

		[XmlArrayItem("DeliveryPackage")]
		public CoreDeliveryPackageInfo[] DeliveryPackages { get; set; }
	}

	[Serializable]
	public class CoreDeliveryPackageInfo
	{
		public DeliveryPackageState State { get; set; }

		public string InternalName { get; set; }

		public int MajorVersion { get; set; }

		public int MinorVersion { get; set; }

		/// <summary>Url of the package xml; when absent it is built from the target's url.</summary>
		public string BaseUri { get; set; }
	}
}
