/*
 * Receives the API_GetDBInfo reply; each field comes from the same-named element, the times are
 * kept as unparsed strings, and any missing value stays null or 0.
 */
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GetDBInfo command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GetDBInfoOutput: CommonApiOutput
	{
		public string	lastRecModTime;
		public string	lastModifiedTime;
		public string	createdTime;
		public string	lastAccessTime;
		public int		numRecords;
		public int		mgrID;
		public string	mgrName;

		public GetDBInfoOutput()
		{ }
	}
}
