using System;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies
{
	/// <summary>
	/// 	<para>
	/// 	This namespace contains support for JALRATO Compliant Exception Handling through the use of policies.</para>
	/// </summary>
	///
	/// <since>JALRATO Foundation 1.1</since>
	internal class NamespaceDoc
	{
		/// <summary>
		/// Exists only to carry documentation for the policies namespace.
		/// </summary>
		public NamespaceDoc()
		{
		}
	}
}
