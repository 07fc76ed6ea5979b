namespace Intuit.Jalrato.Foundations.PortabilitySpecific
{
	/// A dummy class providing package documentation for the
	/// Portability.Specific package
	internal class NamespaceDoc { }
}
