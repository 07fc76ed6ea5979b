using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GetNumRecords command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GetNumRecordsOutput: CommonApiOutput
	{
		/// <summary>
		/// The field name matches the num_records element of the reply.
		/// </summary>
		public int	num_records;

		public GetNumRecordsOutput()
		{ }
	}
}
