/*
 * Builds the API_GetNumRecords request; it adds no fields of its own, so the constructors only
 * hand the command name, ticket and dbid to the base class and trace entry and exit.
 */
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GetNumRecords command input.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GetNumRecordsInput: CommonApiInput
	{
		public GetNumRecordsInput(): base("API_GetNumRecords")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public GetNumRecordsInput(
			string	ticket,
			string	dbid
			): base("API_GetNumRecords", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}", dbid);
			CoreTraceSource.Instance.Exit ();
		}
	}
}
