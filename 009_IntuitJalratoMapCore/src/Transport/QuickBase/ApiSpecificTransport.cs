/*
 * Defines the request and response classes for a group of database API calls, and each one maps to
 * or from an XML document whose root element is "qdbapi". Each input class passes its action name,
 * and where given a ticket, dbid or query, to the CommonApiInput or QueryInput base constructor.
 * The parameterless constructors meet XmlSerializer's need for a public default constructor. The
 * other constructors turn booleans, id arrays and option flags into the strings the XML carries,
 * and log entry and exit through the shared CoreTraceSource instance with the ticket kept out of
 * the trace text. Two inputs have content the serializer cannot lay out by attributes alone, so
 * their ToXml methods edit the serialized XML afterward; the output classes are field holders
 * filled in by deserialization.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Core.Tracing;
using Intuit.QuickBase.Util;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	#region 3.1

	#region DeleteDatabase

	/// <summary>
	/// The response for API_DeleteDatabase adds no fields, so only what CommonApiOutput declares is
	/// read from it.
	/// </summary>
	[XmlRoot("qdbapi")]
	public class DeleteDatabaseOutput : CommonApiOutput
	{
		public DeleteDatabaseOutput()
		{
		}
	}

	#endregion

	#region CloneDatabase

	[XmlRoot("qdbapi")]
	public class CloneDatabaseInput : CommonApiInput
	{
		/// <summary>
		/// As public fields without attributes, newdbname and newdbdesc become child elements of
		/// the same names under the root.
		/// </summary>
		public string newdbname;
		public string newdbdesc;

		public CloneDatabaseInput()
			: base("API_CloneDatabase")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public CloneDatabaseInput(string ticket, string dbid, string newdbname, string newdbdesc)
			: base("API_CloneDatabase", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket inforation hidden for security reasons, dbid={0}, newdbname={1}, newdbdesc={2}", dbid, newdbname, newdbdesc);

			this.newdbname = newdbname;
			this.newdbdesc = newdbdesc;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class CloneDatabaseOutput : CommonApiOutput
	{
		public string newdbid;

		public CloneDatabaseOutput()
		{
		}
	}

	#endregion

	#region FieldAddChoices

	[XmlRoot("qdbapi")]
	public class FieldAddChoicesInput : CommonApiInput
	{
		public int fid;

		/// <summary>
		/// XmlElement on an array writes each choice as its own repeated choice element straight
		/// under the root, with no wrapper element; the same layout is used for the removal request
		/// below.
		/// </summary>
		[XmlElement("choice")]
		public string[] choices;

		public FieldAddChoicesInput()
			: base("API_FieldAddChoices")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public FieldAddChoicesInput(string ticket, string dbid, int fid, string[] choices)
			: base("API_FieldAddChoices", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, fid={1}, choices={2}", dbid, fid, choices);

			this.fid = fid;
			this.choices = choices;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class FieldAddChoicesOutput : CommonApiOutput
	{
		public int fid;
		public string fname;
		public int numadded;

		public FieldAddChoicesOutput()
		{
		}
	}

	#endregion

	#region FieldRemoveChoices

	[XmlRoot("qdbapi")]
	public class FieldRemoveChoicesInput : CommonApiInput
	{
		public int fid;

		[XmlElement("choice")]
		public string[] choices;

		public FieldRemoveChoicesInput()
			: base("API_FieldRemoveChoices")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public FieldRemoveChoicesInput(string ticket, string dbid, int fid, string[] choices)
			: base("API_FieldRemoveChoices", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, fid={1}, choices={2}", dbid, fid, choices);

			this.fid = fid;
			this.choices = choices;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class FieldRemoveChoicesOutput : CommonApiOutput
	{
		public int fid;
		public string fname;
		public int numremoved;

		public FieldRemoveChoicesOutput()
		{
		}
	}

	#endregion

	#region GenAddRecordForm

	[XmlRoot("qdbapi")]
	public class GenAddRecordFormInput : CommonApiInput
	{
		/// <summary>
		/// Each FidAndValue is written as a repeated field element directly under the root.
		/// </summary>
		[XmlElement("field")]
		public FidAndValue[] fvlist;

		public GenAddRecordFormInput()
			: base("API_GenAddRecordForm")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public GenAddRecordFormInput(string ticket, string dbid, FidAndValue[] fvlist)
			: base("API_GenAddRecordForm", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, fvlist={1}", dbid, fvlist);

			this.fvlist = fvlist;

			CoreTraceSource.Instance.Exit();
		}
	}

	#endregion

	#region GenResultsTable

	[XmlRoot("qdbapi")]
	public class GenResultsTableInput : QueryInput
	{
		public string clist;
		public string slist;
		public string jht;
		public string jsa;
		public string options;

		public GenResultsTableInput()
			: base("API_GenResultsTable")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public GenResultsTableInput(string ticket, string dbid, string query, int[] clist, int[] slist, bool jht, bool jsa, GenResultTableOptions options)
			: base("API_GenResultsTable", ticket, dbid, query)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, query={1}, clist={2}, slist={3}, jht={4}, jsa={5}, options={6}", dbid, query, clist, slist, jht, jsa, options);

			// A null array leaves the string null, and XmlSerializer then omits the element;
			// otherwise IDList supplies the string form of the ids.
			this.clist = clist != null ? new IDList(clist).ToString() : null;
			this.slist = slist != null ? new IDList(slist).ToString() : null;
			// False becomes null rather than "0", so the flag element appears only when it is
			// true.
			this.jht = jht ? "1" : null;
			this.jsa = jsa ? "1" : null;
			// Enum.ToString joins the set flags with ", ", which is turned into dots, and
			// underscores become hyphens; for example, ned | sortorder_A gives "ned, sortorder_A"
			// and then "ned.sortorder-A". The enum has no zero member, so a value with no flags
			// set gives "0".
			this.options = options.ToString().Replace(", ", ".").Replace("_", "-");

			CoreTraceSource.Instance.Exit();
		}
	}

	#endregion

	#region GetDBInfo

	[XmlRoot("qdbapi")]
	public class GetDBInfoInput : CommonApiInput
	{
		public GetDBInfoInput()
			: base("API_GetDBInfo")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public GetDBInfoInput(string ticket, string dbid)
			: base("API_GetDBInfo", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}", dbid);
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class GetDBInfoOutput : CommonApiOutput
	{
		public string lastRecModTime;
		public string lastModifiedTime;
		public string createdTime;
		public string lastAccessTime;
		public int numRecords;
		public int mgrID;
		public string mgrName;

		public GetDBInfoOutput()
		{
		}
	}

	#endregion

	#region GetNumRecords

	[XmlRoot("qdbapi")]
	public class GetNumRecordsInput : CommonApiInput
	{
		public GetNumRecordsInput()
			: base("API_GetNumRecords")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public GetNumRecordsInput(string ticket, string dbid)
			: base("API_GetNumRecords", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}", dbid);
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class GetNumRecordsOutput : CommonApiOutput
	{
		public int num_records;

		public GetNumRecordsOutput()
		{
		}
	}

	#endregion

	#region GetRecordAsHTML

	[XmlRoot("qdbapi")]
	public class GetRecordAsHTMLInput : CommonApiInput
	{
		public int rid;
		public string jht;

		public GetRecordAsHTMLInput()
			: base("API_GetRecordAsHTML")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public GetRecordAsHTMLInput(string ticket, string dbid, int rid, bool jht)
			: base("API_GetRecordAsHTML", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, rid={1}, jht={2}", dbid, rid, jht);

			this.rid = rid;
			// As with jht for results tables, a false value leaves the element out.
			this.jht = jht ? "1" : null;

			CoreTraceSource.Instance.Exit();
		}
	}

	#endregion

	#region GetRecordInfo

	[XmlRoot("qdbapi")]
	public class GetRecordInfoInput : CommonApiInput
	{
		public int rid;

		public GetRecordInfoInput()
			: base("API_GetRecordInfo")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public GetRecordInfoInput(string ticket, string dbid, int rid)
			: base("API_GetRecordInfo", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, rid={1}", dbid, rid);

			this.rid = rid;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class GetRecordInfoOutput : CommonApiOutput
	{
		public int rid;
		public int num_fields;
		public long update_id;

		/// <summary>
		/// Each repeated field element in the response is read as a FieldData and added to this
		/// ArrayList, so every item can be cast to FieldData.
		/// </summary>
		[XmlElement("field", typeof(FieldData))]
		public ArrayList field_data_list;

		public GetRecordInfoOutput()
		{
		}
	}

	#endregion

	#region GetSchema

	[XmlRoot("qdbapi")]
	public class GetSchemaInput : CommonApiInput
	{
		public GetSchemaInput()
			: base("API_GetSchema")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public GetSchemaInput(string ticket, string dbid)
			: base("API_GetSchema", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}", dbid);
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class GetSchemaOutput : CommonApiOutput
	{
		/// <summary>
		/// The table element of the response is read into one TableStructured object.
		/// </summary>
		[XmlElement("table")]
		public TableStructured tableStructured;

		public GetSchemaOutput()
		{
		}
	}

	#endregion

	#region GrantedDBs

	[XmlRoot("qdbapi")]
	public class GrantedDBsInput : CommonApiInput
	{
		public GrantedDBsInput()
			: base("API_GrantedDBs")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public GrantedDBsInput(string ticket)
			: base("API_GrantedDBs", ticket)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons");
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class GrantedDBsOutput : CommonApiOutput
	{
		/// <summary>
		/// The databases element is read as a whole into a DBInfoCollection.
		/// </summary>
		[XmlElement("databases")]
		public DBInfoCollection dbInfoCollection;

		public GrantedDBsOutput()
		{
		}
	}

	#endregion

	#region ImportFromCSV

	[XmlRoot("qdbapi")]
	public class ImportFromCSVInput : CommonApiInput
	{
		/// <summary>
		/// The serializer skips this CSV text because it has to travel inside a CDATA section,
		/// which ToXml adds by hand.
		/// </summary>
		[XmlIgnore]
		string records_csv;
		public string clist;
		public string skipfirst;

		public ImportFromCSVInput()
			: base("API_ImportFromCSV")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public ImportFromCSVInput(string ticket, string dbid, string records_csv, int[] clist, bool skipfirst)
			: base("API_ImportFromCSV", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, records_csv={1}, clist={2}, skipfirst={3}", dbid, records_csv, clist, skipfirst);

			// If the caller already wrapped the text in CDATA markers, they are removed here so
			// that ToXml does not nest one CDATA section inside another. For example,
			// "<![CDATA[1,a]]>" becomes "1,a". Only the prefix is tested, and the last three
			// characters are then dropped as the closing marker. A null records_csv throws at
			// StartsWith.
			string cDataStart = "<![CDATA[";
			string cDataEnd = "]]>";
			if (records_csv.StartsWith(cDataStart))
			{
				records_csv = records_csv.Remove(0, cDataStart.Length);
				records_csv = records_csv.Substring(0, records_csv.Length - cDataEnd.Length);
			}

			this.records_csv = records_csv;
			this.clist = clist != null ? new IDList(clist).ToString() : null;
			this.skipfirst = skipfirst ? "1" : null;

			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Serializes the public fields, loads the result into an XmlDocument, and adds the CSV
		/// text as CDATA so that commas, quotes and angle brackets pass through without escaping.
		/// The records_csv field appears only in this method's output and not in plain
		/// serialization of the object.
		/// </summary>
		public string ToXml()
		{
			CoreTraceSource.Instance.Enter();
			string result = QuickBaseClient.ConvertObjectToXml(this, true);
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.LoadXml(result);
			// Add a tag to contain the cdata.
			System.Xml.XmlElement newElement = document.CreateElement("records_csv");
			// Inserting before the first child places records_csv ahead of every serialized
			// element inside the root.
			document.DocumentElement.InsertBefore(newElement, document.DocumentElement.FirstChild);
			System.Xml.XmlCDataSection cdata = document.CreateCDataSection(records_csv);
			newElement.AppendChild(cdata);
			CoreTraceSource.Instance.ExitReturn(document.OuterXml);
			return document.OuterXml;
		}
	}

	[XmlRoot("qdbapi")]
	public class ImportFromCSVOutput : CommonApiOutput
	{
		public int num_recs_added;
		public int num_recs_input;
		public int num_recs_updated;

		/// <summary>
		/// The array is read as a rids wrapper element that contains repeated rid items.
		/// </summary>
		[XmlArray("rids")]
		[XmlArrayItem("rid")]
		public int[] rids;

		public ImportFromCSVOutput()
		{
		}
	}

	#endregion

	#region PurgeRecords

	[XmlRoot("qdbapi")]
	public class PurgeRecordsInput : QueryInput
	{
		public PurgeRecordsInput()
			: base("API_PurgeRecords")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public PurgeRecordsInput(string ticket, string dbid, string query)
			: base("API_PurgeRecords", ticket, dbid, query)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, query={1}", dbid, query);
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class PurgeRecordsOutput : CommonApiOutput
	{
		public int num_records_deleted;

		public PurgeRecordsOutput()
		{
		}
	}

	#endregion

	#region SetFieldProperties

	/// <summary>
	/// In SetFieldPropertiesInput.ToXml, name becomes an element name and theValue becomes that
	/// element's text. The name must therefore be a valid XML name, or CreateElement throws.
	/// </summary>
	public class NameValuePair
	{
		public string name;
		public string theValue;

		public NameValuePair()
		{
		}

		public NameValuePair(string name, string theValue)
		{
			this.name = name;
			this.theValue = theValue;
		}
	}

	[XmlRoot("qdbapi")]
	public class SetFieldPropertiesInput : CommonApiInput
	{
		/// <summary>
		/// Each pair must become an element named after the property, which attributes cannot
		/// express, so the serializer skips this array and ToXml writes it.
		/// </summary>
		[XmlIgnore]
		public NameValuePair[] properties;
		public int fid;

		public SetFieldPropertiesInput()
			: base("API_SetFieldProperties")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public SetFieldPropertiesInput(string ticket, string dbid, NameValuePair[] properties, int fid)
			: base("API_SetFieldProperties", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, properties={1}, fid={2}", dbid, properties, fid);

			this.properties = properties;
			this.fid = fid;

			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Appends one element per property after the serialized fields; for example, the pair
		/// ("label", "Total") adds &lt;label&gt;Total&lt;/label&gt; as the root's last child.
		/// InnerText escapes any markup characters in the value. A null properties array throws at
		/// Length, and an empty array adds nothing.
		/// </summary>
		public string ToXml()
		{
			string result = QuickBaseClient.ConvertObjectToXml(this, true);
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.LoadXml(result);
			for (int i = 0; i < properties.Length; i++)
			{
				System.Xml.XmlElement element = document.CreateElement(properties[i].name);
				element.InnerText = properties[i].theValue;
				document.DocumentElement.AppendChild(element);
			}
			return document.OuterXml;
		}
	}

	[XmlRoot("qdbapi")]
	public class SetFieldPropertiesOutput : CommonApiOutput
	{
		public int fid;
		public string fname;

		public SetFieldPropertiesOutput()
		{
		}
	}

	#endregion

	#endregion 3.1
}
