using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_CloneDatabase command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class CloneDatabaseOutput: CommonApiOutput
	{
		/// <summary>
		/// The id of the new database, filled from the newdbid element of the reply.
		/// </summary>
		public string	newdbid;

		/// <summary>
		/// The parameterless constructor exists for XmlSerializer, which needs one to deserialize.
		/// </summary>
		public CloneDatabaseOutput()
		{ }
	}
}
