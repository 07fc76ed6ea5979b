/*
 * Receives the API_FieldAddChoices reply; each field is filled from the same-named element and
 * stays 0 or null if that element is absent.
 */
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_FieldAddChoices command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class FieldAddChoicesOutput: CommonApiOutput
	{
		public int		fid;
		public string	fname;
		public int		numadded;

		public FieldAddChoicesOutput()
		{ }
	}
}
