/*
 * Receives the API_GetRecordInfo reply: the record id, field count, update id and per-field data.
 */
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	///<summary>
	///	QuickBase API_GetRecordInfo command output.
	///</summary>
	[XmlRoot("qdbapi")]
	internal class GetRecordInfoOutput: CommonApiOutput
	{
        public int			rid;
		public int			num_fields;
		public long			update_id;

        /// <summary>
        /// Each field child element is deserialized as a FieldData and added to this list, with no
        /// wrapper element.
        /// </summary>
        [XmlElement("field", typeof(FieldData))]
        public System.Collections.ArrayList field_data_list;

		public GetRecordInfoOutput()
		{ }
	}
}
