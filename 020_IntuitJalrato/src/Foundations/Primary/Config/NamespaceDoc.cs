namespace Intuit.Jalrato.Foundations.Primary.Config
{
	/// <summary>
	///	The Document part of the Intuit.Spc.Foundations.Primary.Config namespace.
	/// </summary>
	internal class NamespaceDoc
	{public NamespaceDoc(){}}
}
