/*
 * Receives the API_GrantedDBs reply, reading its databases element into a DBInfoCollection, which
 * stays null if the element is missing.
 */
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GrantedDBs command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GrantedDBsOutput: CommonApiOutput
	{
		public GrantedDBsOutput()
		{ }

        [XmlElement("databases")]
		public DBInfoCollection dbInfoCollection;
	}
}
