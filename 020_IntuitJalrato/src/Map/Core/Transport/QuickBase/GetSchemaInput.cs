/*
 * Builds the API_GetSchema request; it has no fields of its own, so the constructors only forward
 * the command name, ticket and dbid to the base class and trace entry and exit.
 */
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GetSchema command input.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GetSchemaInput: CommonApiInput
	{
		public GetSchemaInput(): base("API_GetSchema")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public GetSchemaInput(
			string	ticket,
			string	dbid
			): base("API_GetSchema", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}", dbid);
			CoreTraceSource.Instance.Exit ();
		}
	}
}
