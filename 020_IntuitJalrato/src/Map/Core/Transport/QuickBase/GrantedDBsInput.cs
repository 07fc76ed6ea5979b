/*
 * Builds the API_GrantedDBs request, which passes only the ticket to the base class with the
 * command name; unlike most of the other inputs here, it takes no dbid.
 */
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GrantedDBs command input.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GrantedDBsInput: CommonApiInput
	{
		public GrantedDBsInput(): base("API_GrantedDBs")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public GrantedDBsInput(
			string	ticket
			): base("API_GrantedDBs", ticket)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons");
			CoreTraceSource.Instance.Exit ();
		}
	}
}
