namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Config
{
/// <summary>
///	 The NamespaceDoc class provides namespace documentation for this namespace.
///	</summary>
/// <since>2.0.0.0</since>
		internal class NamespaceDoc 
		{
		}
}
