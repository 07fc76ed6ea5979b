using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_DeleteDatabase command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class DeleteDatabaseOutput : CommonApiOutput
	{
		/// <summary>
		/// Deserialization target for the reply; it adds no fields to those the common output
		/// already carries.
		/// </summary>
		public DeleteDatabaseOutput()
		{ }
	}
}
