/*
 * Defines the XML-serializable request and response shapes for a remote database API, plus helpers
 * that convert values for it. Each request class derives from CommonApiInput, fixes its action
 * name in the constructor and serializes under a qdbapi root. Action and dbid are excluded from
 * the XML body, while fields such as ticket and the per-call parameters become child elements.
 * Response classes derive from CommonApiOutput, whose error fields QuickBaseException copies.
 * Field values pass through QuickBaseClient.ConvertDotNetObjectToQuickBaseString, or are
 * Base64-encoded when they are file attachments.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Text;
using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Transport.QuickBase {

	#region Exceptions

	/// <summary>
	/// Copies the error fields of a response so callers can inspect the code and detail after
	/// catching it. The message joins errtext and errdetail with ". ", so "Bad request" and "rid
	/// missing" give "Bad request. rid missing".
	/// </summary>
	internal class QuickBaseException : Exception
	{
		public string action;
		public int errcode;
		public string errtext;
		public string errdetail;

		public QuickBaseException(CommonApiOutput commonApiOutput) : base(commonApiOutput.errtext + ". " + commonApiOutput.errdetail)
		{
			action		= commonApiOutput.action;
			errcode		= commonApiOutput.errcode;
			errtext		= commonApiOutput.errtext;
			errdetail	= commonApiOutput.errdetail;
		}
	} 

	#endregion //Exceptions

	#region Shared Data Types

	internal class TableMetaData
	{
		/// <summary>
		/// XmlAnyElement gathers every child element that no other member maps, which here is all
		/// of them, so any metadata name can be looked up without a fixed schema.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] metaDataElements;

		/// <summary>
		/// Scans the captured elements in order and returns the InnerText of the first one whose
		/// name matches, ignoring case, or null when none matches. The array must have been filled
		/// by deserialization before this is called.
		/// </summary>
		public object GetMetaDataElementValueByName(string name)
		{
			CoreTraceSource.Instance.Enter();

			foreach(XmlElement element in metaDataElements)
			{
				if (String.Compare(name, element.Name, /*ignoreCase*/true) == 0)
				{
					return element.InnerText;
				}
			}

			CoreTraceSource.Instance.Exit();
			return null;
		}
	}

	internal class DatabaseInfo
	{
		public string name;
		public string desc;
	}

	internal class DBInfo
	{
		public string dbname;
		public string dbid;
	}

	internal class ChildDatabaseIDList
	{
		[XmlAnyElement]
		public XmlElement[] databaseNameAndID;
	}

	internal class VariableList
	{
		[XmlAnyElement]
		public XmlElement[] variable;
	}

	/// <summary>
	/// Keeps a field definition's attributes and child elements raw, so the lookups below work for
	/// whatever names the response carries.
	/// </summary>
	internal class Field
	{
		[XmlAnyAttribute]
		public XmlAttribute[] attributes;
		[XmlAnyElement]
		public XmlElement[] elements;

		/// <summary>
		/// Returns the InnerText of the first attribute whose name matches, ignoring case, or null
		/// when none matches. A caller cannot tell an absent attribute from a null result.
		/// </summary>
		public string GetAttributeValueByName(string name)
		{
			CoreTraceSource.Instance.Enter();

			foreach (XmlAttribute attribute in attributes)
			{
				if (String.Compare(name, attribute.Name, true) == 0)
				{
					return attribute.InnerText;
				}
			}

			CoreTraceSource.Instance.Exit();
			return null;
		}

		/// <summary>
		/// Works like GetAttributeValueByName, but searches the captured child elements.
		/// </summary>
		public string GetElementValueByName(string name)
		{
			CoreTraceSource.Instance.Enter();

			foreach (XmlElement element in elements)
			{
				if (String.Compare(name, element.Name, true) == 0)
				{
					return element.InnerText;
				}
			}

			CoreTraceSource.Instance.Exit();
			return null;
		}
	}

	#endregion //Shared Data Types

	#region QuickBase Get Types

	/// <summary>
	/// Pairs a file name with raw bytes, which the FieldNameAndValue and FidAndValue constructors
	/// later turn into Base64 text.
	/// </summary>
	internal class FileAttachment
	{
		public string filename;
		public byte[] contents;

		public FileAttachment(string filename, byte[] contents)
		{
			CoreTraceSource.Instance.Enter("filename={0}", filename);

			this.filename = filename;
			this.contents = contents;

			CoreTraceSource.Instance.Exit();
		}

		public FileAttachment(string filename, string contents)
		{
			CoreTraceSource.Instance.Enter("filename={0}", filename);

			this.filename = filename;
			// Encoding.Unicode is UTF-16 little-endian, two bytes per character, so "ab" becomes 4
			// bytes. A null string stays null and is not turned into an empty array.
			if (contents != null) this.contents = System.Text.Encoding.Unicode.GetBytes(contents);
			else this.contents = null;

			CoreTraceSource.Instance.Exit();
		}
	}

	/// <summary>
	/// Serializes as an element with name and filename attributes and the value as text content.
	/// AddRecordInput sends these as its repeated field elements, keyed by field name.
	/// </summary>
	internal class FieldNameAndValue
	{
		[XmlAttribute("name")] 
		public string name;
		[XmlAttribute("filename")] 
		public string filename;
		[XmlText] 
		public string value;

		public FieldNameAndValue()
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// A FileAttachment value is stored as a file name plus Base64 text. Any other value is
		/// turned into a string by the client converter, and filename stays null.
		/// </summary>
		public FieldNameAndValue(string name, object value)
		{
			CoreTraceSource.Instance.Enter();

			this.name = name;
			if (value is FileAttachment)
			{
				SetFileAttachment((FileAttachment)value);
			}
			else
			{
				this.value = QuickBaseClient.ConvertDotNetObjectToQuickBaseString(value);
			}

			CoreTraceSource.Instance.Exit();
		}

		public FieldNameAndValue(string name, string filename, byte[] fileContents)
		{
			CoreTraceSource.Instance.Enter("name={0}, filename={1}", name, filename);

			this.name = name;
			SetFileAttachment(new FileAttachment(filename, fileContents));

			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Base64-encodes the bytes, so {1, 2, 3} becomes "AQID". Null contents leave value null,
		/// and XmlSerializer then writes no text for it.
		/// </summary>
		private void SetFileAttachment(FileAttachment fileAttachment)
		{
			CoreTraceSource.Instance.Enter();
			filename = fileAttachment.filename;
			if (fileAttachment.contents != null) value = Convert.ToBase64String(fileAttachment.contents);
			else value = null;
			CoreTraceSource.Instance.Exit();
		}
	}

	/// <summary>
	/// Same as FieldNameAndValue, except that the field is identified by its numeric id in a fid
	/// attribute. EditRecordInput uses this form.
	/// </summary>
	internal class FidAndValue
	{
		[XmlAttribute("fid")] 
		public int fid;
		[XmlAttribute("filename")] 
		public string filename;
		[XmlText] 
		public string value;
	
		public FidAndValue()
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public FidAndValue(int fid, object value)
		{
			CoreTraceSource.Instance.Enter();

			this.fid = fid;
			if (value is FileAttachment)
			{
				SetFileAttachment((FileAttachment)value);
			}
			else
			{
				this.value = QuickBaseClient.ConvertDotNetObjectToQuickBaseString(value);
			}

			CoreTraceSource.Instance.Exit();
		}

		public FidAndValue(int fid, string filename, byte[] fileContents)
		{
			CoreTraceSource.Instance.Enter("fid={0}, filename={1}", fid, filename);

			this.fid = fid;
			SetFileAttachment(new FileAttachment(filename, fileContents));

			CoreTraceSource.Instance.Exit();
		}

		private void SetFileAttachment(FileAttachment fileAttachment)
		{
			CoreTraceSource.Instance.Enter();
			filename = fileAttachment.filename;
			if (fileAttachment.contents != null) value = Convert.ToBase64String(fileAttachment.contents);
			else value = null;
			CoreTraceSource.Instance.Exit();
		}

	}

	/// <summary>
	/// A field value as returned in a record: the id comes from the id attribute, the text content
	/// becomes value, and an optional url child element becomes url.
	/// </summary>
	internal class FieldIDAndValue
	{
		[XmlAttribute("id")]
		public int id;
		[XmlText]
		public string value;
		[XmlElement]
		public string url;
	}

	/// <summary>
	/// Carries no serialization attributes, so it is not part of the request or response XML. It
	/// holds a field value in several forms side by side.
	/// </summary>
	internal class FieldData
	{
		public int fid;
		public string name;
		public string type;
		public string value;
		public object valueAsObject;
		public string printable;
	}

	internal class XmlRecord
	{
		[XmlAnyElement]
		public XmlElement[] fields;
	}

	/// <summary>
	/// Collects every repeated f element of a record into fieldIDAndValues, in document order.
	/// </summary>
	internal class Record
	{
		[XmlElement("f")]
		public FieldIDAndValue[] fieldIDAndValues;
	}

	internal class FieldCollection
	{
		[XmlElement("field", typeof(Field))]
		public Field[] fields;
	}

	internal class Variable 
	{
		[XmlAttribute]
		public string name;
		[XmlText]
		public string value;
	}

	internal class VariableCollection
	{
		[XmlElement("var", typeof(Variable))]
		public Variable[] variables;
	}

	internal class ChildDatabaseID
	{
		[XmlAttribute]
		public string name;
		[XmlText]
		public string value;
	}

	internal class ChildDatabaseIDCollection
	{
		[XmlElement("chdbid", typeof(ChildDatabaseID))]
		public ChildDatabaseID[] childDatabaseIDs;
	}

	internal class RecordCollection
	{
		[XmlElement("record", typeof(Record))]
		public Record[] records;
	}

	internal class DBInfoCollection
	{
		[XmlElement("dbinfo", typeof(DBInfo))]
		public DBInfo[] databases;
	}

	/// <summary>
	/// Maps the structured table response: the original element becomes tableMetaData, and the
	/// variables, chdbids, fields and records elements become their collections.
	/// </summary>
	internal class TableStructured
	{
		public string name;
		public string desc;
		[XmlElement("original")]
		public TableMetaData tableMetaData;
		public string lastuserid;
		[XmlElement("variables")]
		public VariableCollection variableCollection;
		[XmlElement("chdbids")]
		public ChildDatabaseIDCollection childDatabaseIDCollection;
		[XmlElement("fields")]
		public FieldCollection fieldCollection;
		[XmlElement("records")]
		public RecordCollection recordCollection;
	}

	/// <summary>
	/// Formats an id array as the dot-separated text used by the clist and slist parameters.
	/// </summary>
	internal class IDList
	{
		private int[] idList;

		public IDList(int[] idList)
		{
			CoreTraceSource.Instance.Enter();
			this.idList = idList;
			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Joins the ids with "." and adds no trailing dot, so {3, 6, 7} gives "3.6.7", {5} gives
		/// "5" and an empty array gives an empty string. A null array would throw at Length, which
		/// is why DoQueryInput only builds this for non-null lists.
		/// </summary>
		public override string ToString()
		{
			string idListAsString = String.Empty;
			for (int i = 0; i < idList.Length; i++)
			{
				idListAsString += idList[i];
				if (i < (idList.Length - 1)) idListAsString += ".";
			}

			return idListAsString;
		}
	}

	#endregion //QuickBase Get Types

	#region Common API Objects

	/// <summary>
	/// Base for every request. XmlSerializer skips null string fields, so only the credentials or
	/// ticket that were set appear in the request body.
	/// </summary>
	internal class CommonApiInput
	{
		/// <summary>
		/// Excluded from the XML body, so the action has to be supplied to the server through some
		/// other channel.
		/// </summary>
		[XmlIgnore]
		public string action;
		[XmlIgnore]
		public string dbid;
		public string username;
		public string password;
		public string ticket;
		public string udata;
		public string rdr;

		public CommonApiInput()
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Pass in the method name for the <paramref name="action"/>.
		/// </summary>
		/// <param name="action"></param>
		public CommonApiInput(string action)
		{
			CoreTraceSource.Instance.Enter();
			this.action = action;
			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Constructor for methods that require a <paramref name="ticket"/>.
		/// </summary>
		/// <param name="action"></param>
		/// <param name="ticket"></param>
		public CommonApiInput(string action, string ticket) : this(action)
		{
			// Chains to the single-argument constructor, which traces its own Enter and Exit, so
			// one construction logs nested trace pairs.
			CoreTraceSource.Instance.Enter("action={0}, ticket information hidden for security reasons", action);
			this.ticket = ticket;
			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Constructor for methods that require a <paramref name="ticket"/> and a <paramref name="dbid"/>.
		/// </summary>
		/// <param name="action"></param>
		/// <param name="ticket"></param>
		/// <param name="dbid"></param>
		public CommonApiInput(string action, string ticket, string dbid) : this(action, ticket)
		{
			CoreTraceSource.Instance.Enter("action={0}, ticket information hidden for security reasons, dbid={1}", action, dbid);
			this.dbid = dbid;
			CoreTraceSource.Instance.Exit();
		}
	}

	internal class CommonApiOutput
	{
		public string action;
		public int errcode;
		public string errtext;
		public string errdetail;
	}

	#endregion //Common API Objects

	#region QueryInput

	/// <summary>
	/// Adds the three ways a query can be named. The four-argument constructor sets exactly one of
	/// query, qid or qname.
	/// </summary>
	internal class QueryInput : CommonApiInput
	{
		public string query;
		public string qid;
		public string qname;

		public QueryInput()
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public QueryInput(string action) : base(action)
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		public QueryInput(string action, string ticket, string dbid, string query) : base(action, ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("action={0}, ticket information hidden for security reasons, dbid={1}, query={2}", action, dbid, query);

			// Text wrapped in braces is sent as a literal query, so "{...}" fills query. The
			// single & evaluates both checks, and a null query throws on StartsWith.
			if  (query.StartsWith("{") & query.EndsWith("}"))
			{
				this.query = query;
			} 
			else
			{
				int qidVal;

				// Digit-only text is treated as a numeric query id, so "12" sets qid. Anything
				// else, such as "Open items", is sent as a query name.
				if (ConvertToInteger(query, out qidVal))
				{
					// Re-formatting the parsed number drops leading zeros, so "007" is sent as qid
					// "7".
					qid = qidVal.ToString();
				}
				else
				{
					qname = query;
				}
			}
			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Accepts only non-empty text made entirely of Char.IsDigit characters, so signs, spaces
		/// and decimal points fail and set -1. A digit string above 2147483647 makes Int32.Parse
		/// throw OverflowException.
		/// </summary>
		private bool ConvertToInteger(string str, out int intValue)
		{
			if (str.Length <= 0)
			{
				intValue = -1;
				return false;
			}

			foreach (char c in str)
			{
				if (!Char.IsDigit(c))
				{
					intValue = -1;
					return false;
				}
			}

			intValue = Int32.Parse(str);
			return true;
		}
	}

	#endregion //QueryInput

	#region Authenticate

	/// <summary>
	/// The XmlRoot makes the serialized request start at a qdbapi element. Username and password
	/// are the only members set here, and ticket and dbid stay null.
	/// </summary>
	[XmlRoot("qdbapi")]
	internal class AuthenticateInput : CommonApiInput
	{
		public AuthenticateInput() : base("API_Authenticate")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		public AuthenticateInput(string username, string password) : base("API_Authenticate")
		{
			CoreTraceSource.Instance.Enter("username and password hidden for security reasons");

			this.username = username;
			this.password = password;

			CoreTraceSource.Instance.Exit();
		}
	} 

	[XmlRoot("qdbapi")]
	internal class AuthenticateOutput : CommonApiOutput
	{
		/// <summary>
		/// The ticket issued on a successful login is what the ticket-taking constructors of the
		/// other requests expect.
		/// </summary>
		public string ticket;
		public string userid;
	}

	#endregion //Authenticate

	#region SignOut

	[XmlRoot("qdbapi")]
	internal class SignOutInput : CommonApiInput
	{
		public SignOutInput() : base("API_SignOut")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	internal class SignOutOutput : CommonApiOutput
	{

	}

	#endregion //SignOut

	#region FindDBByName

	[XmlRoot("qdbapi")]
	internal class FindDBByNameInput : CommonApiInput
	{
		public string dbname;

		public FindDBByNameInput() : base("API_FindDBByName")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		/// <summary>
		/// Uses the ticket-only base constructor because the lookup is by name, so dbid stays null.
		/// </summary>
		public FindDBByNameInput(string ticket, string dbname) : base("API_FindDBByName", ticket)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbname={0}", dbname);
			this.dbname = dbname;
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	internal class FindDBByNameOutput : CommonApiOutput
	{
		/// <summary>
		/// Collects every repeated dbid element, since one name can match more than one database.
		/// </summary>
		[XmlElement("dbid")]
		public string[] dbidlist;
		public string dbname;
	}

	#endregion //FindDBByName

	#region DoQuery

	[XmlRoot("qdbapi")]
	internal class DoQueryInput : QueryInput
	{
		public string clist;
		public string slist;
		public string fmt;
		public string options;
		public string xsl;

		public DoQueryInput() : base("API_DoQuery")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		/// <summary>
		/// Null column or sort lists stay null and are left out of the XML. Non-null lists become
		/// dotted id strings through IDList. The format is the enum member name, lowercased.
		/// </summary>
		public DoQueryInput(string ticket, string dbid, string query, int[] clist, int[] slist, QueryOutputFormat queryOutputFormat, string options) : base("API_DoQuery", ticket, dbid, query)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, query={1}, clist={2}, slist={3}, queryOutputFormat={4}, options={5}", dbid, query, clist, slist, queryOutputFormat, options);

			this.clist = (clist != null) ? new IDList(clist).ToString() : null;
			this.slist = (slist != null) ? new IDList(slist).ToString() : null;
			this.fmt = queryOutputFormat.ToString().ToLower();
			this.options = options;

			CoreTraceSource.Instance.Exit();
		}
	}

	/// <summary>
	/// The flat response form lists records directly under the root.
	/// </summary>
	[XmlRoot("qdbapi")]
	internal class DoQueryOutputFlat : CommonApiOutput
	{
		public DatabaseInfo dbinfo;
		public VariableList variables;
		public ChildDatabaseIDList chdbids;
		[XmlElement("record")]
		public Record[] records;
	}

	/// <summary>
	/// The structured response form nests everything under a single table element.
	/// </summary>
	[XmlRoot("qdbapi")]
	internal class DoQueryOutputStructured : CommonApiOutput
	{
		[XmlElement("table")]
		public TableStructured tableStructured;
	}

	#endregion //DoQuery

	#region AddRecord

	[XmlRoot("qdbapi")]
	internal class AddRecordInput : CommonApiInput
	{
		[XmlElement("field")]
		public FieldNameAndValue[] fvlist;
		public string disprec;
		public string fform;
		public string ignoreError;

		public AddRecordInput() : base("API_AddRecord")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		/// <summary>
		/// ignoreError is sent as "1" when true. When false it stays null, so the element is left
		/// out rather than sent as "0".
		/// </summary>
		public AddRecordInput(string ticket, string dbid, FieldNameAndValue[] fvlist, bool ignoreError) : base("API_AddRecord", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, fvlist={1}, ignoreError={2}", dbid, fvlist, ignoreError);

			this.fvlist = fvlist;
			this.ignoreError = ignoreError ? "1" : null;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	internal class AddRecordOutput : CommonApiOutput
	{
		public int rid;
	}

	#endregion //AddRecord

	#region EditRecord

	[XmlRoot("qdbapi")]
	internal class EditRecordInput : CommonApiInput
	{
		public int rid;
		[XmlElement("field")]
		public FidAndValue[] fvlist;
		public string disprec;
		public string fform;
		public string ignoreError;
		public string update_id;

		public EditRecordInput() : base("API_EditRecord")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		public EditRecordInput(string ticket, string dbid, int recordid, FidAndValue[] fvlist, bool ignoreError, long update_id) : base("API_EditRecord", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, recordid={1}, fvlist={2}, ignoreError={3}, update_id={4}", dbid, recordid, fvlist, ignoreError, update_id);

			this.rid = recordid;
			this.fvlist = fvlist;
			this.ignoreError = ignoreError ? "1" : null;
			// An update_id of 0 means none, so it is left null and omitted. Any other value is
			// sent as text, so 42 becomes "42".
			this.update_id = (update_id != 0) ? update_id.ToString() : null;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	internal class EditRecordOutput : CommonApiOutput
	{
		public int num_fields_changed;
		/// <summary>
		/// The update_id returned here can be passed to the next EditRecordInput.
		/// </summary>
		public long update_id;
	}

	#endregion //EditRecord

	#region AddField

	[XmlRoot("qdbapi")]
	internal class AddFieldInput : CommonApiInput
	{
		public string label;
		public string type;
		public string mode;

		public AddFieldInput() : base("API_AddField")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		public AddFieldInput(string ticket, string dbid, string label, string type, string mode) : base("API_AddField", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, label={1}, type={2}, mode={3}", dbid, label, type, mode);

			this.label = label;
			this.type = type;
			this.mode = mode;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	internal class AddFieldOutput : CommonApiOutput
	{
		public int fid;
		public string label;
	}

	#endregion //AddField

	#region DeleteField

	[XmlRoot("qdbapi")]
	internal class DeleteFieldInput : CommonApiInput
	{
		public int fid;

		public DeleteFieldInput() : base("API_DeleteField")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		public DeleteFieldInput(string ticket, string dbid, int fid) : base("API_DeleteField", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, fid={1}", dbid, fid);

			this.fid = fid;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	internal class DeleteFieldOutput : CommonApiOutput
	{
	}

	#endregion //DeleteField

	#region DeleteRecord

	[XmlRoot("qdbapi")]
	internal class DeleteRecordInput : CommonApiInput
	{
		public int rid;

		public DeleteRecordInput() : base("API_DeleteRecord")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		public DeleteRecordInput(string ticket, string dbid, int rid) : base("API_DeleteRecord", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, rid={1}", dbid, rid);

			this.rid = rid;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	internal class DeleteRecordOutput : CommonApiOutput
	{
	}

	#endregion //DeleteRecord

	#region ChangePermission

	/// <summary>
	/// The four permission flags are bool, so XmlSerializer writes them as "true" or "false". An
	/// unset flag is still sent as "false".
	/// </summary>
	[XmlRoot("qdbapi")]
	internal class ChangePermissionInput : CommonApiInput
	{
		public string uname;
		public string view;
		public string modify;
		public bool create;
		public bool delete;
		public bool saveviews;
		public bool admin;

		public ChangePermissionInput() : base("API_ChangePermission")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		public ChangePermissionInput(string ticket, string dbid, string uname, string view, string modify, bool create, bool delete, bool saveviews, bool admin) : base("API_ChangePermission", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, uname={1}, view={2}, modify={3}, create={4}, delete={5}, saveviews={6}, admin={7}", dbid, uname, view, modify, create, delete, saveviews, admin);

			this.uname = uname;
			this.view = view;
			this.modify = modify;
			this.create = create;
			this.delete = delete;
			this.saveviews = saveviews;
			this.admin = admin;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	internal class ChangePermissionOutput : CommonApiOutput
	{
		public string username;
		public string view;
		public string modify;
		public bool create;
		public bool delete;
		public bool saveviews;
		public bool admin;
	}

	#endregion //ChangePermission

	#region ChangeRecordOwner

	[XmlRoot("qdbapi")]
	internal class ChangeRecordOwnerInput : CommonApiInput
	{
		public int rid;
		public string newowner;

		public ChangeRecordOwnerInput() : base("API_ChangeRecordOwner")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		public ChangeRecordOwnerInput(string ticket, string dbid, int rid, string newowner) : base("API_ChangeRecordOwner", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, rid={1}, newowner={2}", dbid, rid, newowner);

			this.rid = rid;
			this.newowner = newowner;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	internal class ChangeRecordOwnerOutput : CommonApiOutput
	{
	}

	#endregion //ChangeRecordOwner

	#region CreateDatabase

	[XmlRoot("qdbapi")]
	internal class CreateDatabaseInput : CommonApiInput
	{
		public string dbname;
		public string dbdesc;

		public CreateDatabaseInput() : base("API_CreateDatabase")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		/// <summary>
		/// A new database has no id yet, so only the ticket-taking base constructor is used.
		/// </summary>
		public CreateDatabaseInput(string ticket, string dbname, string dbdesc) : base("API_CreateDatabase", ticket)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbname={0}, dbdesc={1}", dbname, dbdesc);

			this.dbname = dbname;
			this.dbdesc = dbdesc;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	internal class CreateDatabaseOutput : CommonApiOutput
	{
		public string dbid;
	}

	#endregion //CreateDatabase

	#region DeleteDatabase

	/// <summary>
	/// Carries no parameters of its own. The target comes from the dbid stored by the base
	/// constructor.
	/// </summary>
	[XmlRoot("qdbapi")]
	internal class DeleteDatabaseInput : CommonApiInput
	{
		public DeleteDatabaseInput() : base("API_DeleteDatabase")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
		public DeleteDatabaseInput(string ticket, string dbid) : base("API_DeleteDatabase", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}", dbid);
			CoreTraceSource.Instance.Exit();
		}
	}

	#endregion //DeleteDatabase

}
