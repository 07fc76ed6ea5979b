/*
 * Holds the API_GetRecordInfo request, which adds only a record id, serialized as rid, to the
 * command name, ticket and dbid passed to the base class.
 */
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GetRecordInfo command input.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GetRecordInfoInput: CommonApiInput
	{
		public int	rid;

		/// <summary>
		/// Leaves rid at 0 until it is set.
		/// </summary>
		public GetRecordInfoInput(): base("API_GetRecordInfo")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public GetRecordInfoInput(
			string	ticket,
			string	dbid,
			int		rid
			): base("API_GetRecordInfo", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}, rid={1}", dbid, rid);
			this.rid = rid;
			CoreTraceSource.Instance.Exit ();
		}
	}
}
