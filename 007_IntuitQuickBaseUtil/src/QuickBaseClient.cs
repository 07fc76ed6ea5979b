using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using Intuit.Jalrato.Map.Core.Transport.QuickBase;

namespace Intuit.QuickBase.Util
{
    /// <summary>
    /// An object that allows you to access the QuickBase API directly in CSharp.
    /// </summary>
    public class QuickBaseClient
    {
        #region Variables

        private string _virtualHost = "https://www.quickbase.com/";

        private string _ticket;
        private string _userid;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Constructor for an authenticated QuickBaseClient which accesses the main
        /// QuickBase ASP server (www.quickbase.com).
        /// </summary>
        /// <param name="username">
        /// The QuickBase account username (email address)
        /// </param>
        /// <param name="password">
        /// The QuickBase account password (used only during this call to do the 
        /// authentication handshake - not persisted).
        /// </param>
        public QuickBaseClient( string username, string password )
        {
            // Both constructors authenticate immediately, so a constructed client always holds a
            // ticket. Failed credentials throw from the constructor. The password is used only for
            // this call and is not stored in a field.
            Authenticate( username, password );            
        }

        /// <summary>
        /// Constructor for an authenticated QuickBaseClient which accesses the specified
        /// QuickBase server.
        /// </summary>
        /// <param name="username">
        /// The QuickBase account username (email address)
        /// </param>
        /// <param name="password">
        /// The QuickBase account password (used only during this call to do the
        /// authentication handshake - not persisted).
        /// </param>
        /// <param name="quickBaseVirtualHost">
        /// The virtual host for the QuickBase account.
        /// If not specified, "www.quickbase.com" is used.
        /// </param>
        public QuickBaseClient( string username,
                                string password,
                                string quickBaseVirtualHost )
        {
            if ( quickBaseVirtualHost != null )
            {
                if ( !quickBaseVirtualHost.StartsWith( "http://" ) 
                     && !quickBaseVirtualHost.StartsWith( "https://" ) )
                {
                    quickBaseVirtualHost = "https://" + quickBaseVirtualHost;
                }

                if ( !quickBaseVirtualHost.EndsWith( "/" ) )
                {
                    quickBaseVirtualHost += "/";
                }

                _virtualHost = quickBaseVirtualHost;
            }

            // The host must be normalized before authenticating, because Authenticate already
            // posts to VirtualHost.
            Authenticate( username, password );
        }
        /// <summary>
        /// Constructor for a client that uses a ticket obtained earlier instead of logging in.
        /// </summary>
        protected QuickBaseClient( string ticket, Uri quickBaseVirtualHost )
        {
            _ticket = ticket;
            _virtualHost = quickBaseVirtualHost.ToString().TrimEnd( '/' ) + "/";
        }
        #endregion Constructors

        #region Handling

        /// <summary>
        /// The delegate for which methods are added effectively making them observers of
        /// an OnLogException event.
        /// </summary>
        public delegate void LogExceptionEventHandler( object source, LogHandlerEventArgs e );

        /// <summary>
        /// This event is static, so every subscriber receives exceptions from every client
        /// instance. The source argument identifies which instance raised it.
        /// </summary>
        public static event LogExceptionEventHandler OnLogException;

        /// <summary>
        /// The delegate for which methods are added effectively making them observers of
        /// an OnLogDebug event.
        /// </summary>
        public delegate void LogDebugEventHandler( object source, LogHandlerEventArgs e );

        public static event LogDebugEventHandler OnLogDebug;

        /// <summary>
        /// With no subscribers, only the exception message goes to standard error; the stack trace
        /// is not written.
        /// </summary>
        protected void LogException( System.Exception exception )
        {
            if ( OnLogException != null )
            {
                LogHandlerEventArgs e = new LogHandlerEventArgs( exception );
                OnLogException( this, e );
            }
            else
            {
                System.Console.Error.WriteLine( exception.Message );
            }
        }

        /// <summary>
        /// With no subscribers, every posted request and response goes to standard output, already
        /// masked by the caller.
        /// </summary>
        private void LogDebug( string debugInfo )
        {
            if ( OnLogDebug != null )
            {
                LogHandlerEventArgs e = new LogHandlerEventArgs( debugInfo );
                OnLogDebug( this, e );
            }
            else
            {            
                System.Console.WriteLine( debugInfo );
            }
        }

        /// <summary>
        /// Replaces the text of every &lt;password&gt; or &lt;ticket&gt; element with three
        /// asterisks before the XML is logged, so credentials and session tickets never reach the
        /// debug output. The match ignores case, and the back-reference \2 requires the closing tag
        /// to match the opening one. For example, "&lt;ticket&gt;abc&lt;/ticket&gt;" becomes
        /// "&lt;ticket&gt;***&lt;/ticket&gt;". A null input returns null, so callers can log a
        /// missing body.
        /// </summary>
        private static string MaskSecrets( string xml )
        {
            if ( xml == null )
            {
                return null;
            }

            return Regex.Replace( xml,
                                  "(<(password|ticket)>)[^<]*(</\\2>)",
                                  "$1***$3",
                                  RegexOptions.IgnoreCase );
        }

        #endregion Handling

        #region Accessor

        /// <summary>
        /// Obtain the QuickBase virtual host.
        /// </summary>
        public string VirtualHost
        {
            get { return _virtualHost; }
        }

        /// <summary>
        /// Obtain the authenticated user's QuickBase ticket.
        /// Use this when you want to roll-your-own QuickBaseClient
        /// implementation and keep this one in sync.
        /// </summary>
        public string Ticket
        {
            get { return _ticket; }
        }

        /// <summary>
        /// Obtain the authenticated user's QuickBase user ID.
        /// </summary>
        public string UserID
        {
            get { return _userid; }
        }

        /// <summary>
        /// The HTTP headers of the last response.
        /// </summary>
        protected WebHeaderCollection ResponseHeaders { get; private set; }
        #endregion Accessor

        #region CommonAPIServices

        /// <summary>
        /// Any nonzero errcode becomes a QuickBaseException. Callers that treat a specific code as
        /// a normal outcome must test it before calling this.
        /// </summary>
        protected void ThrowIfError( CommonApiOutput commonApiOutput )
        {
            if ( commonApiOutput.errcode != 0 )
            {
                throw new QuickBaseException( commonApiOutput );
            }
        }

        /// <summary>
        /// Removes everything up to the first element after the XML declaration. The serializer
        /// output must contain a CRLF after the declaration, because the search for the first
        /// '&lt;' starts at that line break; without one, IndexOf returns -1 and the second search
        /// throws.
        /// </summary>
        private static string StripStandardXmlHeader( string xml )
        {
            // This is done to quickly trim off the <?xml version="1.0" ...??>
            int endOfXmlHeader = xml.IndexOf( "\r\n" );
            int startOfTag = xml.IndexOf( "<", endOfXmlHeader );
            xml = xml.Substring( startOfTag, xml.Length - startOfTag );

            return xml;
        }

        /// <summary>
        /// Serializes a request object with an empty default namespace, so the root element carries
        /// no xmlns or xsi declarations. With stripStandardXmlHeader set, the XML declaration is
        /// removed as well, and the body starts at the root element.
        /// </summary>
        internal static string ConvertObjectToXml( object obj, bool stripStandardXmlHeader )
        {
            // Convert input class to XML

            StringWriter stringWriter = new StringWriter();
            // StripStandardXmlHeader looks for the CRLF after the declaration on every platform.
            stringWriter.NewLine = "\r\n";
            XmlSerializer xmlSerializer = new XmlSerializer( obj.GetType() );

            // don't want to add largely unnecessary namespaces, so using own namespace
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace suppresses the xsi/xsd namespace
            // attributes XmlSerializer would otherwise emit.
            ns.Add( "", "" );

            xmlSerializer.Serialize( stringWriter, obj, ns );
            stringWriter.Close();

            string xml = stringWriter.ToString();

            if ( stripStandardXmlHeader )
            {
                xml = StripStandardXmlHeader( xml );
            }

            return xml;
        }

        /// <summary>
        /// Deserializes a response into objectType. The instance created first is replaced by the
        /// deserialized object, but it still requires objectType to have a public parameterless
        /// constructor.
        /// </summary>
        protected object ConvertXmlToObject( string xmlString, System.Type objectType )
        {
            object obj = Activator.CreateInstance( objectType );

            StringReader stringReader = new StringReader( xmlString );

            XmlSerializer xmlSerializer = new XmlSerializer( objectType );
            // Malformed XML or a root element that does not match the type throws
            // InvalidOperationException before any errcode check can run.
            obj = xmlSerializer.Deserialize( stringReader );

            stringReader.Close();

            return obj;
        }

        protected virtual string PostXmlToQuickBase( string inputAsXml,
                                           string quickBaseAction,
                                           string dbid )
        {
            // Masking happens before logging; the unmasked XML is still what gets encoded and
            // posted.
            LogDebug( MaskSecrets( inputAsXml ) );

            byte[] inputAsUtf8Bytes = Encoding.UTF8.GetBytes( inputAsXml );

            // Post XML to QuickBase

            WebClient client = new WebClient();
            Assembly assembly = Assembly.GetExecutingAssembly();
            string assemblyVersion = assembly.GetName().Version.ToString();
            client.Headers.Add( "User-Agent", "QuickBaseClient.NET " + assemblyVersion );
            client.Headers.Add( "Content-Type", "text/xml" );
            client.Headers.Add( "QUICKBASE-ACTION", quickBaseAction );

            // A null dbid addresses the account-level endpoint "db/main"; otherwise the request
            // goes to "db/" followed by the database ID. The action appears both in the query
            // string and in the QUICKBASE-ACTION header. VirtualHost always ends with "/", so no
            // separator is added here.
            string postUrl = this.VirtualHost + "db/" + ( dbid == null ? "main" : dbid );
            postUrl += "?act=" + quickBaseAction;

            byte[] postResultAsByteArray;

            // UploadData blocks until the whole response is read. Transport failures surface as
            // WebException and reach the callers' catch blocks unchanged.
            postResultAsByteArray = client.UploadData( postUrl, "POST", inputAsUtf8Bytes );
            ResponseHeaders = client.ResponseHeaders;

            // Both the request and the response are treated as UTF-8. The response is then
            // deserialized or returned as HTML, depending on the caller.
            string output = Encoding.UTF8.GetString( postResultAsByteArray );

            // The response is masked too, because the authentication reply carries the ticket.
            LogDebug( MaskSecrets( output ) );

            return output;
        }

        /// <summary>
        /// Returns the raw response text without parsing it. This is used for calls that return
        /// HTML, or where the caller deserializes the response itself.
        /// </summary>
        private string PostInputToQuickBase( CommonApiInput commonApiInput )
        {
            string xmlString = ConvertObjectToXml( commonApiInput, true );

            return PostXmlToQuickBase( xmlString,
                                       commonApiInput.action,
                                       commonApiInput.dbid );
        }

        /// <summary>
        /// The usual round trip: serialize the request, post it to the database named in its dbid,
        /// and deserialize the response into the given output type. The caller must still check
        /// errcode.
        /// </summary>
        private object PostInputToQuickBase( CommonApiInput commonApiInput,
                                              System.Type commonApiOutputType )
        {
            string inputAsXml = ConvertObjectToXml( commonApiInput, true );

            // Post XML to QuickBase
            string xmlString = PostXmlToQuickBase( inputAsXml,
                                                   commonApiInput.action,
                                                   commonApiInput.dbid );

            // Convert result XML to output class
            return ConvertXmlToObject( xmlString, commonApiOutputType );
        }
        #endregion CommonAPIServices

        #region DateTimeConversions

        /// <summary>
        /// The value is milliseconds since 1970-01-01, with DateTimeKind Unspecified and no
        /// time-zone adjustment. For example, "86400000" gives 1970-01-02 00:00:00. The value is
        /// parsed with the current culture, and a null or empty string throws.
        /// </summary>
        private static DateTime ConvertQuickBaseTimeStampToDateTime( string timeStamp )
        {
            DateTime dateTime = new DateTime( 1970, 01, 01 );

            dateTime = dateTime.AddMilliseconds( double.Parse( timeStamp ) );

            return dateTime;
        }

        /// <summary>
        /// Outgoing dates use the current culture's short date pattern, so the text depends on the
        /// culture of the calling thread, and any time portion is dropped.
        /// </summary>
        private static string ConvertDateTimeToQuickBaseTimeStamp( DateTime dateTime )
        {
            return dateTime.ToShortDateString();
        }

        /// <summary>
        /// The value is milliseconds since midnight or a duration in milliseconds. For example,
        /// "3600000" gives 01:00:00, and "90000" gives 00:01:30.
        /// </summary>
        private static TimeSpan ConvertQuickBaseTimeOfDayToTimeSpan( string timeOfDay )
        {
            return TimeSpan.FromMilliseconds( double.Parse( timeOfDay ) );
        }

        /// <summary>
        /// Produces H:M:S without zero padding, and it ignores whole days. For example, 1 hour, 5
        /// minutes and 7 seconds gives "1:5:7", and a span of 1 day and 2 hours gives "2:0:0".
        /// </summary>
        private static string ConvertTimeSpanToQuickBaseTimeOfDay( TimeSpan timeSpan )
        {
            return timeSpan.Hours + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
        }
        #endregion DateTimeConversions

        #region DataConversions

        /// <summary>
        /// Converts a value into the text QuickBase expects for a field. Booleans become "1" or
        /// "0", DateTime and TimeSpan use the helpers above, and everything else uses ToString. A
        /// null value throws, because GetType is called on it.
        /// </summary>
        internal static string ConvertDotNetObjectToQuickBaseString( object value )
        {
            // The switch is on the exact runtime type name, so subclasses and nullable wrappers
            // fall through to ToString.
            switch ( value.GetType().ToString() )
            {
                case "System.Boolean":
                    if ( (bool)value )
                    {
                        return "1";
                    }
                    else
                    {
                        return "0";
                    }
                case "System.DateTime":
                    return ConvertDateTimeToQuickBaseTimeStamp( (DateTime)value );
                case "System.TimeSpan":
                    return ConvertTimeSpanToQuickBaseTimeOfDay( (TimeSpan)value );
                default:
                    return value.ToString();
            }

        }

        /// <summary>
        /// Chooses the DataTable column type from the schema's base_type and field_type. It must
        /// agree with GetDotNetObject for the same pair, or DataTable.Rows.Add will reject the
        /// converted value. Both arguments must be non-null, because ToLower is called on them.
        /// </summary>
        private static System.Type GetDotNetDataType( string fieldType, string baseType )
        {
            // An int64 base type is refined by field type into DateTime, TimeSpan or Int64. A
            // string base type becomes Uri only for url and email fields. Unknown base types, and
            // string fields of other kinds, fall back to string.
            switch ( baseType.ToLower() )
            {
                case "int64":
                    switch ( fieldType.ToLower() )
                    {
                        case "date":
                        case "timestamp":
                            return typeof( DateTime );
                        case "timeofday":
                        case "time of day":
                        case "duration":
                            return typeof( TimeSpan );
                        default:
                            return typeof( Int64 );
                    }
                case "int32":
                    return typeof( Int32 );
                case "bool":
                    return typeof( bool );
                case "string":
                    switch ( fieldType.ToLower() )
                    {
                        case "url":
                        case "email":
                            return typeof( Uri );
                    }
                    // This break leaves the switch so that non-url, non-email strings reach the
                    // string fallback below.
                    break;
            }

            return typeof( string );
        }

        /// <summary>
        /// Converts one raw field value with the same mapping as GetDotNetDataType. Parse failures
        /// throw FormatException, and the caller does not catch them per field.
        /// </summary>
        private static object GetDotNetObject( string fieldType,
                                                string baseType,
                                                string value )
        {
            switch ( baseType.ToLower() )
            {
                case "int64":
                    switch ( fieldType.ToLower() )
                    {
                        case "date":
                        case "timestamp":
                            return ConvertQuickBaseTimeStampToDateTime( value );
                        case "timeofday":
                        case "time of day":
                        case "duration":
                            return ConvertQuickBaseTimeOfDayToTimeSpan( value );
                        default:
                            return Int64.Parse( value );
                    }
                case "int32":
                    return Int32.Parse( value );
                case "bool":
                    // Checkbox values arrive as "1" or "0". Any other text goes to bool.Parse,
                    // which accepts only "true" or "false" in any case and throws for anything
                    // else.
                    if ( value == "1" )
                    {
                        return true;
                    }
                    else
                        if ( value == "0" )
                        {
                            return false;
                        }
                        else
                        {
                            return bool.Parse( value );
                        }
                case "string":
                    switch ( fieldType.ToLower() )
                    {
                        case "url":
                            // A relative or malformed URL throws UriFormatException.
                            return new Uri( value );
                        case "email":
                            return new Uri( "mailto:" + value );
                    }
                    break;
            }

            return value; // default is string
        }

        /// <summary>
        /// Used when only field_type is known, as in GetRecordInfo. Each recognized type is routed
        /// to the base-type overload by supplying the matching base type.
        /// </summary>
        private static object GetDotNetObject( string fieldType,
                                                string value )
        {
            switch ( fieldType.ToLower() )
            {
                case "numeric":
                    // Numeric fields become float (single precision) and are parsed with the
                    // current culture. This differs from the Int64 and Int32 path used when a base
                    // type is present.
                    return float.Parse( value );
                case "checkbox":
                    return GetDotNetObject( fieldType, "bool", value );
                case "date":
                case "timestamp":
                case "timeofday":
                case "time of day":
                case "duration":
                    return GetDotNetObject( fieldType, "int64", value );
                case "url":
                case "email":
                // File attachment maps to the string base type with a field type the inner switch
                // does not match, so the value comes back unchanged as a string.
                case "file attachment":
                    return GetDotNetObject( fieldType, "string", value );
                default:
                    return value;
            }
        }

        #endregion DataConversions

        #region FirstLevelAPIs

        /// <summary>
        /// Authenticate the given user and remember the ticket and user ID returned
        /// for use in subsequent calls.
        /// </summary>
        /// <param name="username">The QuickBase account username (email address)</param>
        /// <param name="password">The QuickBase account password.</param>
        public void Authenticate( string username, string password )
        {
            // Every public API method follows the same pattern: build the input object, post it,
            // throw on a nonzero errcode, copy the output, and on any exception report it through
            // LogException and then rethrow with the original stack trace.
            try
            {
                AuthenticateInput authenticateInput = new AuthenticateInput( username,
                                                                             password );

                AuthenticateOutput authenticateOutput;
                authenticateOutput = (AuthenticateOutput)
                                         PostInputToQuickBase( authenticateInput,
                                                               typeof(
                                                                   AuthenticateOutput ) );
                ThrowIfError( authenticateOutput );

                // The ticket and user ID are replaced only after a successful response. A failed
                // re-authentication keeps the previous ticket.
                _ticket = authenticateOutput.ticket;
                _userid = authenticateOutput.userid;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Sign out and forget the ticket and user ID of this client.
        /// </summary>
        public void SignOut()
        {
            try
            {
                SignOutOutput signOutOutput;
                signOutOutput = (SignOutOutput)PostInputToQuickBase( new SignOutInput(),
                                                                     typeof( SignOutOutput ) );
                ThrowIfError( signOutOutput );

                // The ticket is cleared only after the server confirms sign-out. Later calls will
                // send a null ticket unless Authenticate is called again.
                _ticket = null;
                _userid = null;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Find the databases with the given name. You must first authenticate to get a
        /// ticket.
        /// </summary>
        /// <param name="dbname">The name of the database to look for.</param>
        /// <returns>
        /// The unique database IDs of the matching databases, or null if none was found.
        /// </returns>
        public string[] FindDBByName( string dbname )
        {
            try
            {
                FindDBByNameInput findDBByNameInput = new FindDBByNameInput( _ticket,
                                                                             dbname );

                FindDBByNameOutput findDBByNameOutput;
                findDBByNameOutput = (FindDBByNameOutput)
                                         PostInputToQuickBase( findDBByNameInput,
                                                               typeof(
                                                                   FindDBByNameOutput ) );

                // Error code 32 is treated as "no database found" and returns null instead of
                // throwing. It must be tested before ThrowIfError, which would otherwise raise it.
                if ( findDBByNameOutput.errcode == 32 )
                {
                    return null; // No database found
                }

                ThrowIfError( findDBByNameOutput );

                return findDBByNameOutput.dbidlist;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Add a record to a QuickBase database with a sorted list for the field/value
        /// pairs. You must first authenticate to get a ticket. The name/value pairs
        /// you specify determine the data of the new record. The list of name/value pairs
        /// will depend on the kind of data you're adding to QuickBase. You can use
        /// AddRecord to add new items to a list, etc.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="fvsortedlist">
        /// Name/value pairs as a SortedList containing one
        /// name/value pair per field including the "value" element containing
        /// the data to be stored.
        /// </param>
        /// <param name="ignoreError">
        /// Flag used to ignore when data type of value specified during modification
        /// does not match the targetted data type, or when a record with a matching unique 
        /// key value already exists. If such a match were to occur and the ignoreError
        /// flag were set to false an appropriate error response would be returned.
        /// </param>
        /// <returns>The integer record id of the added record.</returns>
        public int AddRecord( string dbid,
                               SortedList fvSortedList,                               
                               bool ignoreError )
        {
            try
            {
                // SortedList enumerates in key order, so fields are sent ordered by the string
                // form of their keys. Each key is sent as a field name through ToString, not as a
                // field ID.
                ArrayList fidAndValueArrayList = new ArrayList( fvSortedList.Count );
                
                foreach ( DictionaryEntry entry in fvSortedList )
                {
                    fidAndValueArrayList.Add( new FieldNameAndValue( entry.Key.ToString(),
                                                                     entry.Value ) );
                }
                
                FieldNameAndValue[] fidAndValuesAsArray;
                fidAndValuesAsArray = (FieldNameAndValue[])fidAndValueArrayList.ToArray( typeof( FieldNameAndValue ) );

                AddRecordInput addRecordInput = new AddRecordInput( _ticket,
                                                                    dbid,
                                                                    fidAndValuesAsArray,
                                                                    ignoreError );

                AddRecordOutput addRecordOutput;
                addRecordOutput = (AddRecordOutput)PostInputToQuickBase( addRecordInput,
                                                                         typeof( AddRecordOutput ) );

                ThrowIfError( addRecordOutput );

                // The record ID of the new record comes from the server response.
                return addRecordOutput.rid;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Add a record to a QuickBase database with a sorted list for the field/value
        /// pairs. You must first authenticate to get a ticket. The name/value pairs
        /// you specify determine the data of the new record. The list of name/value pairs
        /// will depend on the kind of data you're adding to QuickBase. You can use
        /// AddRecord to add new items to a list, etc.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="fvsortedlist">
        /// Name/value pairs as a SortedList containing one
        /// name/value pair per field including the "value" element containing
        /// the data to be stored.
        /// </param>
        /// <returns>The integer record id of the added record.</returns>
        public int AddRecord( string dbid,
                               SortedList fvSortedList )
        {            
            // With ignoreError false, the server reports type mismatches and duplicate unique keys
            // as errors, which ThrowIfError then raises.
            return AddRecord( dbid,
                              fvSortedList,
                              false );
        }

        /// <summary>
        /// Performs a query on a database and returns results either in a DataTable or as an
        /// array (records) of sorted lists keyed on field names. The result is clist values.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="query">
        /// A query string of field-value pairs
        ///
        /// Format conforms to the QuickBase Query Language:
        ///
        ///     {'fid'.operator.'value'[.AND|OR...]}
        ///
        /// e.g.:
        ///
        ///     fid = field id
        ///
        ///     operator = operator for query "EX", "CT", "XCT", "TV", "XTV",
        ///                "OAF", "OBF", "IR", "XIR", "BF, "AF" uppercase
        ///                "EX", "GT", "GTE", "LT", "LTE" lowercase
        ///                eg. 6.EX.38 return/update records with value 38 for field 6
        ///
        ///     value = contains the data to find
        ///         "the 's'tring"
        ///         or
        ///         a number 23 or some such
        ///         or
        ///         a date - yyyymmdd or mm/dd/yyyy or within 30 days yyyymmdd@-30  or mm/dd/yyy@-30
        ///         or
        ///         user name
        ///
        /// Modifier ".true" or ".false" can follow the field value i.e.
        ///         {#.op.'value'.true} or {#.op.'value'.false}
        /// e.g. ({30.EX.true}) would result in a query for all records where the checkbox in field 30 is true
        ///      ({30.EX.false}) would result in a query for all records where the checkbox in field 30 is false
        /// This is optional and only applies to checkbox fields and must be added AFTER the modifier.
        /// 
        /// </param>
        /// <param name="clist">
        /// A list of the fields you want returned in your query response or null.
        /// If null, returns the default fields configured for the table.
        /// </param>
        /// <param name="slist">
        /// A list of fields you want sorted in your query response or null.
        /// </param>
        /// <param name="queryoutputformat">Only structured is supported at present.</param>
        /// <param name="dbOutputOptions">Decide what is returned in the return value of DoQuery.</param>
        /// <param name="dataTable">
        /// A .NET ADO data table is returned. Note this can be null depending on the value
        /// of dbOutputOptions.
        /// </param>
        /// <param name="records">
        /// A .NET SortedList is returned.  Each element of the ArrayList is a SortedList
        /// containing a clist data type mapping fields for one record of the query.
        /// This can be null depending on the value of dbOutputOptions.
        /// </param>
        /// <param name="fieldIDs">
        /// </param>
        public void DoQuery( string dbid,
                             string query,
                             int[] clist,
                             int[] slist,
                             DoQueryOptions options,
                             out DataTable dataTable,
                             out SortedList[] records,
                             out SortedList fieldIDs )
        {
            try
            {
                // The out parameters are set to null first, so they are definitely assigned even
                // if the method returns early or throws.
                dataTable = null;
                records = null;
                fieldIDs = null;

                DoQueryInput doQueryInput = new DoQueryInput( _ticket,
                                                              dbid,
                                                              query,
                                                              clist,
                                                              slist,
                                                              QueryOutputFormat.Structured,
                                                              options );

                DoQueryOutputStructured doQueryOutputStructed;
                doQueryOutputStructed = (DoQueryOutputStructured)
                                           PostInputToQuickBase( doQueryInput,
                                                                 typeof(
                                                                    DoQueryOutputStructured ) );
                ThrowIfError( doQueryOutputStructed );

                // An empty result leaves dataTable, records and fieldIDs all null, rather than
                // returning an empty table.
                if ( doQueryOutputStructed.tableStructured.recordCollection == null )
                {
                    return; // No results
                }

                // A record collection element with no record children is also treated as "no
                // results".
                if ( doQueryOutputStructed.tableStructured.recordCollection.records == null )
                {
                    return; // No results
                }

                // Columns are created in the order of the schema's field list. Each record's
                // values are later matched to columns by position, so the response must list
                // record values in the same order as the fields.
                dataTable = new DataTable( doQueryOutputStructed.tableStructured.name );

                fieldIDs = new SortedList();

                foreach ( Field field in doQueryOutputStructed.tableStructured.fieldCollection.fields )
                {
                    string fieldType = field.GetAttributeValueByName( "field_type" );
                    string baseType = field.GetAttributeValueByName( "base_type" );

                    Type dataType = GetDotNetDataType( fieldType, baseType );

                    string label = field.GetElementValueByName( "label" );

                    // The column name is the field label. Two fields with the same label make
                    // Columns.Add throw DuplicateNameException.
                    DataColumn dataColumn = dataTable.Columns.Add( label, dataType );

                    // Note QuickBase rid gets mapped to DataTable primary key
                    if ( fieldType == "recordid" )
                    {
                        // The recordid field becomes the single-column primary key. This makes it
                        // unique and non-null, so a duplicate record ID in the response throws
                        // when the row is added.
                        DataColumn[] primaryKeyArray = new DataColumn[1];
                        primaryKeyArray[0] = dataColumn;
                        dataTable.PrimaryKey = primaryKeyArray;
                        dataColumn.Unique = true;
                        dataColumn.AllowDBNull = false;
                    }
                    else
                    {
                        // Other columns are unique only when the schema's "unique" element is
                        // exactly "1".
                        dataColumn.Unique = ( ( field.GetElementValueByName( "unique" ) ==
                                               "1" ) ? true : false );
                    }

                    // Note that lots of misc. QuickBase info gets placed in .NET
                    // column's ExtendedProperties.
                    foreach ( XmlAttribute fieldAttribute in field.attributes )
                    {
                        // Every attribute and child element of the field is also stored in the
                        // column's ExtendedProperties under its XML name. An attribute and an
                        // element with the same name would collide and make Add throw.
                        dataColumn.ExtendedProperties.Add( fieldAttribute.Name, 
                                                           fieldAttribute.InnerText );

                        // A map from field name to FID is convenient for QuickBase
                        // API calls, so create it.
                        if ( fieldAttribute.Name == "id" )
                        {
                            // The map is keyed by the column caption, which is the label, and
                            // holds the field ID as an int. A non-numeric id attribute throws
                            // FormatException.
                            fieldIDs.Add( dataColumn.Caption,
                                          int.Parse( fieldAttribute.InnerText ) );
                        }
                    }
                    foreach ( XmlElement fieldElement in field.elements )
                    {
                        dataColumn.ExtendedProperties.Add( fieldElement.Name,
                                                           fieldElement.InnerText );
                    }
                }

                // The array is sized to the record count, so records[i] corresponds to
                // dataTable.Rows[i].
                records = new SortedList[doQueryOutputStructed.tableStructured.recordCollection.records.Length];

                int records_index = 0;
                foreach ( Record record in doQueryOutputStructed.tableStructured.recordCollection.records )
                {
                    ArrayList fieldsList = new ArrayList();

                    records[records_index] = new SortedList();

                    int fieldIDAndValuesIndex = 0;
                    foreach ( FieldIDAndValue fieldIDAndValue in record.fieldIDAndValues )
                    {
                        // A null value is kept as null, which becomes a null entry in the row's
                        // object array and in the record list.
                        object value = fieldIDAndValue.value;

                        if ( value != null )
                        {
                            // Convert the string to its corresponding .NET/CLR Type for
                            // the ADO.NET DataTable

                            Field field = doQueryOutputStructed.tableStructured.fieldCollection.fields[fieldIDAndValuesIndex];
                            string fieldType = field.GetAttributeValueByName( "field_type" );
                            string baseType = field.GetAttributeValueByName( "base_type" );

                            value = GetDotNetObject( fieldType, baseType, value.ToString() );
                        }

                        fieldsList.Add( value );

                        // Remember that records stuff goes in rows in the DataTable
                        records[records_index].Add( dataTable.Columns[fieldIDAndValuesIndex].Caption,
                                                    value );

                        fieldIDAndValuesIndex++;
                    }

                    // A row with more values than columns throws. A row with fewer leaves the
                    // remaining columns at their default or null value.
                    dataTable.Rows.Add( fieldsList.ToArray() );

                    records_index++;
                }
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Performs a query referencing a predefined QuickBase table. If the query contains
        /// a table identifier, the IDs for that table are used to filter the query against
        /// that table.  If the query does not contain a tableID the default table for the
        /// user will be used for the query.  Table identifiers can be retrieved from the
        /// QuickBase Web interface, e.g.  QBUniqueTableID =
        /// "{db:dbid}.tables.{'155'.CT.'Customers'}". Table identifiers can be mostly handy
        /// when you have multiple tables that you are effectively treating as one table.
        /// For example, by placing a table identifier in the query you could query a bunch
        /// of tables that in essence contain purchase orders, and thereby have an
        /// end-to-end query of a purchase order.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="queryid">The unique query ID to be invoked</param>
        /// <param name="clist">
        /// A list of the fields you want returned in your query response.
        /// Specified fields will override fields specified in the query.
        /// </param>
        /// <param name="slist">
        /// A list of fields you want sorted in your query response.
        /// Specified fields will override fields specified in the query.
        /// </param>
        /// <param name="queryoutputformat">Only structured is supported at present.</param>
        /// <param name="dbOutputOptions">
        /// Decide what is returned in the return value of DoQuery.
        /// </param>
        /// <param name="dataTable">
        /// A .NET ADO data table is returned. Note this can be null depending on the value
        /// of dbOutputOptions.
        /// </param>
        /// <param name="records">
        /// A .NET SortedList is returned.  Each element of the ArrayList is a SortedList
        /// containing a clist data type mapping fields for one record of the query.
        /// This can be null depending on the value of dbOutputOptions.
        /// </param>
        /// <param name="fieldIDs">
        /// </param>
        public void DoQuery( string dbid,
                             int queryid,
                             int[] clist,
                             int[] slist,
                             DoQueryOptions options,
                             out DataTable dataTable,
                             out SortedList[] records,
                             out SortedList fieldIDs )
        {
            // The query ID is sent as its decimal text in the same query parameter as a query
            // string.
            DoQuery( dbid,
                     queryid.ToString(),
                     clist,
                     slist,
                     options,
                     out dataTable,
                     out records,
                     out fieldIDs );
        }

        /// <summary>
        /// Performs a query on a database and returns results either in a DataTable or as an
        /// array (records) of sorted lists keyed on field names.The result is the table's
        /// default columns, and sort order.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="query">
        /// A query string of field-value pairs
        ///
        /// Format conforms to the QuickBase Query Language:
        ///
        ///     {'fid'.operator.'value'[.AND|OR...]}
        ///
        /// e.g.:
        ///
        ///     fid = field id
        ///
        ///     operator = operator for query "EX", "CT", "XCT", "TV", "XTV",
        ///                "OAF", "OBF", "IR", "XIR", "BF, "AF" uppercase
        ///                "EX", "GT", "GTE", "LT", "LTE" lowercase
        ///                eg. 6.EX.38 return/update records with value 38 for field 6
        ///
        ///     value = contains the data to find
        ///         "the 's'tring"
        ///         or
        ///         a number 23 or some such
        ///         or
        ///         a date - yyyymmdd or mm/dd/yyyy or within 30 days yyyymmdd@-30  or mm/dd/yyy@-30
        ///         or
        ///         user name
        ///
        /// Modifier ".true" or ".false" can follow the field value i.e.
        ///         {#.op.'value'.true} or {#.op.'value'.false}
        /// e.g. ({30.EX.true}) would result in a query for all records where the checkbox in field 30 is true
        ///      ({30.EX.false}) would result in a query for all records where the checkbox in field 30 is false
        /// This is optional and only applies to checkbox fields and must be added AFTER the modifier.
        /// 
        /// </param>
        /// <param name="queryoutputformat">Only structured is supported at present.</param>
        /// <param name="dataTable">
        /// A .NET ADO data table is returned. Note this can be null depending on the value
        /// of dbOutputOptions.
        /// </param>
        /// <param name="records">
        /// A .NET SortedList is returned. Each element of the ArrayList is a SortedList
        /// containing a clist data type mapping fields for one record of the query.
        /// This can be null depending on the value of dbOutputOptions.
        /// </param>
        /// <param name="fieldIDs"></param>
        public void DoQuery( string dbid,
                             string query,
                             out DataTable dataTable,
                             out SortedList[] records,
                             out SortedList fieldIDs )
        {
            // Null clist and slist use the table's defaults, and 0 means no query options are set.
            DoQuery( dbid,
                     query,
                     null,
                     null,
                     0,
                     out dataTable,
                     out records,
                     out fieldIDs );
        }

        /// <summary>
        /// Performs a query referencing a predefined QuickBase table. If the query contains
        /// a table identifier, the IDs for that table are used to filter the query against
        /// that table.  If the query does not contain a tableID the default table for the
        /// user will be used for the query.  Table identifiers can be retrieved from the
        /// QuickBase Web interface, e.g.  QBUniqueTableID =
        /// "{db:dbid}.tables.{'155'.CT.'Customers'}". Table identifiers can be mostly handy
        /// when you have multiple tables that you are effectively treating as one table.
        /// For example, by placing a table identifier in the query you could query a bunch
        /// of tables that in essence contain purchase orders, and thereby have an
        /// end-to-end query of a purchase order.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="queryid">The unique query ID to be invoked</param>
        /// <param name="queryoutputformat">Only structured is supported at present.</param>
        /// <param name="dataTable">
        /// A .NET ADO data table is returned. Note this can be null depending on the value
        /// of dbOutputOptions.
        /// </param>
        /// <param name="records">
        /// A .NET SortedList is returned. Each element of the ArrayList is a SortedList
        /// containing a clist data type mapping fields for one record of the query.
        /// This can be null depending on the value of dbOutputOptions.
        /// </param>
        /// <param name="fieldIDs">
        /// </param>
        public void DoQuery( string dbid,
                             int queryid,
                             out DataTable dataTable,
                             out SortedList[] records,
                             out SortedList fieldIDs )
        {
            DoQuery( dbid,
                     queryid.ToString(),
                     out dataTable,
                     out records,
                     out fieldIDs );
        }

        /// <summary>
        /// Performs a query on a database and returns results either in a DataTable or as an
        /// array (records) of sorted lists keyed on field names.The result is the table's
        /// default columns, and sort order.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="query">
        /// A query string of field-value pairs
        ///
        /// Format conforms to the QuickBase Query Language:
        ///
        ///     {'fid'.operator.'value'[.AND|OR...]}
        ///
        /// e.g.:
        ///
        ///     fid = field id
        ///
        ///     operator = operator for query "EX", "CT", "XCT", "TV", "XTV",
        ///                "OAF", "OBF", "IR", "XIR", "BF, "AF" uppercase
        ///                "EX", "GT", "GTE", "LT", "LTE" lowercase
        ///                eg. 6.EX.38 return/update records with value 38 for field 6
        ///
        ///     value = contains the data to find
        ///         "the 's'tring"
        ///         or
        ///         a number 23 or some such
        ///         or
        ///         a date - yyyymmdd or mm/dd/yyyy or within 30 days yyyymmdd@-30  or mm/dd/yyy@-30
        ///         or
        ///         user name
        ///
        /// Modifier ".true" or ".false" can follow the field value i.e.
        ///         {#.op.'value'.true} or {#.op.'value'.false}
        /// e.g. ({30.EX.true}) would result in a query for all records where the checkbox in field 30 is true
        ///      ({30.EX.false}) would result in a query for all records where the checkbox in field 30 is false
        /// This is optional and only applies to checkbox fields and must be added AFTER the modifier.
        /// 
        /// </param>
        /// <param name="clist">
        /// A list of the fields you want returned in your query response or null.
        /// If null, returns the default fields configured for the table.
        /// </param>
        /// <param name="slist">
        /// A list of fields you want sorted in your query response or null.
        /// </param>
        /// <param name="records">
        /// A .NET SortedList is returned. Each element of the ArrayList is a SortedList
        /// containing a clist data type mapping fields for one record of the query.
        /// This can be null depending on the value of dbOutputOptions.
        /// </param>
        /// <param name="fieldIDs">
        /// </param>
        public void DoQuery( string dbid,
                             string query,
                             out SortedList[] records,
                             out SortedList fieldIDs )
        {
            // The DataTable is still built and then discarded, so the cost equals that of the full
            // overload.
            DataTable dataTable;

            DoQuery( dbid,
                     query,
                     out dataTable,
                     out records,
                     out fieldIDs );
        }

        /// <summary>
        /// Performs a query referencing a predefined QuickBase table. If the query contains
        /// a table identifier, the IDs for that table are used to filter the query against
        /// that table.  If the query does not contain a tableID the default table for the
        /// user will be used for the query.  Table identifiers can be retrieved from the
        /// QuickBase Web interface, e.g.  QBUniqueTableID =
        /// "{db:dbid}.tables.{'155'.CT.'Customers'}". Table identifiers can be mostly handy
        /// when you have multiple tables that you are effectively treating as one table.
        /// For example, by placing a table identifier in the query you could query a bunch
        /// of tables that in essence contain purchase orders, and thereby have an
        /// end-to-end query of a purchase order.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="queryid">The unique query ID to be invoked</param>
        /// <param name="records">
        /// A .NET SortedList is returned. Each element of the ArrayList is a SortedList
        /// containing a clist data type mapping fields for one record of the query.
        /// This can be null depending on the value of dbOutputOptions.
        /// </param>
        /// <param name="fieldIDs">
        /// </param>
        public void DoQuery( string dbid,
                             int queryid,
                             out SortedList[] records,
                             out SortedList fieldIDs )
        {
            DoQuery( dbid,
                     queryid.ToString(),
                     out records,
                     out fieldIDs );
        }

        /// <summary>
        /// Performs a query on a database and returns results either in a DataTable or as an
        /// array (records) of sorted lists keyed on field names.The result is the table's
        /// default columns, and sort order.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="query">
        /// A query string of field-value pairs
        ///
        /// Format conforms to the QuickBase Query Language:
        ///
        ///     {'fid'.operator.'value'[.AND|OR...]}
        ///
        /// e.g.:
        ///
        ///     fid = field id
        ///
        ///     operator = operator for query "EX", "CT", "XCT", "TV", "XTV",
        ///                "OAF", "OBF", "IR", "XIR", "BF, "AF" uppercase
        ///                "EX", "GT", "GTE", "LT", "LTE" lowercase
        ///                eg. 6.EX.38 return/update records with value 38 for field 6
        ///
        ///     value = contains the data to find
        ///         "the 's'tring"
        ///         or
        ///         a number 23 or some such
        ///         or
        ///         a date - yyyymmdd or mm/dd/yyyy or within 30 days yyyymmdd@-30  or mm/dd/yyy@-30
        ///         or
        ///         user name
        ///
        /// Modifier ".true" or ".false" can follow the field value i.e.
        ///         {#.op.'value'.true} or {#.op.'value'.false}
        /// e.g. ({30.EX.true}) would result in a query for all records where the checkbox in field 30 is true
        ///      ({30.EX.false}) would result in a query for all records where the checkbox in field 30 is false
        /// This is optional and only applies to checkbox fields and must be added AFTER the modifier.
        /// 
        /// </param>
        /// <param name="dataTable">
        /// A .NET ADO data table is returned. Note this can be null depending on the value
        /// of dbOutputOptions.
        /// </param>
        public void DoQuery( string dbid,
                             string query,
                             out DataTable dataTable )
        {
            // The records array and field map are built and discarded, so the cost equals that of
            // the full overload.
            SortedList[] records;
            SortedList fieldIDs;

            DoQuery( dbid,
                     query,
                     out dataTable,
                     out records,
                     out fieldIDs );
        }

        /// <summary>
        /// Performs a query referencing a predefined QuickBase table. If the query contains
        /// a table identifier, the IDs for that table are used to filter the query against
        /// that table.  If the query does not contain a tableID the default table for the
        /// user will be used for the query.  Table identifiers can be retrieved from the
        /// QuickBase Web interface, e.g.  QBUniqueTableID =
        /// "{db:dbid}.tables.{'155'.CT.'Customers'}". Table identifiers can be mostly handy
        /// when you have multiple tables that you are effectively treating as one table.
        /// For example, by placing a table identifier in the query you could query a bunch
        /// of tables that in essence contain purchase orders, and thereby have an
        /// end-to-end query of a purchase order.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="queryid">The unique query ID to be invoked</param>
        /// <param name="dataTable">
        /// A .NET ADO data table is returned. Note this can be null depending on the value
        /// of dbOutputOptions.
        /// </param>
        public void DoQuery( string dbid,
                             int queryid,
                             out DataTable dataTable )
        {
            DoQuery( dbid,
                     queryid.ToString(),
                     out dataTable );
        }

        /// <summary>
        /// This method processes a list of field-value pairs that are a subset of fields in
        /// the table.  Modifies an existing record in a QuickBase table. You must first
        /// authenticate to get a ticket. If the update_id was not saved, specify 0
        /// or use the single-value EditRecord API. If the update_id provided does not match
        /// the last update_id returned in GetRecordInfo, AddRecord, or EditRecord
        /// (indicating that the record has been changed), an error will be returned.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="recordid">
        /// The record ID the EditRecord request is going to edit.
        /// </param>
        /// <param name="fvsortedlist">
        /// Pairs of field IDs and values. Format contains a fid and a value element.
        /// Each value element is a SortedList containing a fid element (containing the
        /// field id) and a value element (containing the data for the field.)
        /// </param>
        /// <param name="ignoreError">
        /// Ignore when data type of value specified during modification does not match the
        /// targetted data type, or when a record with a matching unique key value already
        /// exists. If such a match were to occur and the ignoreError flag were set to
        /// false an appropriate error response would be returned
        /// </param>
        /// <param name="update_id">
        /// Return value of some of the methods of this API.
        /// This is an optimization for the case where the caller's model has a single
        /// long running edit transaction across connectionless network methods (like the
        /// QuickBase API).  The value of update_id returned when the record was acquired
        /// initially is passed to an edit or an update of the record.  If the record was
        /// updated by some other transaction before the first transaction completed its
        /// edit, an error condition would result.  This error condition is needed for
        /// applications such as electronic recordkeeping systems where a record change is
        /// considered complete only when the end user "signs" the record edits.
        /// </param>
        /// <param name="num_fields_changed">
        /// On output, the number of fields that were changed.
        /// </param>
        public void EditRecord( string dbid,
                                int recordid,
                                SortedList fvSortedList,
                                bool ignoreError,
                                ref long update_id,
                                out int num_fields_changed )
        {
            try
            {
                // Unlike AddRecord, these keys are cast to int as field IDs. A key of any other
                // type throws InvalidCastException. SortedList enumeration sends the fields in
                // ascending ID order.
                ArrayList fidAndValueArrayList = new ArrayList( fvSortedList.Count );
                foreach ( DictionaryEntry entry in fvSortedList )
                {
                    fidAndValueArrayList.Add( new FidAndValue( (int)entry.Key,
                                                               entry.Value ) );
                }
                FidAndValue[] fidAndValuesAsArray;
                fidAndValuesAsArray = (FidAndValue[])fidAndValueArrayList.ToArray( typeof(
                                                                                   FidAndValue ) );

                EditRecordInput editRecordInput = new EditRecordInput( _ticket,
                                                                       dbid,
                                                                       recordid,
                                                                       fidAndValuesAsArray,
                                                                       ignoreError,
                                                                       update_id );

                // The raw response is posted and then parsed separately. Despite its name, this
                // variable holds the response XML, not the input.
                string inputAsXml = PostInputToQuickBase( editRecordInput );

                EditRecordOutput editRecordOutput;
                editRecordOutput = (EditRecordOutput)ConvertXmlToObject( inputAsXml,
                                                                         typeof( EditRecordOutput ) );
                ThrowIfError( editRecordOutput );

                num_fields_changed = editRecordOutput.num_fields_changed;
                // update_id is replaced with the server's new value, so a caller can chain further
                // edits. A stale value makes the server return an error, which ThrowIfError
                // raises.
                update_id = editRecordOutput.update_id;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// This method processes a list of field-value pairs that are a subset of fields in
        /// the table.  Modifies an existing record in a QuickBase table. You must first
        /// authenticate to get a ticket. If the update_id was not saved, specify 0
        /// or use the single-value EditRecord API. If the update_id provided does not match
        /// the last update_id returned in GetRecordInfo, AddRecord, or EditRecord
        /// (indicating that the record has been changed), an error will be returned.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="recordid">
        /// The record ID the EditRecord request is going to edit.
        /// </param>
        /// <param name="fvsortedlist">
        /// Pairs of field IDs and values. Format contains a fid and a value element.
        /// Each value element is a SortedList containing a fid element (containing the
        /// field id) and a value element (containing the data for the field.)
        /// </param>
        public void EditRecord( string dbid,
                                int recordid,
                                SortedList fvSortedList )
        {
            // An update_id of 0 is passed here; the documentation above gives 0 as the value to
            // use when no update_id was saved.
            long update_id = 0;

            int num_fields_changed;

            EditRecord( dbid,
                        recordid,
                        fvSortedList,
                        false,
                        ref update_id,
                        out num_fields_changed );
        }

        /// <summary>
        /// This is called when the user adds a new field in bizforms, administrative mode.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="label">The field's label found on forms and reports</param>
        /// <param name="type">The field's type.</param>
        /// <param name="mode">
        /// Whether or not this field is formula/virtual or lookup. Values can be or
        /// empty string.
        /// </param>
        /// <returns>The field id.</returns>
        /// <remarks>
        /// CAUTION: This method can exhibit unpredictable behavior when modifying
        /// composite fields, formula derived fields, etc. Thus the type and mode arguments
        /// are strings instead of enums for backwards compatibility. Chances are in the
        /// future another AddField* would be added with the two arguments being enums.
        /// Note that you can modify the formula of a formula derived field through
        /// SetFieldProperties.
        /// </remarks>
        public int AddField( string dbid,
                              ref string label,
                              string type,
                              string mode )
        {
            try
            {
                // Type and mode are lowercased before sending. Type must be non-null. A null mode
                // stays null and marks a standard field.
                AddFieldInput addFieldInput = new AddFieldInput( _ticket,
                                                                 dbid,
                                                                 label,
                                                                 type.ToLower(),
                                                                 ( mode == null ) ?
                                                                     null :
                                                                     mode.ToLower() );
                AddFieldOutput addFieldOutput;
                addFieldOutput = (AddFieldOutput)PostInputToQuickBase( addFieldInput,
                                                                       typeof(
                                                                           AddFieldOutput ) );
                ThrowIfError( addFieldOutput );

                // The label is overwritten with the label the server assigned, which may differ
                // from the one requested.
                label = addFieldOutput.label;

                return addFieldOutput.fid;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;                
            }
        }

        /// <summary>
        /// This is called when the user adds a new field in bizforms, administrative mode.
        /// The field will not be a formula/virtual or lookup field, i.e. mode is null.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="label">The field's label found on forms and reports</param>
        /// <param name="type">The field's type.</param>
        /// <returns>The field id.</returns>
        /// <remarks>
        /// CAUTION: This method can exhibit unpredictable behavior when modifying
        /// composite fields, formula derived fields, etc. Thus the type and mode arguments
        /// are strings instead of enums for backwards compatibility. Chances are in the
        /// future another AddField* would be added with the two arguments being enums.
        /// Note that you can modify the formula of a formula derived field through
        /// SetFieldProperties.
        /// </remarks>
        public int AddField( string dbid,
                              ref string label,
                              string type )
        {
            return AddField( dbid,
                             ref label,
                             type,
                             null );

        }

        /// <summary>
        /// This is called when the user adds a new field in bizforms, administrative mode.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="label">The field's label found on forms and reports</param>
        /// <param name="fieldType">The field's type.</param>
        /// <param name="fieldMode">
        /// Whether or not this field is formula/virtual or lookup.
        /// </param>
        /// <returns>The field id.</returns>
        /// <remarks>
        /// CAUTION: This method can exhibit unpredictable behavior when modifying
        /// composite fields, formula derived fields, etc. Thus the type and mode arguments
        /// are strings instead of enums for backwards compatibility. Chances are in the
        /// future another AddField* would be added with the two arguments being enums.
        /// Note that you can modify the formula of a formula derived field through
        /// SetFieldProperties.
        /// </remarks>
        public int AddField( string dbid,
                              ref string label,
                              FieldType fieldType,
                              FieldMode fieldMode )
        {
            try
            {
                // The enum member name is sent as the type text, and the string overload then
                // lowercases it. A value with no matching member yields null, and ToLower on it
                // throws.
                string type = System.Enum.GetName( typeof( FieldType ), fieldType );
                string mode;
                // Formula fields are sent as mode "virtual" and lookups as "lookup". Standard
                // fields, and any unrecognized enum value, send no mode.
                switch ( fieldMode )
                {
                    case FieldMode.Standard:
                        mode = null;
                        break;
                    case FieldMode.Formula:
                        mode = "virtual";
                        break;
                    case FieldMode.Lookup:
                        mode = "lookup";
                        break;
                    default:
                        mode = null;
                        break;
                }

                return AddField( dbid,
                                 ref label,
                                 type,
                                 mode );
            }
            catch ( Exception exception )
            {
                // An exception raised inside the string overload has already been logged there, so
                // it is logged a second time here before being rethrown.
                LogException( exception );
                throw;       
            }
        }

        /// <summary>
        /// This is called when the user adds a new field in bizforms, administrative mode.
        /// The field will not be a formula/virtual or lookup field, i.e. mode is null.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="label">The field's label found on forms and reports</param>
        /// <param name="fieldType">The field's type.</param>
        /// <returns>The field id.</returns>
        /// <remarks>
        /// CAUTION: This method can exhibit unpredictable behavior when modifying
        /// composite fields, formula derived fields, etc. Thus the type and mode arguments
        /// are strings instead of enums for backwards compatibility. Chances are in the
        /// future another AddField* would be added with the two arguments being enums.
        /// Note that you can modify the formula of a formula derived field through
        /// SetFieldProperties.
        /// </remarks>
        public int AddField( string dbid,
                              ref string label,
                              FieldType fieldType )
        {
            try
            {
                return AddField( dbid,
                                 ref label,
                                 fieldType,
                                 FieldMode.Standard );
            }
            catch ( Exception exception )
            {
                // An exception from the nested overloads is logged once at each level it passes
                // through.
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// This method deletes a field in a database. The call will fail if the specified
        /// field is inaccessible, which includes: the field id is incorrect, the field has
        /// been defined as a key field or a related field in the table.  The call will also
        /// fail if the field is used in other objects in the QuickBase table such as
        /// queries, formulas, or matching fields in defined relationships with other
        /// tables.
        ///
        /// You must first authenticate to get a ticket.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="fid">The unique field ID the client wants to delete</param>
        public void DeleteField( string dbid, int fid )
        {
            try
            {
                DeleteFieldInput deleteFieldInput = new DeleteFieldInput( _ticket,
                                                                          dbid,
                                                                          fid );
                DeleteFieldOutput deleteFieldOutput;
                deleteFieldOutput = (DeleteFieldOutput)
                                        PostInputToQuickBase( deleteFieldInput,
                                                              typeof( DeleteFieldOutput ) );
                ThrowIfError( deleteFieldOutput );
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Deletes a record from a QuickBase table. (Needs to be authenticated)
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="rid">The record id of the record to remove</param>
        public void DeleteRecord( string dbid, int rid )
        {
            try
            {
                DeleteRecordInput deleteRecordInput = new DeleteRecordInput( _ticket,
                                                                             dbid,
                                                                             rid );

                DeleteRecordOutput deleteRecordOutput;
                deleteRecordOutput = (DeleteRecordOutput)
                                         PostInputToQuickBase( deleteRecordInput,
                                                               typeof( DeleteRecordOutput ) );
                ThrowIfError( deleteRecordOutput );
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Adds permission for a user to a QuickBase application. An administrator may change
        /// a users permissions only if they have administrative permissions.  You must first
        /// authenticate to get a ticket.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="uname">
        /// If an administrator, the name of the user to whom permissions are to be granted;
        /// if a user, the name of the user themselves (in which case view and modify must be
        /// set to false).
        /// </param>
        /// <param name="view">
        /// Can the user view records of the given database. If not specified, defaults to
        /// false. Ok to set this to true if the given user is the same as the ticket's user,
        /// otherwise it must be set to false.
        /// </param>
        /// <param name="modify">
        /// permitted to create new records in the given database. If not specified,
        /// defaults to false. Ok to set this to true if the given user is the same as
        /// the ticket's user, otherwise it must be set to false.
        /// </param>
        /// <param name="create">
        /// Is the user permitted to create new records in the given database? If not
        /// specified, defaults to false. Ok to set this to true if the given user is
        /// the same as the ticket's user, otherwise it must be set to false.
        /// </param>
        /// <param name="delete">
        /// Is the user permitted to modify existing records in the given database?
        /// If not specified, defaults to false. Ok to set this to true if the given
        /// user is the same as the ticket's user, otherwise it must be set to false.
        /// </param>
        /// <param name="saveviews">
        /// Is the user permitted to save new or modified public views in the given
        /// database? If not specified, defaults to false. Ok to set this to true if the
        /// given user is the same as the ticket's user, otherwise it must be set to false.
        /// </param>
        /// <param name="admin">
        /// Does the user have administrative permission over the given database?
        /// If given as true, all the permissions in their scope are made true. If not
        /// specified, defaults to false. Ok to set this to true if the given user is the
        /// same as the ticket's user, otherwise it must be set to false.
        /// </param>
        public void ChangePermission( string dbid,
                                       ref string uname,
                                       ref PermissionLevel view,
                                       ref PermissionLevel modify,
                                       ref bool create,
                                       ref bool delete,
                                       ref bool saveviews,
                                       ref bool admin )
        {
            try
            {
                // Permission levels are sent as enum member names. An undefined enum value gives a
                // null name.
                String viewStr = Enum.GetName( typeof( PermissionLevel ), view );
                String modifyStr = Enum.GetName( typeof( PermissionLevel ), modify );
                ChangePermissionInput changePermissionInput = new ChangePermissionInput( _ticket,
                                                                                         dbid,
                                                                                         uname,
                                                                                         viewStr,
                                                                                         modifyStr,
                                                                                         create,
                                                                                         delete,
                                                                                         saveviews,
                                                                                         admin );
                ChangePermissionOutput changePermissionOutput;
                changePermissionOutput = (ChangePermissionOutput)
                                             PostInputToQuickBase( changePermissionInput,
                                                                   typeof(
                                                                       ChangePermissionOutput ) );
                ThrowIfError( changePermissionOutput );

                // All ref arguments are overwritten with the permissions the server reports, which
                // may differ from what was requested (for example when admin forces other
                // permissions on).
                uname = changePermissionOutput.username;
                // The server's view and modify strings are parsed back, ignoring case. Text with
                // no matching PermissionLevel member throws ArgumentException after the
                // server-side change has already taken effect.
                view = (PermissionLevel)Enum.Parse( typeof( PermissionLevel ), changePermissionOutput.view, true );
                modify = (PermissionLevel)Enum.Parse( typeof( PermissionLevel ), changePermissionOutput.modify, true );
                create = changePermissionOutput.create;
                delete = changePermissionOutput.delete;
                saveviews = changePermissionOutput.saveviews;
                admin = changePermissionOutput.admin;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Change the owner for a record in a QuickBase table.  You must first authenticate to get a ticket  and you must be the database administrator. 
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="rid">The record id of the record to change the owner of</param>
		/// <param name="newowner">The email of the new owner of the target record</param>
        public void ChangeRecordOwner( string dbid, int rid, string newowner )
        {
            try
            {
                ChangeRecordOwnerInput changeRecordOwnerInput = new ChangeRecordOwnerInput( _ticket,
                                                                                            dbid,
                                                                                            rid,
                                                                                            newowner );
                ChangeRecordOwnerOutput changeRecordOwnerOutput = (ChangeRecordOwnerOutput)
                                                                      PostInputToQuickBase(
                                                                          changeRecordOwnerInput,
                                                                          typeof(
                                                                              ChangeRecordOwnerOutput ) );
                ThrowIfError( changeRecordOwnerOutput );
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Create a new database with the given name and description. You must first
        /// authenticate to get a ticket.
        /// </summary>
        /// <param name="dbname">string The name of the database to be created.</param>
        /// <param name="dbdesc">The optional description of the database to be created.</param>
        /// <returns>The dbid of the newly created database.</returns>
        public string CreateDatabase( string dbname, string dbdesc )
        {
            try
            {
                CreateDatabaseInput createDatabaseInput = new CreateDatabaseInput( _ticket,
                                                                                   dbname,
                                                                                   dbdesc );

                CreateDatabaseOutput createDatabaseOutput;
                createDatabaseOutput = (CreateDatabaseOutput)
                                           PostInputToQuickBase( createDatabaseInput,
                                                                 typeof(
                                                                     CreateDatabaseOutput ) );
                ThrowIfError( createDatabaseOutput );

                return createDatabaseOutput.dbid;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Deletes a database with all its records and fields. You must first
        /// authenticate to get a ticket.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        public void DeleteDatabase( string dbid )
        {
            try
            {
                DeleteDatabaseInput deleteDatabaseInput = new DeleteDatabaseInput( _ticket,
                                                                                   dbid );
                DeleteDatabaseOutput deleteDatabaseOutput;
                deleteDatabaseOutput = (DeleteDatabaseOutput)
                                           PostInputToQuickBase( deleteDatabaseInput,
                                                                 typeof(
                                                                     DeleteDatabaseOutput ) );
                ThrowIfError( deleteDatabaseOutput );
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Clone a database. You must first authenticate to get a ticket.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="newdbname">
        /// A name for the newly cloned database. This is optional, if not specified the
        /// name of the existing database is used.
        /// </param>
        /// <param name="newdbdesc">
        /// A description for the newly cloned database. Optional - you can specify empty.
        /// </param>
        /// <returns>The unique cloned database ID.</returns>
        public string CloneDatabase( string dbid, string newdbname, string newdbdesc )
        {
            try
            {
                CloneDatabaseInput cloneDatabaseInput = new CloneDatabaseInput( _ticket,
                                                                                dbid,
                                                                                newdbname,
                                                                                newdbdesc );

                CloneDatabaseOutput cloneDatabaseOutput;
                cloneDatabaseOutput = (CloneDatabaseOutput)
                                          PostInputToQuickBase( cloneDatabaseInput,
                                                                typeof(
                                                                    CloneDatabaseOutput ) );
                ThrowIfError( cloneDatabaseOutput );

                return cloneDatabaseOutput.newdbid;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Add new choices for a field in a database. You must first authenticate to get a
        /// ticket.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="fid">Field id.</param>
        /// <param name="choices">
        /// Array of strings, the new choices that need to be added.
        /// </param>
        public void FieldAddChoices( string dbid, 
                                      ref int fid,
                                      string[] choices,
                                      out string fname,
                                      out int numadded )
        {
            try
            {
                FieldAddChoicesInput fieldAddChoicesInput = new FieldAddChoicesInput( _ticket,
                                                                                      dbid,
                                                                                      fid,
                                                                                      choices );

                FieldAddChoicesOutput fieldAddChoicesOutput;
                fieldAddChoicesOutput = (FieldAddChoicesOutput)
                                            PostInputToQuickBase( fieldAddChoicesInput,
                                                                  typeof(
                                                                      FieldAddChoicesOutput ) );
                ThrowIfError( fieldAddChoicesOutput );

                // fid, fname and numadded come from the server response. numadded can be smaller
                // than choices.Length when some choices are not added.
                fid = fieldAddChoicesOutput.fid;
                fname = fieldAddChoicesOutput.fname;
                numadded = fieldAddChoicesOutput.numadded;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Remove choices from a field in a database. Call will fail if the choice to be
        /// removed does not exist. Will succeed if no choices are specified. Will not fail
        /// if some choices specified do not exist for the specified field. You must first
        /// authenticate to get a ticket.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="fid">Field id.</param>
        /// <param name="choices">
        /// Array of strings, the choices that need to be removed.
        /// </param>
        public void FieldRemoveChoices( string dbid,
                                         ref int fid,
                                         string[] choices,
                                         out string fname,
                                         out int numremoved )
        {
            try
            {
                FieldRemoveChoicesInput fieldRemoveChoicesInput;
                fieldRemoveChoicesInput = new FieldRemoveChoicesInput( _ticket,
                                                                       dbid,
                                                                       fid,
                                                                       choices );

                FieldRemoveChoicesOutput fieldRemoveChoicesOutput;
                fieldRemoveChoicesOutput = (FieldRemoveChoicesOutput)
                                               PostInputToQuickBase(
                                                   fieldRemoveChoicesInput,
                                                   typeof( FieldRemoveChoicesOutput ) );
                ThrowIfError( fieldRemoveChoicesOutput );

                // numremoved counts only the choices actually removed; choices that did not exist
                // do not make the call fail.
                fid = fieldRemoveChoicesOutput.fid;
                fname = fieldRemoveChoicesOutput.fname;
                numremoved = fieldRemoveChoicesOutput.numremoved;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;                         
            }
        }

        /// <summary>
        /// Generate HTML for an add record form, pass in name-value pairs in an array of
        /// arrays for prepopulated values. 
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="fvlist">
        /// Array of arrays of pairs representing fields and corresponding values for those
        /// fields. Values are the default field values for the newly rendered form.
        /// </param>
        /// <returns>Rendered, valid HTML.</returns>
        public string GenAddRecordForm( string dbid,
                                         FidAndValue[] fvlist )
        {
            try
            {
                GenAddRecordFormInput genAddRecordFormInput = new GenAddRecordFormInput( _ticket,
                                                                                         dbid,
                                                                                         fvlist );
                // The response is returned as raw HTML, with no errcode check. A server error
                // comes back as text instead of an exception.
                string genAddRecordFormOutput = PostInputToQuickBase(
                                                    genAddRecordFormInput );

                return genAddRecordFormOutput;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Generate an HTML table based on a query to a database. By default the Cluster
        /// CSS (Cascading Style Sheet) is used. See sample.html to see how the CSS is
        /// integrated into the Web page, and see GenResultTableCluster to inspect the
        /// CSS.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="query">
        /// A query string of field-value pairs
        ///
        /// Format conforms to the QuickBase Query Language:
        ///
        ///     {'fid'.operator.'value'[.AND|OR...]}
        ///
        /// e.g.:
        ///
        ///     fid = field id
        ///
        ///     operator = operator for query "EX", "CT", "XCT", "TV", "XTV",
        ///                "OAF", "OBF", "IR", "XIR", "BF, "AF" uppercase
        ///                "EX", "GT", "GTE", "LT", "LTE" lowercase
        ///                eg. 6.EX.38 return/update records with value 38 for field 6
        ///
        ///     value = contains the data to find
        ///         "the 's'tring"
        ///         or
        ///         a number 23 or some such
        ///         or
        ///         a date - yyyymmdd or mm/dd/yyyy or within 30 days yyyymmdd@-30  or mm/dd/yyy@-30
        ///         or
        ///         user name
        ///
        /// Modifier ".true" or ".false" can follow the field value i.e.
        ///         {#.op.'value'.true} or {#.op.'value'.false}
        /// e.g. ({30.EX.true}) would result in a query for all records where the checkbox in field 30 is true
        ///      ({30.EX.false}) would result in a query for all records where the checkbox in field 30 is false
        /// This is optional and only applies to checkbox fields and must be added AFTER the modifier.
        /// 
        /// </param>
        /// <param name="clist">
        /// A list of the fields you want returned in your query response.
        /// If null, returns the default fields configured for the table.
        /// </param>
        /// <param name="slist">
        /// A list of fields you want sorted in your query response.
        /// </param>
        /// <param name="jht">
        /// Are javascript tooltips  enabled for all &lt;img&gt; in the HTML returned? If not
        /// specified, defaults to false. bit flag to support hover title tags on all
        /// html images in views
        /// </param>
        /// <param name="jsa">
        /// Are javascript activehref's enabled for all images in the HTML returned? If not
        /// specified, defaults to false. bit flag to support href="javascript:" tags on all
        /// html images in views
        /// </param>
        /// <param name="options">Additional options.</param>
        /// <returns>Rendered valid HTML.</returns>
        public string GenResultsTable( string dbid,
                                        string query,
                                        int[] clist,
                                        int[] slist,
                                        bool jht,
                                        bool jsa,
                                        GenResultTableOptions options )
        {
            try
            {
                GenResultsTableInput genResultsTableInput = new GenResultsTableInput( _ticket,
                                                                                       dbid,
                                                                                       query,
                                                                                       clist,
                                                                                       slist,
                                                                                       jht,
                                                                                       jsa,
                                                                                       options );

                // The HTML is returned without deserializing it, so server errors are not turned
                // into QuickBaseException here.
                string genResultsTableOutput = PostInputToQuickBase( genResultsTableInput );

                return genResultsTableOutput;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Generate an HTML table based on a query to a database. By default the Cluster
        /// CSS (Cascading Style Sheet) is used. See sample.html to see how the CSS is
        /// integrated into the Web page, and see GenResultTableCluster to inspect the
        /// CSS.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="query">
        /// A query string of field-value pairs
        ///
        /// Format conforms to the QuickBase Query Language:
        ///
        ///     {'fid'.operator.'value'[.AND|OR...]}
        ///
        /// e.g.:
        ///
        ///     fid = field id
        ///
        ///     operator = operator for query "EX", "CT", "XCT", "TV", "XTV",
        ///                "OAF", "OBF", "IR", "XIR", "BF, "AF" uppercase
        ///                "EX", "GT", "GTE", "LT", "LTE" lowercase
        ///                eg. 6.EX.38 return/update records with value 38 for field 6
        ///
        ///     value = contains the data to find
        ///         "the 's'tring"
        ///         or
        ///         a number 23 or some such
        ///         or
        ///         a date - yyyymmdd or mm/dd/yyyy or within 30 days yyyymmdd@-30  or mm/dd/yyy@-30
        ///         or
        ///         user name
        ///
        /// Modifier ".true" or ".false" can follow the field value i.e.
        ///         {#.op.'value'.true} or {#.op.'value'.false}
        /// e.g. ({30.EX.true}) would result in a query for all records where the checkbox in field 30 is true
        ///      ({30.EX.false}) would result in a query for all records where the checkbox in field 30 is false
        /// This is optional and only applies to checkbox fields and must be added AFTER the modifier.
        /// 
        /// </param>
        /// <returns>Rendered valid HTML.</returns>
        public string GenResultsTable( string dbid, string query )
        {
            // A default of 0 for options means no extra table options are requested.
            return GenResultsTable( dbid,
                                    query,
                                    null,
                                    null,
                                    false,
                                    false,
                                    0 );
        }

        /// <summary>
        /// Generate an HTML table based on a query to a database. By default the Cluster
        /// CSS (Cascading Style Sheet) is used. See sample.html to see how the CSS is
        /// integrated into the Web page, and see GenResultTableCluster to inspect the CSS.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="queryid">
        /// A ready-to-run query stored in the database. Overrides some query parameters
        /// if used in conjunction.
        /// </param>
        /// <returns>Rendered valid HTML.</returns>
        public string GenResultsTable( string dbid, int queryid )
        {
            // The query ID is sent as its decimal text in the query parameter.
            return GenResultsTable( dbid,
                                    queryid.ToString(),
                                    null,
                                    null,
                                    false,
                                    false,
                                    0 );
        }

        /// <summary>
        /// Obtain the database info of a particular database.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="lastRecModTime">The last record modification time.</param>
        /// <param name="lastModifiedTime">
        /// The last time the database schema or the database data were modified.
        /// </param>
        /// <param name="createdTime">The time the database was created.</param>
        /// <param name="lastAccessTime">The last time the database was accessed.</param>
        /// <param name="numRecords">The number of records in the database.</param>
        /// <param name="mgrID">
        /// The QuickBase user id of the database mgr for the database.
        /// </param>
        /// <param name="mgrName">The name of the database manager for the database.</param>
        public void GetDBInfo( string dbid,
                               out DateTime lastRecModTime,
                               out DateTime lastModifiedTime,
                               out DateTime createdTime,
                               out DateTime lastAccessTime,
                               out int numRecords,
                               out int mgrID,
                               out string mgrName )
        {
            try
            {
                GetDBInfoInput getDBInfoInput = new GetDBInfoInput( _ticket, dbid );
                GetDBInfoOutput getDBInfoOutput;
                getDBInfoOutput = (GetDBInfoOutput)PostInputToQuickBase( getDBInfoInput,
                                                                         typeof(GetDBInfoOutput) );
                ThrowIfError( getDBInfoOutput );

                // The four times are converted from epoch milliseconds. An empty or missing value
                // in the response makes double.Parse throw, and no out values are assigned in that
                // case.
                lastRecModTime = ConvertQuickBaseTimeStampToDateTime( getDBInfoOutput.lastRecModTime );
                lastModifiedTime = ConvertQuickBaseTimeStampToDateTime( getDBInfoOutput.lastModifiedTime );
                createdTime = ConvertQuickBaseTimeStampToDateTime( getDBInfoOutput.createdTime );
                lastAccessTime = ConvertQuickBaseTimeStampToDateTime( getDBInfoOutput.lastAccessTime );
                numRecords = getDBInfoOutput.numRecords;
                mgrID = getDBInfoOutput.mgrID;
                mgrName = getDBInfoOutput.mgrName;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Get the number of records in a database table.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <returns>The number of records in the database table.</returns>
        public int GetNumRecords( string dbid )
        {
            try
            {
                GetNumRecordsInput getNumRecordsInput = new GetNumRecordsInput( _ticket,
                                                                                dbid );
                GetNumRecordsOutput getNumRecordsOutput;
                getNumRecordsOutput = (GetNumRecordsOutput)
                                          PostInputToQuickBase( getNumRecordsInput,
                                                                typeof(
                                                                    GetNumRecordsOutput ) );
                ThrowIfError( getNumRecordsOutput );

                return getNumRecordsOutput.num_records;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Get a single record as HTML. You must first authenticate to get a ticket.
        /// The HTML document generated has a link rel to a stylesheet qbcss. The contents
        /// of which are passed as part of the return.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="rid">The record ID of the record to render.</param>
        /// <param name="jht">
        /// Are javascript tooltips enabled for all &lt;img&gt; &lt;/img&gt; in the HTML
        /// returned? If not specified, defaults to false. bit flag to support hover title
        /// tags on all html images in views
        /// </param>
        /// <returns>Rendered valid HTML.</returns>
        public string GetRecordAsHTML( string dbid, int rid, bool jht )
        {
            try
            {
                GetRecordAsHTMLInput getRecordAsHTMLInput;
                getRecordAsHTMLInput = new GetRecordAsHTMLInput( _ticket,
                                                                 dbid,
                                                                 rid,
                                                                 jht );
                string getRecordAsHTMLOutput;
                // The HTML is returned without an errcode check, like the other HTML-rendering
                // calls.
                getRecordAsHTMLOutput = PostInputToQuickBase( getRecordAsHTMLInput );

                return getRecordAsHTMLOutput;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// This method obtains the entire contents of a record in a database. You must
        /// first authenticate to get a ticket. GetRecordInfo does not determine which
        /// fields are accessible to the caller.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="rid">The record ID of the record to obtain.</param>
        /// <param name="num_fields">
        /// On output, the number of fields that the schema specifies are available
        /// for the record.  Generally this is the count of fields defined for the table
        /// in which the record is found, but can depend on options available in the user's
        /// QuickBase version.
        /// </param>
        /// <param name="field_data_list">
        /// On output, a list of facts about the fields in the original query.
        /// </param>
        /// <param name="update_id">
        /// On output, a concurrency control field. It's included in post to
        /// EditRecord instead of ignoring differences between
        /// between database time and transaction time or having an infinitely long lock.
        /// Use this for editing records where the edit autosaves to the record, like for
        /// an application where a user edits fields on a single form and when they
        /// save the data is written to the database.
        /// </param>
        public void GetRecordInfo( string dbid,
                                   int rid,
                                   out int num_fields,
                                   out FieldData[] field_data_list,
                                   out long update_id )
        {
            try
            {
                GetRecordInfoInput getRecordInfoInput = new GetRecordInfoInput( _ticket,
                                                                                dbid,
                                                                                rid );

                GetRecordInfoOutput getRecordInfoOutput;
                getRecordInfoOutput = (GetRecordInfoOutput)
                                          PostInputToQuickBase( getRecordInfoInput,
                                                                typeof(
                                                                    GetRecordInfoOutput ) );
                ThrowIfError( getRecordInfoOutput );

                num_fields = getRecordInfoOutput.num_fields;
                // The response's list is copied into a typed array. Every element must be a
                // FieldData, or ToArray throws InvalidCastException.
                field_data_list = (FieldData[])getRecordInfoOutput.field_data_list.ToArray( typeof( FieldData ) );

                foreach ( FieldData fieldData in field_data_list )
                {
                    // Empty and null values are skipped, so valueAsObject stays at its default for
                    // blank fields instead of failing to parse.
                    if ( fieldData.value != null && fieldData.value.Length > 0 )
                    {
                        // Conversion uses the field type alone. For example, a checkbox value of
                        // "1" becomes true, and a date value in milliseconds becomes a DateTime.
                        fieldData.valueAsObject = GetDotNetObject( fieldData.type,
                                                                   fieldData.value );
                    }
                }

                update_id = getRecordInfoOutput.update_id;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// This method obtains the entire contents of a record in a database. You must
        /// first authenticate to get a ticket. GetRecordInfo does not determine which
        /// fields are accessible to the caller.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="rid">The record ID of the record to obtain.</param>
        /// <param name="field_data_list">
        /// On output, a list of facts about the fields in the original query.
        /// </param>
        public void GetRecordInfo( string dbid,
                                    int rid,
                                    out FieldData[] field_data_list )
        {
            // num_fields and update_id are fetched and discarded. Callers that need update_id for
            // EditRecord must use the full overload.
            int num_fields;
            long update_id;
            GetRecordInfo( dbid,
                           rid,
                           out num_fields,
                           out field_data_list,
                           out update_id );
        }

        /// <summary>
        /// Retrieve schema information fields about a database. Retrieves a list of all the
        /// fields in the database and information about each one: FID, name, type. You must
        /// first authenticate to get a ticket.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <returns>
        /// If successful, as much information as is available about the database.
        /// </returns>
        public GetSchemaOutput GetSchema( string dbid )
        {
            try
            {
                GetSchemaInput getSchemaInput = new GetSchemaInput( _ticket, dbid );

                GetSchemaOutput getSchemaOutput;
                getSchemaOutput = (GetSchemaOutput)PostInputToQuickBase( getSchemaInput,
                                                                         typeof(
                                                                             GetSchemaOutput ) );
                ThrowIfError( getSchemaOutput );

                // The whole deserialized response is returned as is, including its errcode, which
                // is 0 at this point.
                return getSchemaOutput;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Get a list of databases user has been granted access to. You must first
        /// authenticate to get a ticket. All parameters of the return outputs are
        /// null terminated strings. Numeric fields are returned in decimal format.
        /// Dates are converted into XML format. time_zone is one of HST, AKST, PST,
        /// MST, MST7MDT, CST6CDT, or EST5EDT.
        /// </summary>
        /// <returns>Array of databases.</returns>
        public DBInfo[] GrantedDBs()
        {
            try
            {
                GrantedDBsInput grantedDBsInput = new GrantedDBsInput( _ticket );

                GrantedDBsOutput grantedDBsOutput;
                grantedDBsOutput = (GrantedDBsOutput)PostInputToQuickBase( grantedDBsInput,
                                                                           typeof(
                                                                               GrantedDBsOutput ) );
                ThrowIfError( grantedDBsOutput );

                // The database array comes straight from the response. It can be null when the
                // collection has no database elements.
                return grantedDBsOutput.dbInfoCollection.databases;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Import records to a QuickBase table from a CSV (comma-separated file).
        /// You must first authenticate to get a ticket.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="records_csv">
        /// String to specify records to import. records are separated by an unescaped
        /// newline, fields are separated by a comma (0x2C). If a comma is in the text of a
        /// field, it should be escape by a backslash and no quotes put around it. If a
        /// double-quote character (0x22) is the first character in the field, the rest of
        /// the field is treated as quoted text, and a double-quote character terminates the
        /// field. If a a double-quote is to be in the text of a quoted field, it can be
        /// escaped with a backslash.
        /// </param>
        /// <param name="clist">
        /// A clist listing the columns in the input to have their values mapped onto the
        /// fields in the quickbase database where the records are to be inserted or
        /// updated. Consistency between the number and types of values in the columns in
        /// the input records and the count and type of specified fields is not checked.
        /// </param>
        /// <param name="skipfirst">
        /// This is a flag to indicate whether the first row in the input is a header
        /// row or a data row.
        /// </param>
        /// <param name="num_recs_added">
        /// Populated with the number of records processed that resulted in a new record in
        /// the specified database.
        /// </param>
        /// <param name="num_recs_input">
        /// Populated with the number of rows of data in the csv input.  This does not
        /// include rows skipped due to the skipfirst flag being true.
        /// </param>
        /// <param name="num_recs_updated">
        /// Populated with the number of records processed that resulted in updating an
        /// existing record in the specified database.
        /// </param>
        public void ImportFromCSV( string dbid,
                                    string records_csv,
                                    int[] clist,
                                    bool skipfirst,
                                    out int num_recs_added,
                                    out int num_recs_input,
                                    out int num_recs_updated )
        {
            try
            {
                ImportFromCSVInput importFromCSVInput = new ImportFromCSVInput( _ticket,
                                                                                dbid,
                                                                                records_csv,
                                                                                clist,
                                                                                skipfirst );

                // <records_csv> contains CDATA, which ConvertObjectToXml does not
                // generate, so we cannot use PostInputToQuickBase.

                string xml = importFromCSVInput.ToXml();

                // The request is posted with ToXml's own output, which is not passed through
                // StripStandardXmlHeader. Its dbid selects the target table's URL.
                string xmlString = PostXmlToQuickBase( xml,
                                                        importFromCSVInput.action,
                                                        importFromCSVInput.dbid );

                ImportFromCSVOutput importFromCSVOutput;
                importFromCSVOutput = (ImportFromCSVOutput)
                                          ConvertXmlToObject( xmlString,
                                                              typeof(
                                                                  ImportFromCSVOutput ) );
                // The counts are copied only after a successful response. num_recs_input excludes
                // a header row skipped by skipfirst.
                ThrowIfError( importFromCSVOutput );

                num_recs_added = importFromCSVOutput.num_recs_added;
                num_recs_input = importFromCSVOutput.num_recs_input;
                num_recs_updated = importFromCSVOutput.num_recs_updated;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Deletes a set of records from a database. You must first authenticate to get a
        /// ticket.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="query">
        /// A query string of field-value pairs
        ///
        /// Format conforms to the QuickBase Query Language:
        ///
        ///     {'fid'.operator.'value'[.AND|OR...]}
        ///
        /// e.g.:
        ///
        ///     fid = field id
        ///
        ///     operator = operator for query "EX", "CT", "XCT", "TV", "XTV",
        ///                "OAF", "OBF", "IR", "XIR", "BF, "AF" uppercase
        ///                "EX", "GT", "GTE", "LT", "LTE" lowercase
        ///                eg. 6.EX.38 return/update records with value 38 for field 6
        ///
        ///     value = contains the data to find
        ///         "the 's'tring"
        ///         or
        ///         a number 23 or some such
        ///         or
        ///         a date - yyyymmdd or mm/dd/yyyy or within 30 days yyyymmdd@-30  or mm/dd/yyy@-30
        ///         or
        ///         user name
        ///
        /// Modifier ".true" or ".false" can follow the field value i.e.
        ///         {#.op.'value'.true} or {#.op.'value'.false}
        /// e.g. ({30.EX.true}) would result in a query for all records where the checkbox in field 30 is true
        ///      ({30.EX.false}) would result in a query for all records where the checkbox in field 30 is false
        /// This is optional and only applies to checkbox fields and must be added AFTER the modifier.
        /// 
        /// </param>
        /// <returns>The number of records deleted.</returns>
        public int PurgeRecords( string dbid, string query )
        {
            try
            {
                PurgeRecordsInput purgeRecordsInput = new PurgeRecordsInput( _ticket,
                                                                             dbid,
                                                                             query );

                PurgeRecordsOutput purgeRecordsOutput;
                purgeRecordsOutput = (PurgeRecordsOutput)
                                         PostInputToQuickBase( purgeRecordsInput,
                                                               typeof(
                                                                   PurgeRecordsOutput ) );
                ThrowIfError( purgeRecordsOutput );

                // The count of deleted records comes from the server. A query that matches nothing
                // can return 0 without an error.
                return purgeRecordsOutput.num_records_deleted;
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        /// <summary>
        /// Change the attributes of a field in a database. You must first authenticate to
        /// get a ticket.
        /// </summary>
        /// <param name="dbid">The unique database ID for the database</param>
        /// <param name="properties">
        /// Array of name/value pairs.
        ///
        /// Custom Properties: Name/Value:
        /// appears_by_default = "1" | "0" | "true" | "false" | "yes" | "no"
        ///                      | "1" | "0" - UI pages that aren't filtered will include
        ///                      this field in query request slists and clists
        /// required = "1" | "0" | "true" | "false" | "yes" | "no" | "1" | "0" - Record IO
        /// will fail if this field is not present and non-empty foreign_key = "1" |
        /// "0" | "true" | "false" | "yes" | "no" | "1" | "0" - O to M relationship
        /// forward index - value fields must reference one and only
        /// 
        /// Alternative field-specific Property: Name/Value:
        ///
        /// formula = "QuickBase Query Language with Fields IncludedQuickBaseFormula"
        /// - Replace the query language field names with FID="6" notation and change its
        /// mode to virtual
        /// 
        /// Alphanumeric Field Types: Name/Value:
        /// last_validation_message = "xxx" - Reason Record IO typically fails valid text
        /// 
        /// Date, Timestamp Field Types: 
        ///
        /// Numeric Field Types: Name/Value:
        /// currency_format = "none" | "us_currency" | "euro" | "english_pounds" - if
        /// blank currency default is none 
        /// decimal_places = "0.0000000000", "0.000000000", "0.00000000", "0.0000000",
        /// "0.000000", "0.00000", "0.0000", "0.000", "0.00" - if blank decimal default
        /// is 2
        /// 
        /// Text Field Types: Name/Value:
        /// width = "0" - width for wrapping.
        /// compress =  "1" | "0" | "yes" | "no" | "true" | "false" - null means not
        /// compressed
        /// </param>
        /// <param name="fid">Field id the caller wants to modify.</param>
        public void SetFieldProperties( string dbid, NameValuePair[] properties, int fid )
        {
            try
            {
                SetFieldPropertiesInput setFieldPropertiesInput;
                setFieldPropertiesInput = new SetFieldPropertiesInput( _ticket,
                                                                       dbid,
                                                                       properties,
                                                                       fid );

                // <properties>'s <value> element contains CDATA, which 
                // ConvertObjectToXml does not generate, so we cannot use PostInputToQuickBase.

                string xml = setFieldPropertiesInput.ToXml();

                // As with ImportFromCSV, the request goes through ToXml, so the property values
                // can be sent inside CDATA. The response is deserialized separately below.
                string xmlString = PostXmlToQuickBase( xml,
                                                        setFieldPropertiesInput.action,
                                                        setFieldPropertiesInput.dbid );

                SetFieldPropertiesOutput setFieldPropertiesOutput;
                setFieldPropertiesOutput = (SetFieldPropertiesOutput)
                                               ConvertXmlToObject( xmlString,
                                                                   typeof(
                                                                       SetFieldPropertiesOutput ) );
                ThrowIfError( setFieldPropertiesOutput );
            }
            catch ( Exception exception )
            {
                LogException( exception );
                throw;
            }
        }

        #endregion FirstLevelAPIs
    }
}
