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
        /// Maps the rids element of the reply, one rid item per record id, to this list.
        /// </summary>
        [System.Xml.Serialization.XmlArray("rids")]
        [System.Xml.Serialization.XmlArrayItem("rid")]
        public int[]	rids;

		public ImportFromCSVOutput()
		{ }
	}
}
