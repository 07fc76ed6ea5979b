namespace Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo
{
	/// <summary>
	/// Publishing phases of a delivery target, each published in its own deliverytarget_{phase}.xml.
	/// </summary>
	public enum PublishingPhase
	{
		Author,
		Test,
		Verified,
		Live
	}
}
