/*
 * Receives the API_FieldRemoveChoices reply; fid, fname and numremoved are filled from the
 * same-named elements, or stay 0 or null when those are absent.
 */
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_FieldRemoveChoices command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class FieldRemoveChoicesOutput: CommonApiOutput
	{
		public int		fid;
		public string	fname;
		public int		numremoved;

		public FieldRemoveChoicesOutput()
		{ }
	}
}
