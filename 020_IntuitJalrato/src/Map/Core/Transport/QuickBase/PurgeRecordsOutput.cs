using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_PurgeRecords command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class PurgeRecordsOutput: CommonApiOutput
	{
		/// <summary>
		/// The number of records deleted, as returned in the reply.
		/// </summary>
		public int	num_records_deleted;

		public PurgeRecordsOutput()
		{ }
	}
}
