using System;

namespace Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo
{
	/// <summary>
	/// Hash of a published delivery target (deliverytarget_{phase}_hash.xml); it changes whenever the target does.
	/// </summary>
	[Serializable]
	public class TargetHash
	{
		public byte[] Hash { get; set; }
	}
}
