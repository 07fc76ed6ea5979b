/*
 * Receives the API_GetSchema reply and reads its table element into a TableStructured, which stays
 * null if the element is absent.
 */
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GetSchema command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GetSchemaOutput: CommonApiOutput
	{
        [XmlElement("table")]
        public TableStructured tableStructured;

		public GetSchemaOutput()
		{ }
	}
}
