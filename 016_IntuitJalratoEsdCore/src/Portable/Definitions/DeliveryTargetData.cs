using System;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
	/// <summary>
	/// A delivery target: the application (no parent) or a component of it, on one platform.
	/// </summary>
	[Serializable]
	[XmlRoot("DeliveryTarget")]
	public class DeliveryTargetData
	{
		public string Domain { get; set; }

		public string ParentName { get; set; }

		public string Name { get; set; }

		public string Version { get; set; }

		public string Platform { get; set; }
	}
}
