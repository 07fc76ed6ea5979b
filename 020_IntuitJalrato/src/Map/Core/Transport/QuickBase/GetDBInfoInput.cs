/*
 * Builds the API_GetDBInfo request; it has no fields of its own, so the constructors only pass the
 * command name, ticket and dbid to the base class and trace entry and exit.
 */
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GetDBInfo command input.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GetDBInfoInput: CommonApiInput
	{
		public GetDBInfoInput(): base("API_GetDBInfo")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public GetDBInfoInput(
			string	ticket,
			string	dbid
			): base("API_GetDBInfo", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}", dbid);
			CoreTraceSource.Instance.Exit ();
		}
	}
}
