namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
	/// <summary>
	/// 	<para>
	/// Contains routines for handling exceptions in JALRATO APIs.
	/// 	</para>
	/// </summary>
	internal class NamespaceDoc
	{
		/// <summary>
		/// Exists only to carry documentation for the handlers namespace.
		/// </summary>
		public NamespaceDoc()
		{
		}
	}
}
