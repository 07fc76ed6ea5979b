using System;
using System.Text;
using System.Xml.Serialization;
using Intuit.Jalrato.Map.Core.Tracing;
using Intuit.QuickBase.Util;

/// What is the reason for declaring all the objects that appear in the QuickBase
/// XML structure? The reason is that we can exploit the XMLSerializer class in .NET
/// to do all sorts of serialization and deserialization of QuickBase DBAPI probably
/// pretty efficiently.

/// To use this file with the XMLSerializer, simply use the XMLSerializer class
/// commonly found in .NET like this:
///
/// <code>
/// XmlSerializer serializer = new XmlSerializer(typeof(...));
/// serializer.Serialize(writer, object-to-serialize);
/// </code>

/// The rules that govern the serialization are not simple. There are lots and lots
/// of attributes that can attach to the serializer to explain how exactly to
/// serialize the object. I will not go over all the rules here but suffice to say
/// that they are detailed in the MSDN under the Platform SDK in the XML Classes and
/// Schema Portion.


namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	public class QuickBaseException : Exception
	{
		public string action;
		public int errcode;
		public string errtext;
		public string errdetail;

		/// <summary>
		/// The message joins errtext and errdetail with ". ", so a reply with errtext "No such
		/// record" and empty errdetail reads "No such record. ". The four reply fields are copied
		/// so callers can inspect them without keeping the output object.
		/// </summary>
		public QuickBaseException(CommonApiOutput commonApiOutput) :
			base(commonApiOutput.errtext + ". " + commonApiOutput.errdetail)
		{
			action = commonApiOutput.action;
			errcode = commonApiOutput.errcode;
			errtext = commonApiOutput.errtext;
			errdetail = commonApiOutput.errdetail;
		}
	}

	//*
	//* These are reusable data structures that are used by the API internally to
	//* account for the different kinds of calls to the API.
	//*

	public class TableMetaData
	{
		[XmlAnyElementAttribute()]
		public System.Xml.XmlElement[] metaDataElements;

		public object GetMetaDataElementValueByName(string name)
		{
			Tracing.CoreTraceSource.Instance.Enter();

			// Returns the inner text of the first element whose name matches without regard to
			// case. If metaDataElements is null, which happens when the reply had no child
			// elements, the loop throws.
			foreach (System.Xml.XmlElement element in this.metaDataElements)
			{
				// On a match the method returns before the trace Exit call, so Enter and Exit are
				// only paired when nothing is found.
				if (string.Compare(name, element.Name, true) == 0)
					return element.InnerText;
			}

			Tracing.CoreTraceSource.Instance.Exit();
			return null;
		}
	}

	public class DatabaseInfo
	{
		public string name;
		public string desc;
	}

	public class DBInfo
	{
		public string dbname;
		public string dbid;
	}

	public class ChildDatabaseIDList
	{
		[XmlAnyElement()]
		public System.Xml.XmlElement[] databaseNameAndID;
	}

	public class VariableList
	{
		[XmlAnyElement()]
		public System.Xml.XmlElement[] variable;
	}

	public class Field 
	{
		[XmlAnyAttributeAttribute()]
		public System.Xml.XmlAttribute[] attributes;
		[XmlAnyElementAttribute()]
		public System.Xml.XmlElement[] elements;

		public string GetAttributeValueByName(string name)
		{
			Tracing.CoreTraceSource.Instance.Enter();
			
			// Name matching ignores case and the first match wins. A null attributes array, from
			// an element with no extra attributes, throws here.
			foreach (System.Xml.XmlAttribute attribute in this.attributes)
			{
				if (string.Compare(name, attribute.Name, true) == 0)
					return attribute.InnerText;
			}

			Tracing.CoreTraceSource.Instance.Exit();
			return null;
		}

		public string GetElementValueByName(string name)
		{
			Tracing.CoreTraceSource.Instance.Enter();

			// Same case-insensitive first-match rule as for attributes; a null elements array
			// throws.
			foreach (System.Xml.XmlElement element in this.elements)
			{
				if (string.Compare(name, element.Name, true) == 0)
					return element.InnerText;
			}

			Tracing.CoreTraceSource.Instance.Exit();
			return null;
		}
	}

	/// <summary>
	/// This is a wrapper class around raw file contents which can also be converted into
	/// a InlinedFile element which can be an element of a Record.
	/// </summary>
	public class FileAttachment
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
			if (contents != null)
				this.contents = System.Text.Encoding.Unicode.GetBytes(contents);
			else
				this.contents = null;

			CoreTraceSource.Instance.Exit();
		}
	}

	/// <summary>
	/// Represents data about a single field. This instance is a name/value
	/// pair. Even though we know the ID intrinsically (we perform a lookup
	/// whenever a name is provide) we will send only the name in the request
	/// because that is easy for clients to deal with. This could be converted
	/// into a structure that will reduce the parsing done on the server for
	/// better performance. Even String values must be placed within quotes etc.
	/// 
	/// You cannot store a null value in the QuickBase table. Here is how we handle
	/// it.
	/// 
	/// - For updating a record, the caller can provide a null value or have
	///   this field not exist at all. An update with a null or nonexistent value
	///   leaves the value in the database UNCHANGED (thanks, QBase!)
	///   
	/// - When a create has a field that has a null value, we send no value for
	///   that field and QuickBase uses its own defaults for that field.
	///  
	///   So no matter what you try to do, you cannot set a database field to a
	///   null value. You must use an empty string instead.
	/// </summary>

	public class FieldNameAndValue // These are under the record element
	{
		[XmlAttribute("name")]
		public string name;

		[XmlAttribute("filename")]
		public string filename;

		[XmlText()]
		public string value;

		public FieldNameAndValue()
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public FieldNameAndValue(string name, object value)
		{
			CoreTraceSource.Instance.Enter();

			this.name = name;
			//
			// Check if value is a file attachment
			//

			if (value is FileAttachment)
				SetFileAttachment((FileAttachment)value);
			else
				this.value = QuickBaseClient.ConvertDotNetObjectToQuickBaseString(value);

			CoreTraceSource.Instance.Exit();
		}

		public FieldNameAndValue(string name, string filename, byte[] fileContents)
		{
			CoreTraceSource.Instance.Enter("name={0}, filename={1}", name, filename);

			this.name = name;
			SetFileAttachment(new FileAttachment(filename, fileContents));

			CoreTraceSource.Instance.Exit();
		}

		void SetFileAttachment(FileAttachment fileAttachment)
		{
			CoreTraceSource.Instance.Enter();

			this.filename = fileAttachment.filename;
			// Null contents leave value null, so the element carries a filename but no text. Three
			// bytes of contents become four base64 characters.
			if (fileAttachment.contents != null)
				this.value = Convert.ToBase64String(fileAttachment.contents);
			else
				this.value = null;

			CoreTraceSource.Instance.Exit();
		}
	}

	/// <summary>
	/// Represents data about a single field. This instance is a FID/value
	/// pair. Even though we know the FID, we convert it to a name value
	/// pair so that the underlying result set can be more readable.
	/// 
	/// Null values are handled as described in the FieldNameAndValue class.
	/// </summary>

	public class FidAndValue //the fid and the value to populate it with
	{
		[XmlAttribute("fid")]
		public int fid;

		[XmlAttribute("filename")]
		public string filename;

		[XmlText()]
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
			//
			// Check if value is a file attachment
			//

			if (value is FileAttachment)
				SetFileAttachment((FileAttachment)value);
			else
				this.value = QuickBaseClient.ConvertDotNetObjectToQuickBaseString(value);

			CoreTraceSource.Instance.Exit();
		}

		public FidAndValue(int fid, string filename, byte[] fileContents)
		{
			CoreTraceSource.Instance.Enter("fid={0}, filename={1}", fid, filename);

			this.fid = fid;
			SetFileAttachment(new FileAttachment(filename, fileContents));

			CoreTraceSource.Instance.Exit();
		}

		void SetFileAttachment(FileAttachment fileAttachment)
		{
			CoreTraceSource.Instance.Enter();

			this.filename = fileAttachment.filename;
			// Null contents leave value null; otherwise contents are base64 encoded, four
			// characters for every three bytes, rounded up.
			if (fileAttachment.contents != null)
				this.value = Convert.ToBase64String(fileAttachment.contents);
			else
				this.value = null;

			CoreTraceSource.Instance.Exit();
		}
	}

	/// <summary>
	/// Represents a single field returned by the QuickBase API.
	/// </summary>

	public class FieldIDAndValue
	{
		[XmlAttribute("id")]
		public int id;

		[XmlText()]
		public string value;

		//Display either value or url.
		[XmlElement]
		public string url;
	}

	/// <summary>
	/// Represents a single field in a QuickBase record. This contains more attributes
	/// than a simple FieldIDAndValue. It is returned by the API for DoQueryAsObjects.
	/// </summary>

	public class FieldData
	{
		public int fid;
		public string name;
		public string type;
		public string value;
		public object valueAsObject;
		// If "fmt" property set as "raw" in the DoQuery method call then this value can
		// be referred to known how the value will be displayed.
		public string printable;
	}

	/// <summary>
	/// Represents a QuickBase record from the XML structure that QuickBase returns
	/// in the result of an API_DoQuery call.
	/// </summary>

	public class XmlRecord
	{
		[XmlAnyElement()]
		public System.Xml.XmlElement[] fields;
	}

	/// <summary>
	/// Represents a record returned in a query.
	/// </summary>

	public class Record
	{
		/// <summary>
		/// Each f element becomes one field, so the array order follows the order in the reply.
		/// </summary>
		[XmlElement("f")]
		public FieldIDAndValue[] fieldIDAndValues;
	}

	public class FieldCollection
	{
		[XmlElement("field", typeof(Field))]
		public Field[] fields;
	}

	public class Variable
	{
		[XmlAttribute()]
		public string name;

		[XmlText()]
		public string value;
	}

	public class VariableCollection
	{
		[XmlElement("var", typeof(Variable))]
		public Variable[] variables;
	}

	public class ChildDatabaseID
	{
		[XmlAttribute()]
		public string name;

		[XmlText()]
		public string value;
	}

	public class ChildDatabaseIDCollection
	{
		[XmlElement("chdbid", typeof(ChildDatabaseID))]
		public ChildDatabaseID[] childDatabaseIDs;
	}

	public class RecordCollection
	{
		[XmlElement("record", typeof(Record))]
		public Record[] records;
	}

	public class DBInfoCollection
	{
		[XmlElement("dbinfo", typeof(DBInfo))]
		public DBInfo[] databases;
	}

	public class TableStructured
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
	/// Represents a list of IDs
	/// </summary>

	public class IDList
	{
		private int[] idList;

		public IDList(int[] idList)
		{
			CoreTraceSource.Instance.Enter();

			this.idList = idList;

			CoreTraceSource.Instance.Exit();
		}

		public override string ToString()
		{
			string s = string.Empty;
			
			// Produces the period-separated form used for clist and slist, for example {6, 7, 12}
			// becomes "6.7.12". An empty array gives an empty string, and a null array throws.
			for(int i = 0; i < this.idList.Length; i++)
			{
				s += this.idList[i];
				if(i < this.idList.Length - 1)
					s += ".";
			}

			return s;
		}
	}

	//*
	//* These are the data structures for each API call that are serialized as XML
	//* over an HTTP request/response.
	//*

	/// <summary>
	/// Represents the data that is common to all input calls
	/// </summary>

	public class CommonApiInput
	{
		/// <summary>
		/// action and dbid are not serialized into the body, so they must travel by some other
		/// route, such as the request URL.
		/// </summary>
		[XmlIgnore()]
		public string action;

		[XmlIgnore()]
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

		public CommonApiInput(string action)
		{
			CoreTraceSource.Instance.Enter();

			this.action = action;
			
			CoreTraceSource.Instance.Exit();
		}

		public CommonApiInput(string action, string ticket) : this(action)
		{
			// The ticket is left out of the trace text so it never appears in logs.
			CoreTraceSource.Instance.Enter("action={0}, ticket information hidden for security reasons", action);

			this.ticket = ticket;

			CoreTraceSource.Instance.Exit();
		}

		public CommonApiInput(string action, string ticket, string dbid) : this(action, ticket)
		{
			CoreTraceSource.Instance.Enter("action={0}, ticket information hidden for security reasons, dbid={1}", action, dbid);

			this.dbid = dbid;

			CoreTraceSource.Instance.Exit();
		}
	}

	/// <summary>
	/// Represents the data that is common to all output calls
	/// </summary>

	public class CommonApiOutput
	{
		public string action;
		public int errcode;
		public string errtext;
		public string errdetail;
	}

	/// <summary>
	/// Represents the data that is for a query
	/// </summary>

	public class QueryInput : CommonApiInput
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
			CoreTraceSource.Instance.Enter("action={0}, ticket information hidden for security reasons, dbid={1}, query={2}", 
				action, dbid, query);

			int id;

			// A query wrapped in braces is sent as the query text itself; otherwise an all-digit
			// string is sent as qid and anything else as qname. For example "{3.EX.'a'}" goes to
			// query, "12" to qid, and "Open" to qname. A null query throws here, since the checks
			// are called on it without a null test.
			if((query.StartsWith("{") & (query.EndsWith("}"))))
			{
				this.query = query;
			}
			else
			{
				//There's no way of asserting that the value passed is an integer except with 
				//try/catch, so we write a utility below to test the conversion without exceptions.
				if(ConvertToInteger(query, out id))
					this.qid = id.ToString();
				else
					this.qname = query;
			}
			
			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Only strings made entirely of digits count, so "-5", " 7" and "" all go to qname. An
		/// all-digit string too large for an int, such as "99999999999", passes the digit check but
		/// makes int.Parse throw OverflowException.
		/// </summary>
		bool ConvertToInteger(string str, out int intValue)
		{
			if(str.Length > 0)
			{
				foreach(char c in str)
				{
					if(!char.IsDigit(c))
					{
						intValue = -1;
						return false;
					}
				}
				intValue = int.Parse(str);
				return true;
			}
			else
			{
				intValue = -1;
				return false;
			}
		}
	}

	//*
	//* API_Authenticate
	//*

	[XmlRoot("qdbapi")]
	public class AuthenticateInput : CommonApiInput
	{
		public AuthenticateInput() : base("API_Authenticate")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public AuthenticateInput(string username, string password) : base("API_Authenticate")
		{
			// Credentials are never passed to the trace, only a fixed notice.
			CoreTraceSource.Instance.Enter("username and password hidden for security reasons", null);

			this.username = username;
			this.password = password;

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class AuthenticateOutput : CommonApiOutput
	{
		public string ticket;
		public string userid;
	}
	
	//*
	//* API_SignOut
	//*

 	[XmlRoot("qdbapi")]
	public class SignOutInput : CommonApiInput
	{
		public SignOutInput() : base("API_SignOut")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}
	}

 	[XmlRoot("qdbapi")]
	public class SignOutOutput : CommonApiOutput
	{
	}
	
	//*
	//* API_FindDBByName
	//*

 	[XmlRoot("qdbapi")]
	public class FindDBByNameInput : CommonApiInput
	{
		public string dbname;

		public FindDBByNameInput() : base("API_FindDBByName")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public FindDBByNameInput(string ticket, string dbname) : base("API_FindDBByName", ticket)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbname={0}", dbname);

			this.dbname = dbname;

			CoreTraceSource.Instance.Exit();
		}
	}

 	[XmlRoot("qdbapi")]
	public class FindDBByNameOutput : CommonApiOutput
	{
		/// <summary>
		/// Each dbid element in the reply becomes one entry, so several matches by name yield
		/// several IDs.
		/// </summary>
		[XmlElement("dbid")]
		public string[] dbidlist;
		public string dbname;
	}
	
	//*
	//* API_DoQuery
	//*

 	[XmlRoot("qdbapi")]
	public class DoQueryInput : QueryInput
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

		public DoQueryInput(string ticket, string dbid, string query, int[] clist, int[] slist, 
			QueryOutputFormat queryOutputFormat, DoQueryOptions options) : 
			base("API_DoQuery", ticket, dbid, query)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, query={1}, clist={2}, slist={3}, queryOutputFormat={4}, options={5}",
				dbid, query, clist, slist, queryOutputFormat, options);

			// A null column or sort list leaves the element null, so the serializer omits it
			// rather than sending an empty list.
			this.clist = (clist != null) ? new IDList(clist).ToString() : null;
			this.slist = (slist != null) ? new IDList(slist).ToString() : null;
			// The enum name is lowercased to form the fmt value, so renaming a QueryOutputFormat
			// member changes what is sent.
			this.fmt = queryOutputFormat.ToString().ToLower();
			this.options = options == 0 ? null : options.ToString().Replace(", ", ".").Replace("_", "-");

			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class DoQueryOutputFlat : CommonApiOutput
	{
		public DatabaseInfo dbinfo;
		public VariableList variables;
		public ChildDatabaseIDList chdbids;
		/// <summary>
		/// Repeated record elements directly under the root are gathered into this array; it stays
		/// null when the reply has none.
		/// </summary>
		[XmlElement("record")]
		public Record[] records;
	}

	[XmlRoot("qdbapi")]
	public class DoQueryOutputStructured : CommonApiOutput
	{
		[XmlElement("table")]
		public TableStructured tableStructured;
	}
	
	//*
	//* API_AddRecord
	//*

 	[XmlRoot("qdbapi")]
	public class AddRecordInput : CommonApiInput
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

		public AddRecordInput(string ticket, string dbid, FieldNameAndValue[] fvlist, bool ignoreError) : 
			base("API_AddRecord", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, fvlist={1}, ignoreError={2}",
				dbid, fvlist, ignoreError);

			this.fvlist = fvlist;
			// False becomes null rather than "0", so ignoreError is omitted from the request
			// entirely unless it was requested.
			this.ignoreError = (ignoreError == true) ? "1" : null;

			CoreTraceSource.Instance.Exit();
		}
	}

 	[XmlRoot("qdbapi")]
    public class AddRecordOutput : CommonApiOutput
	{
		public int rid;
	}
	
	//*
	//* API_EditRecord
	//*

 	[XmlRoot("qdbapi")]
	public class EditRecordInput : CommonApiInput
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

		public EditRecordInput(string ticket, string dbid, int recordid, FidAndValue[] fvlist, bool ignoreError, long update_id) :
			base("API_EditRecord", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, recordid={1}, fvlist={2}, ignoreError={3}, update_id={4}",
				dbid, recordid, fvlist, ignoreError, update_id);

			this.rid = recordid;
			this.fvlist = fvlist;
			this.ignoreError = (ignoreError == true) ? "1" : null;
			// An update_id of zero means none, and the element is left out; any other value is
			// sent as its decimal text.
			this.update_id = (update_id != 0) ? update_id.ToString() : null;

			CoreTraceSource.Instance.Exit();
		}
	}

 	[XmlRoot("qdbapi")]
	public class EditRecordOutput : CommonApiOutput
	{
		public int num_fields_changed;
		public long update_id;
	}
	
	//*
	//* API_AddField
	//*

 	[XmlRoot("qdbapi")]
	public class AddFieldInput : CommonApiInput
	{
		public string label;
		public string type;
		public string mode;

		public AddFieldInput() : base("API_AddField")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public AddFieldInput(string ticket, string dbid, string label, string type, string mode) : 
			base("API_AddField", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, label={1}, type={2}, mode={3}",
				dbid, label, type, mode);

			this.label = label;
			this.type = type;
			this.mode = mode;

			CoreTraceSource.Instance.Exit();
		}
	}
	
	//*
	//* API_DeleteField
	//*

 	[XmlRoot("qdbapi")]
	public class DeleteFieldInput : CommonApiInput
	{
		public int fid;

		public DeleteFieldInput() : base("API_DeleteField")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public DeleteFieldInput(string ticket, string dbid, int fid) :
			base("API_DeleteField", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, fid={1}",
				dbid, fid);

			this.fid = fid;
			
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class DeleteFieldOutput : CommonApiOutput
	{
	}

 	[XmlRoot("qdbapi")]
	public class AddFieldOutput : CommonApiOutput
	{
		public int fid;
		public string label;
	}
	
	//*
	//* API_DeleteRecord
	//*

 	[XmlRoot("qdbapi")]
	public class DeleteRecordInput : CommonApiInput
	{
		public int rid;

		public DeleteRecordInput() : base("API_DeleteRecord")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public DeleteRecordInput(string ticket, string dbid, int rid) :
			base("API_DeleteRecord", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, rid={1}",
				dbid, rid);

			this.rid = rid;
			
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class DeleteRecordOutput : CommonApiOutput
	{
	}
	
	//*
	//* API_ChangePermission
	//*

 	[XmlRoot("qdbapi")]
	public class ChangePermissionInput : CommonApiInput
	{
		public string uname;
		public string view;
		public string modify;
		/// <summary>
		/// These flags are bools, so they are always serialized, as "true" or "false", even when
		/// unset.
		/// </summary>
		public bool create;
		public bool delete;
		public bool saveviews;
		public bool admin;

		public ChangePermissionInput() : base("API_ChangePermission")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public ChangePermissionInput(string ticket, string dbid, string uname, string view, string modify,
			bool create, bool delete, bool saveviews, bool admin) :
			base("API_ChangePermission", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, uname={1}, view={2}, modify={3}, create={4}, delete={5}, saveviews={6}, admin={7}",
				dbid, uname, view, modify, create, delete, saveviews, admin);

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
	public class ChangePermissionOutput : CommonApiOutput
	{
		public string username;
		public string view;
		public string modify;
		public bool create;
		public bool delete;
		public bool saveviews;
		public bool admin;
	}
	
	//*
	//* API_ChangeRecordOwner
	//*

 	[XmlRoot("qdbapi")]
	public class ChangeRecordOwnerInput : CommonApiInput
	{
		public int rid;
		public string newowner;

		public ChangeRecordOwnerInput() : base("API_ChangeRecordOwner")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public ChangeRecordOwnerInput(string ticket, string dbid, int rid, string newowner) :
			base("API_ChangeRecordOwner", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}, rid={1}, newowner={2}",
				dbid, rid, newowner);

			this.rid = rid;
			this.newowner = newowner;
			
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class ChangeRecordOwnerOutput : CommonApiOutput
	{
	}
	
	//*
	//* API_CreateDatabase
	//*

 	[XmlRoot("qdbapi")]
	public class CreateDatabaseInput : CommonApiInput
	{
		public string dbname;
		public string dbdesc;

		public CreateDatabaseInput() : base("API_CreateDatabase")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		public CreateDatabaseInput(string ticket, string dbname, string dbdesc) :
			base("API_CreateDatabase", ticket)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbname={0}, dbdesc={1}",
				dbname, dbdesc);

			this.dbname = dbname;
			this.dbdesc = dbdesc;
			
			CoreTraceSource.Instance.Exit();
		}
	}

	[XmlRoot("qdbapi")]
	public class CreateDatabaseOutput : CommonApiOutput
	{
		public string dbid;
	}
	
	//*
	//* API_DeleteDatabase
	//*

 	[XmlRoot("qdbapi")]
	public class DeleteDatabaseInput : CommonApiInput
	{
		public DeleteDatabaseInput() : base("API_DeleteDatabase")
		{
			CoreTraceSource.Instance.Enter();
			CoreTraceSource.Instance.Exit();
		}

		/// <summary>
		/// Only the ticket and dbid are needed; there is no body field for this call beyond the
		/// common ones.
		/// </summary>
		public DeleteDatabaseInput(string ticket, string dbid) :
			base("API_DeleteDatabase", ticket, dbid)
		{
			CoreTraceSource.Instance.Enter("ticket information hidden for security reasons, dbid={0}",
				dbid);

			CoreTraceSource.Instance.Exit();
		}
	}
}
