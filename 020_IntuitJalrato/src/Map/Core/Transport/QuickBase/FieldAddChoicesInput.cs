/*
 * Holds the API_FieldAddChoices request under a qdbapi root: the target field id and the choices
 * to add, next to the command name, ticket and dbid that go to the base class.
 */
using Intuit.Jalrato.Map.Core.Tracing;
using Intuit.Jalrato.Map.Core.Utilities;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_FieldAddChoices command input.
	///</summary>
	[System.Xml.Serialization.XmlRoot("qdbapi")]
	internal class FieldAddChoicesInput: CommonApiInput
	{
		public int			fid;
        /// <summary>
        /// Each array entry becomes its own choice element directly under the root, with no wrapper
        /// element, and a null array writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElement("choice")]
        public string[]     choices;

		public FieldAddChoicesInput(): base("API_FieldAddChoices")
		{
			CoreTraceSource.Instance.Enter ();
			CoreTraceSource.Instance.Exit ();
		}

		public FieldAddChoicesInput(
			string			ticket,
			string			dbid,
			int				fid,
			string[]		choices
			): base("API_FieldAddChoices", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter ("ticket information hidden for security reasons, dbid={0}, fid={1}, choices={2}", dbid, fid, choices);
			this.fid = fid;
			this.choices = choices;
			CoreTraceSource.Instance.Exit ();
		}
	}
}
