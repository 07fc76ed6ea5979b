/*
 * Extends the base hosted-database client with three things: an optional application token added
 * to each posted request, the server's clock read from the last response, and a record import that
 * turns field id/value lists into CSV. Import posts through the overridden PostXmlToQuickBase, so
 * its request gets the token as well. ServerUtcDateTime can only be read after a response has been
 * received.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;
using Intuit.Jalrato.Map.Core.Transport.QuickBase;

namespace Intuit.Jalrato.Map.Features.QuickBaseApi
{
    /// <summary>
    /// A hosted-database client that works with a ticket issued earlier and an application token,
    /// and imports records given as field id/value lists.
    /// </summary>
    public class QuickBaseClient : Intuit.QuickBase.Util.QuickBaseClient
    {
        /// <summary>
        /// No login happens here; the ticket goes to the base client, and Import later sends it as
        /// Ticket.
        /// </summary>
        public QuickBaseClient( string ticket, Uri quickBaseVirtualHost )
            : base( ticket, quickBaseVirtualHost )
        {
        }

        /// <summary>
        /// Sent with every request when set.
        /// </summary>
        public string AppToken { get; set; }

        /// <summary>
        /// The server's clock, from the Date header of the last response.
        /// </summary>
        public DateTime ServerUtcDateTime
        {
            get
            {
                // ResponseHeaders is null until a response arrives, and the lookup gives null when
                // the response had no Date header; both cases end in the exception below.
                string date = ResponseHeaders == null ? null : ResponseHeaders["Date"];
                if ( date == null )
                {
                    throw new InvalidOperationException( "No response with a Date header has been received." );
                }
                // AssumeUniversal treats a date with no zone as UTC, and AdjustToUniversal keeps
                // the result in UTC instead of converting it to local time.
                return DateTime.Parse( date, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal );
            }
        }

        /// <summary>
        /// The request is rewritten only when a token is set; otherwise the XML passes through
        /// unchanged.
        /// </summary>
        protected override string PostXmlToQuickBase( string inputAsXml, string quickBaseAction, string dbid )
        {
            if ( AppToken != null )
            {
                XmlDocument document = new XmlDocument();
                // Malformed input XML throws here, before anything is posted.
                document.LoadXml( inputAsXml );
                XmlElement appToken = document.CreateElement( "apptoken" );
                appToken.InnerText = AppToken;
                // The token becomes the last child of the root element, after the fields the
                // request already holds.
                document.DocumentElement.AppendChild( appToken );
                inputAsXml = document.OuterXml;
            }
            return base.PostXmlToQuickBase( inputAsXml, quickBaseAction, dbid );
        }

        /// <summary>
        /// A query with no options when options is null.
        /// </summary>
        public void DoQuery( string dbid,
                             string query,
                             int[] clist,
                             int[] slist,
                             DoQueryOptions? options,
                             out DataTable dataTable,
                             out SortedList[] records,
                             out SortedList fieldIDs )
        {
            // A null options becomes the enum's zero value before the base query runs.
            base.DoQuery( dbid, query, clist, slist, options ?? 0, out dataTable, out records, out fieldIDs );
        }

        /// <summary>
        /// Adds (or, where a record id is given in field 3, updates) one record for each list of
        /// field id/value pairs, through API_ImportFromCSV. The record ids come back in the order
        /// of the records.
        /// </summary>
        public void Import( string dbid,
                            SortedList[] records,
                            out int numberRecordsAdded,
                            out int numberRecordsInput,
                            out int numberRecordsUpdated,
                            out int[] recordIds )
        {
            try
            {
                // Builds the union of field ids over all records, in first-seen order; for
                // {6:a,7:b} and {7:c,8:d} it gives 6,7,8. Every key must be a boxed int, or the
                // cast throws. This list fixes the CSV column order and is also sent as the column
                // map.
                List<int> fids = new List<int>();
                foreach ( SortedList record in records )
                {
                    foreach ( object key in record.Keys )
                    {
                        if ( !fids.Contains( (int)key ) )
                        {
                            fids.Add( (int)key );
                        }
                    }
                }

                StringBuilder csv = new StringBuilder();
                foreach ( SortedList record in records )
                {
                    // Each row gets one column per collected id, so a record lacking a field still
                    // gets its comma; with ids 6,7,8 the record {7:c} becomes ,"c", followed by a
                    // newline.
                    for ( int i = 0; i < fids.Count; i++ )
                    {
                        if ( i > 0 )
                        {
                            csv.Append( ',' );
                        }
                        // The SortedList indexer gives null for a missing key, so a missing field
                        // and a null value both leave the column empty.
                        object value = record[fids[i]];
                        if ( value != null )
                        {
                            string text = ConvertDotNetObjectToQuickBaseString( value );
                            // Backslashes are doubled before quotes are escaped, so the
                            // backslashes added for quotes are not doubled again; a"b is written
                            // as "a\"b".
                            csv.Append( '"' ).Append( text.Replace( "\\", "\\\\" ).Replace( "\"", "\\\"" ) ).Append( '"' );
                        }
                    }
                    csv.Append( '\n' );
                }

                // The id array lists the columns in the same order as the loop above wrote them.
                ImportFromCSVInput importFromCSVInput = new ImportFromCSVInput( Ticket, dbid, csv.ToString(), fids.ToArray(), false );
                string xmlString = PostXmlToQuickBase( importFromCSVInput.ToXml(), importFromCSVInput.action, importFromCSVInput.dbid );
                ImportFromCSVOutput importFromCSVOutput = (ImportFromCSVOutput)ConvertXmlToObject( xmlString, typeof( ImportFromCSVOutput ) );
                ThrowIfError( importFromCSVOutput );

                numberRecordsAdded = importFromCSVOutput.num_recs_added;
                numberRecordsInput = importFromCSVOutput.num_recs_input;
                numberRecordsUpdated = importFromCSVOutput.num_recs_updated;
                // The response may carry no record ids; callers then get an empty array instead of
                // null.
                recordIds = importFromCSVOutput.rids ?? new int[0];
            }
            catch ( Exception exception )
            {
                // Any failure in building, posting, parsing or checking the import is logged and
                // then rethrown with its original stack trace; the out values stay unset on this
                // path.
                LogException( exception );
                throw;
            }
        }
    }
}
