namespace Intuit.Jalrato.Map.Features.Metrix
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Net;
    using Intuit.Jalrato.Map.Features.Metrix.Models;
    using Intuit.Jalrato.Map.Features.Metrix.Tracing;
    using Intuit.Jalrato.Map.Core.Transport.QuickBase;
    using Intuit.Jalrato.Map.Features.QuickBaseApi;

    /// <summary>
    /// This writes events into one QuickBase application, identified by its id, app token and user
    /// ticket.
    /// </summary>
    internal class QuickBaseMetrixSender : MetrixSender
    {
        #region Constructors

        /// <summary>
        /// The values are only stored here. An empty ticket or application id throws
        /// InvalidOperationException only when GetQuickBaseClient runs.
        /// </summary>
        public QuickBaseMetrixSender(string applicationId, string applicationToken, string quickBaseTicket)
        {
            MetrixTraceSource.Instance.Enter();
            mApplicationId = applicationId;
            mApplicationToken = applicationToken;
            mQuickBaseTicket = quickBaseTicket;
            MetrixTraceSource.Instance.Exit();
        }

        #endregion

        #region Fields

        private string mApplicationId;
        private string mApplicationToken;
        private string mQuickBaseTicket;

        #endregion

        #region Methods
        /// <summary>
        /// This method, when passed a list of pre-initialized metrix events, adds them to QuickBase, 
        /// via the AddRecordsToQuickBase() function
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="events">
        /// The in-memory events to be saved to the QuickBase Database.  Any that are not saved
        /// are left in the list.  
        /// </param>
        /// <returns></returns>
        protected override Collection<int> SendWorker(MetrixClientConfiguration configuration, List<AbstractMetrixEvent> events)
        {
            // The loop repeats until SaveEventsToQuickBase returns an empty list, adding up the
            // row numbers from every pass. An empty input returns an empty collection without
            // contacting QuickBase.
            List<AbstractMetrixEvent> tmpEvents = events;
            Collection<int> tmpRowsSent = null ;
            Collection<int> rowsSent = new Collection<int>();
            while (tmpEvents.Count > 0) {
                // The save is dispatched through the first remaining event.
                tmpEvents = tmpEvents[0].SaveEventsToQuickBase(
                                                AddRecordsToQuickBase, 
                                                configuration, 
                                                tmpEvents,
                                                out tmpRowsSent );
                    foreach(int i in tmpRowsSent){
                        rowsSent.Add ( i);
                    }
            } // end while
            return rowsSent ;
        }

        /// <summary>
        /// Adds a collection of records to the quickbase.
        /// </summary>
        /// 
        /// <param name="databaseId">unique dbid of the table to add the records to</param>
        /// 
        /// <param name="records">collection of records to be added</param>
        /// 
        /// <param name="numberRecordsAdded">Ths will be set to the number of records actually added. This should always be 
        /// equal to the number of records to add. If it is not and no exception was thrown, we should log an error.</param>
        /// 
        /// <param name="numberRecordsInput">The number of records in the statement sent to the quickbase. Usually the number of 
        /// items in the list of records.</param>
        /// 
        /// <param name="numberRecordsUpdated">Probably always 0.</param>
        /// 
        /// <param name="recordIds">The list of recordIds of the records added.</param>
        /// 
        internal void AddRecordsToQuickBase(string databaseId, SortedList[] records, out int numberRecordsAdded, out int numberRecordsInput, out int numberRecordsUpdated, out int[] recordIds)
        {
            string databaseIdentifier = "" ; // the Identifer for the table to save the records to
            // databaseId is a table name. It is matched against the application's child tables,
            // ignoring case. If nothing matches, databaseIdentifier keeps its initial value.
            QuickBaseClient client = this.GetQuickBaseClient(databaseId, out databaseIdentifier);
            client.Import(databaseIdentifier, records, out numberRecordsAdded, out numberRecordsInput, out numberRecordsUpdated, out recordIds);
            // A partial import still throws, even though some rows were written. For example, 50
            // sent and 48 confirmed raises RemoteOperationException.
            if (records.Length != numberRecordsAdded) {
                throw new RemoteOperationException(String.Format(CultureInfo.InvariantCulture, "An attempt was made to add {0} Metrix Event records to the QuickBase but only {1} were confirmed as added.", records.Length, numberRecordsAdded));
            }
        }//end addRecordsToQuickBase

        /// <summary>
        /// The ticket is checked before the application id. The client talks to the receive-service
        /// host, not the configuration host.
        /// </summary>
        private QuickBaseClient GetQuickBaseClient(string databaseTableName, out string databaseIdentifier)
        {
            MetrixTraceSource.Instance.Enter();
            QuickBaseClient retVal = null;
            databaseIdentifier = "";
            try{
                if (!String.IsNullOrEmpty(this.mQuickBaseTicket))                {
                    retVal = new QuickBaseClient(this.mQuickBaseTicket, new Uri(MetrixConfiguration.Current.QuickBaseMetrixReceiveServiceHostName));
                    retVal.AppToken = this.mApplicationToken;
                } else {
                    throw new InvalidOperationException("No QuickBase ticket was specified. Unable to create Metrix database connection.");
                }

                if (!String.IsNullOrEmpty(this.mApplicationId))     {
                    GetSchemaOutput schema = retVal.GetSchema(this.mApplicationId);
                    string dbTableName ;
                    foreach( ChildDatabaseID db in schema.tableStructured.childDatabaseIDCollection.childDatabaseIDs){
                        dbTableName = db.name ;
                        // No break, so if several tables share the name, the last match wins.
                        if ( string.Compare(dbTableName, databaseTableName, StringComparison.OrdinalIgnoreCase) == 0 ){
                            databaseIdentifier = db.value ;
                        }
                    }
                }else        {
                    throw new InvalidOperationException("No applicationId was specified. Unable to get the database schema.");
                }

            }catch(WebException x ){
                // Errors are traced and rethrown unchanged. Exit is traced only on success.
                MetrixTraceSource.Instance.Error(x);
                throw;
            }catch(Exception e){
                MetrixTraceSource.Instance.Error(e );
                throw ;
            }
            MetrixTraceSource.Instance.Exit();
            return retVal;
        } // end method

        #endregion
    }
}
