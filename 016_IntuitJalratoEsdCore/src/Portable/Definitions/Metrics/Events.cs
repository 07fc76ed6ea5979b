using System;
using System.Xml.Serialization;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
	/// <summary>
	/// Metrics settings that a delivery target hands its clients.
	/// </summary>
	[Serializable]
	public class MetricsSettings
	{
		public bool SendingEnabled { get; set; }

		public bool SendAllFailures { get; set; }

		public int SamplePercent { get; set; }
	}

	/// <summary>
	/// Events sent to the metrics server.
	/// </summary>
	[Serializable]
	public class Events
	{
		[XmlElement("Event")]
		public Event[] Items { get; set; }
	}

	[Serializable]
	public class Event
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public DateTime Time { get; set; }

		[XmlText]
		public string Value { get; set; }
	}
}
