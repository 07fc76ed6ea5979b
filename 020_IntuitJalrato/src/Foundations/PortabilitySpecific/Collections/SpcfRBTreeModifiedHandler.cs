namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
	/// <summary>
	/// Callback when the RB tree is modified.
	/// </summary>
	delegate void RBTreeModifiedHandler<K,V>();
}
