/*
 * Holds the API_GetRecordAsHTML request: a record id and an optional jht flag, next to the command
 * name, ticket and dbid that the base class takes.
 */
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;
using Intuit.Jalrato.Map.Core.Utilities;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GetRecordAsHTML command input.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GetRecordAsHTMLInput: CommonApiInput
	{
		public int		rid;
		public string	jht;

		public GetRecordAsHTMLInput(): base("API_GetRecordAsHTML")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public GetRecordAsHTMLInput(
			string			ticket,
			string			dbid,
			int				rid,
			bool			jht
			): base("API_GetRecordAsHTML", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}, rid={1}, jht={2}", dbid, rid, jht);
			this.rid = rid;
			// True becomes "1"; false leaves null, so the serializer drops the jht element
			// entirely.
			this.jht = jht ? "1" : null;
			CoreTraceSource.Instance.Exit ();
		}
	}
}
