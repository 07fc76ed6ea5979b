/*
 * Builds the API_GenResultsTable request: the constructor turns its typed arguments into the
 * strings that the serializer writes. Column and sort id arrays are converted through IDList, each
 * boolean becomes "1" or an omitted element, and the flags enum becomes a dotted option string.
 * The query goes to the QueryInput base class.
 */
using System;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
    [System.Flags]
    internal enum GenResultTableOptions
    {
        ned         = 0x0001,
        nvw         = 0x0002,
        phd         = 0x0004,
        abs         = 0x0010,
        csv         = 0x0020,
        tsv         = 0x0040,
        sortorder_A = 0x0080,
        sortorder_D = 0x0100,
    }
	///<summary>
	///	QuickBase API_GenResultsTable command input.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GenResultsTableInput: QueryInput
	{
		public string	clist;
		public string	slist;
		public string	jht;
		public string	jsa;
        public string   options;

		public GenResultsTableInput(): base("API_GenResultsTable")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public GenResultsTableInput(
			string					ticket,
			string					dbid,
			string					query,
			int[]					clist,
			int[]					slist,
			bool					jht,
			bool					jsa,
			GenResultTableOptions	options
			): base("API_GenResultsTable", ticket, dbid, query)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}, query={1}, clist={2}, slist={3}, jht={4}, jsa={5}, options={6}", 
				dbid, query, clist, slist, jht, jsa, options);
			this.clist = (clist != null) ? new IDList(clist).ToString() : null;
			this.slist = (slist != null) ? new IDList(slist).ToString() : null;
			// A false value leaves null, so the element is left out instead of being sent as 0.
			this.jht = jht ? "1" : null;
			this.jsa = jsa ? "1" : null;
            // Flags ToString joins names with ", ", so ned|sortorder_A gives "ned, sortorder_A"
            // and then "ned.sortorder-A"; with no flag set, ToString returns "0".
            this.options = options.ToString ().Replace (", ", ".").Replace ("_", "-");
			CoreTraceSource.Instance.Exit ();
		}
	}
}
