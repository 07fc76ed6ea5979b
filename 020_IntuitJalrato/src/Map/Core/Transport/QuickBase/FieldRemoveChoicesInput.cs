/*
 * Holds the API_FieldRemoveChoices request under a qdbapi root: the field id and the choices to
 * remove, next to the command name, ticket and dbid that go to the base class.
 */
using Intuit.Jalrato.Map.Core.Tracing;
using Intuit.Jalrato.Map.Core.Utilities;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_FieldRemoveChoices command input.
	///</summary>
	[System.Xml.Serialization.XmlRoot("qdbapi")]
	internal class FieldRemoveChoicesInput: CommonApiInput
	{
		public int			fid;
        /// <summary>
        /// Each array entry becomes a separate choice element directly under the root, with no
        /// wrapper element; a null array writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElement("choice")]
		public string[]		choices;

		public FieldRemoveChoicesInput(): base("API_FieldRemoveChoices")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public FieldRemoveChoicesInput(
			string			ticket,
			string			dbid,
			int				fid,
			string[]		choices
			): base("API_FieldRemoveChoices", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}, fid={1}, choices={2}", dbid, fid, choices);
			this.fid = fid;
			this.choices = choices;
			CoreTraceSource.Instance.Exit ();
		}
	}
}
