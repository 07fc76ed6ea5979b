/*
 * Builds the API_PurgeRecords request; it derives from QueryInput and adds no fields, so the query
 * string goes to that base class along with the command name, ticket and dbid.
 */
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_PurgeRecords command input.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class PurgeRecordsInput: QueryInput
	{
		public PurgeRecordsInput(): base("API_PurgeRecords")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public PurgeRecordsInput(
			string	ticket,
			string	dbid,
			string	query
			): base("API_PurgeRecords", ticket, dbid, query)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}, query={1}", dbid, query);
			CoreTraceSource.Instance.Exit ();
		}
	}
}
