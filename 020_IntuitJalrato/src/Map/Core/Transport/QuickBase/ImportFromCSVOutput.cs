using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_ImportFromCSV command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class ImportFromCSVOutput: CommonApiOutput
	{
		public int		num_recs_added;
		public int		num_recs_input;
		public int		num_recs_updated;
        /// <summary>
        /// Maps the rid array element of the reply to this list of record ids.
        /// </summary>
        [System.Xml.Serialization.XmlArray("rid")]
        public int[]	rids;

		public ImportFromCSVOutput()
		{ }
	}
}
