/*
 * Receives the API_SetFieldProperties reply; fid and fname come from same-named elements, staying
 * 0 or null when absent.
 */
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_SetFieldProperties command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class SetFieldPropertiesOutput: CommonApiOutput
	{
        public int fid;
        public string fname;

		public SetFieldPropertiesOutput()
		{ }
	}
}
