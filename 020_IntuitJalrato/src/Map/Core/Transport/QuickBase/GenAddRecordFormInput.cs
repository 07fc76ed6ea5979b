/*
 * Holds the API_GenAddRecordForm request, whose only field of its own is the list of field id and
 * value pairs; the command name, ticket and dbid go to the base class.
 */
using Intuit.Jalrato.Map.Core.Tracing;
using Intuit.Jalrato.Map.Core.Utilities;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GenAddRecordForm command input.
	///</summary>
	[System.Xml.Serialization.XmlRoot("qdbapi")]
	internal class GenAddRecordFormInput: CommonApiInput
	{
        /// <summary>
        /// Each FidAndValue becomes a field element directly under the root, with no wrapper
        /// element, and a null array writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElement("field")]
        public FidAndValue[] fvlist;

		public GenAddRecordFormInput(): base("API_GenAddRecordForm")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public GenAddRecordFormInput(
			string			ticket,
			string			dbid,
			FidAndValue[]	fvlist
			): base("API_GenAddRecordForm", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}, fvlist={1}", dbid, fvlist);
			this.fvlist = fvlist;
			CoreTraceSource.Instance.Exit ();
		}
	}
}
