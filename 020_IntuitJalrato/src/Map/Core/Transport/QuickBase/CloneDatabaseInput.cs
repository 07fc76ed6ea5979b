/*
 * Holds the API_CloneDatabase request under a qdbapi root, where the new name and description are
 * serialized as child elements named after their fields, next to whatever the base class writes
 * from the command name, ticket and dbid.
 */
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_CloneDatabase command input.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class CloneDatabaseInput: CommonApiInput
	{
		public string	newdbname;
		public string	newdbdesc;

		/// <summary>
		/// Leaves both fields null, so the serializer omits their elements.
		/// </summary>
		public CloneDatabaseInput(): base("API_CloneDatabase")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public CloneDatabaseInput(
			string	ticket,
			string	dbid,
			string	newdbname,
			string	newdbdesc
			): base("API_CloneDatabase", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket inforation hidden for security reasons, dbid={0}, newdbname={1}, newdbdesc={2}", dbid, newdbname, newdbdesc);
            this.newdbname = newdbname;
			this.newdbdesc = newdbdesc;
			CoreTraceSource.Instance.Exit ();
		}
	}
}
