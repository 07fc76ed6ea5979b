using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using Intuit.Jalrato.Map.Features.Metrix.Models;
using Intuit.Jalrato.Map.Features.Metrix.Persistence;
using Intuit.Jalrato.Map.Features.Metrix.Tracing;
using Intuit.Jalrato.Map.Features.Metrix.Transport;
using Intuit.Jalrato.Map.Features.Metrix.Xml;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    /// <summary>
    /// Base for every queued usage event. An instance is serialized with ToXml into a queue row
    /// together with its assembly-qualified type name, and later sent to the SOAP service grouped
    /// by ApplicationConfigurationId. Derived types override Validate and implement
    /// SaveEventsToQuickBase.
    /// </summary>
    public abstract class AbstractMetrixEvent
    {
        #region Constructors

        #region Overloaded
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractMetrixEvent"/> class.
        /// </summary>
        /// <param name="applicationConfigurationId">The application configuration id.</param>
        protected AbstractMetrixEvent(int applicationConfigurationId)
        {
            // The caller's id takes precedence here; only the parameterless constructor reads
            // MetrixConfiguration.CurrentApplicationConfigurationId.
            ApplicationConfigurationId = applicationConfigurationId;
            // Local time, not UTC. Neither constructor sets CreatedNetworkUtcDateTime.
            CreatedLocalDateTime = DateTime.Now;

            //The cached source id has a value during app life cycle therefore use it
            if (SourceID != null)
                MetrixEventSource = SourceID.Value;

            // Every constructor must call this, because both async notifications are posted
            // through the two callbacks it creates.
            InitializeDelegates();
        }
        #endregion

        #region Default
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractMetrixEvent"/> class.
        /// </summary>
        protected AbstractMetrixEvent()
            : base()
        {
            CreatedLocalDateTime = DateTime.Now;
            // Read once at construction, so a later change of the current configuration does not
            // move an existing event. It may be null, in which case Validate rejects the event
            // before it is queued.
            ApplicationConfigurationId = MetrixConfiguration.CurrentApplicationConfigurationId;

            //The cached source id has a value during app life cycle therefore use it
            if (SourceID != null)
                MetrixEventSource = SourceID.Value;

            InitializeDelegates();
        }
        #endregion

        #endregion


        #region Internal Properties

        /// <summary>
        /// Gets or sets the ApplicationConfigurationId.
        /// </summary>
        /// <value>
        /// The ApplicationConfigurationId.
        /// </value>
        public int? ApplicationConfigurationId { get; set; }

        /// <summary>
        /// Gets or sets the metrix event source.
        /// </summary>
        /// <value>
        /// The metrix event source.
        /// </value>
        public Guid MetrixEventSource { get; set; }

        /// <summary>
        /// Gets or sets the local date and time the event was created.
        /// </summary>
        /// <value>
        /// The local creation date and time.
        /// </value>
        public DateTime CreatedLocalDateTime { get; set; }

        public DateTime CreatedNetworkUtcDateTime { get; set; }

        /// <summary>
        /// Gets or sets the throttling percentage.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float ThrottlingPercentage { get; set; }
        #endregion

        #region Internal Static Properties

        #region Delegates
        /// <summary>
        /// Signature passed to SaveEventsToQuickBase implementations for writing records. The out
        /// parameters report the input, added and updated counts and the ids of the written
        /// records.
        /// </summary>
        internal protected delegate void AddMetrixRecords(string databaseId, SortedList[] records, out int numberRecordsAdded, out int numberRecordsInput, out int numberRecordsUpdated, out int[] recordIds);
        #endregion

        /// <summary>
        /// Process-wide cache shared by all event types. Only CurrentMetrixEventSource assigns it,
        /// and nothing in this class clears it.
        /// </summary>
        private static Guid? SourceID;
        #endregion

        #region Public Static Properties

        #region CurrentMetrixEventSource

        /// <summary>
        /// Gets the current error source.
        /// </summary>
        /// <value>
        /// The current error source.
        /// </value>
        /// <exception cref="MetrixException"></exception>
        public static Guid CurrentMetrixEventSource
        {
            // Returns the cached source id, loading it from the client profile store on first use.
            // Every failure reaches the caller as a MetrixException, and a
            // LocalPersistenceOperationException passes through unwrapped.
            get
            {
                // A MetrixSource that is not a valid Guid makes Guid.Parse throw FormatException,
                // which the second catch wraps.
                try
                {
                    //Add entry to log
                    MetrixTraceSource.Instance.Enter();

                    //The cached source is unavailable and must be grabbed from persistent storage
                    if (SourceID == null)
                    {
                        //Add entry to log
                        MetrixTraceSource.Instance.Info("Retrieving MetrixEventSource from persistent storage.");

                        //Establish the synchronizing mutex
                        using (var dataAccessMutex = MetrixClientProfileBase.GetNewMutex())
                        {
                            //Working with client profile data, wait on synchronizing mutex
                            try
                            {
                                //Attempt to gain exclusive access
                                dataAccessMutex.WaitOnMutex(5 * 1000); //5 seconds

                                //Create context for fetching the client profile
                                using (var context = MetrixClientProfileBase.GetClientProfile().MetrixClientProfileEntitiesObjectContext)
                                {
                                    //Create lambda query
                                    var query = context.ClientProfiles.Select(metrixClientProfile => metrixClientProfile);

                                    //Look for instance, otherwise throw an exception
                                    if (query != null && query.Count() == 1)
                                    {
                                        //Obtain reference
                                        var clientProfile = query.First();

                                        //Cache source id
                                        SourceID = Guid.Parse(clientProfile.MetrixSource);

                                        //Add entry to log
                                        MetrixTraceSource.Instance.Info(string.Format(CultureInfo.InvariantCulture, "Successfully retrieved MetrixEventSource={0}", SourceID.Value));
                                    }
                                    else //Multiple or zero instances found  in database
                                    {
                                        // Zero rows and several rows are both rejected. No row is
                                        // picked unless the count is exactly one.
                                        throw new LocalPersistenceOperationException("The global persistent storage is in an unexpected state. There should be exactly one record in the ClientProfile table.");
                                    }//end[]
                                }//using context
                            }
                            finally
                            {
                                //Release data access mutex
                                dataAccessMutex.ReleaseMutex();
                            }//end finally
                        }//using NamedSystemMutex
                    }//end[if]

                    // Reached only once SourceID is set, either earlier or by the block above;
                    // every failure path throws before this line.
                    return SourceID.Value;
                }
                catch (MetrixException exception)
                {
                    //Add entry to log
                    MetrixTraceSource.Instance.Error("There was a problem while attempting to retrieve the MetrixEventSource.", exception);

                    //Rethrow
                    throw;
                }
                catch (Exception exception)
                {
                    //Add entry to log
                    MetrixTraceSource.Instance.Error("There was a problem while attempting to retrieve the MetrixEventSource.", exception);

                    //Wrap and rethrow
                    throw new MetrixException("There was a problem while attempting to retrieve the MetrixEventSource.", exception);
                }
                finally
                {
                    //Add entry to log
                    MetrixTraceSource.Instance.Exit();
                }//end[try-catch-finally]
            }//get
        }//CurrentMetrixEventSource
        #endregion
        #endregion

        #region Public Instance Methods

        #region AddToSendQueue

        /// <summary>
        /// Adds this event to a Metrix send queue.
        /// </summary>
        /// <exception cref="MetrixException"></exception>
        public void AddToSendQueue()
        {
            // Synchronous path. Passing a null AsyncOperation makes the worker rethrow errors
            // instead of raising AddToSendQueueCompleted.
            try
            {
                //Add entry to log
                MetrixTraceSource.Instance.Enter();

                //Perform validation
                Validate();

                //Invoke worker synchronously
                AddToSendQueueWorker(null);
            }
            catch (MetrixException exception)
            {
                //Add entry to log
                MetrixTraceSource.Instance.Error("There was a problem while calling AddToSendQueueWorker.", exception);

                //Rethrow
                throw;
            }
            catch (Exception exception)
            {
                //Add entry to log
                MetrixTraceSource.Instance.Error("There was a problem while calling AddToSendQueueWorker.", exception);

                //Wrap and rethrow
                throw new MetrixException("There was a problem while calling AddToSendQueueWorker.", exception);
            }
            finally
            {
                //Add entry to log
                MetrixTraceSource.Instance.Exit();
            }//end[try]
        }//AddToSendQueue
        #endregion

        #region AddToSendQueueAsync
        /// <summary>
        /// Adds this event to a Metrix send queue asynchronously.
        /// </summary>
        /// <returns>The unique id identifying the asynchronous operation.</returns>
        /// <exception cref="MetrixException"></exception>

        public long AddToSendQueueAsync()
        {
            // Validation runs on the calling thread, so a missing ApplicationConfigurationId is
            // thrown here rather than reported through AddToSendQueueCompleted.
            try
            {
                //Add entry to log
                MetrixTraceSource.Instance.Enter();

                //Perform validation
                Validate();

                //Generate a unique id
                long id = GenerateUniqueId();

                // The userState could be any object that the client can use to distinguish
                // this asynchronous operation from other operations that might be pending.
                var asyncOp = AsyncOperationManager.CreateOperation(id);

                // The operation is tracked before the worker starts, and the worker removes it
                // from a pool thread, hence the shared lock. An id repeated while still pending
                // would overwrite the earlier entry.
                lock (mAddToSendQueueUserStateToLifetime.SyncRoot)
                {
                    //Track the asynchronous operation
                    mAddToSendQueueUserStateToLifetime[id] = asyncOp;
                }

                //Start the asynchronous operation
                var worker = new AddToSendQueueWorkerEventHandler(AddToSendQueueWorker);
                // The worker runs on a thread-pool thread. Progress and completion reach
                // subscribers through the SynchronizationContext captured by CreateOperation, so
                // handlers run in the caller's context when one exists.
                worker.BeginInvoke(asyncOp, null, null);

                //Return the unique id
                return id;
            }
            catch (MetrixException exception)
            {
                //Add entry to log
                MetrixTraceSource.Instance.Error("There was a problem while scheduling an AddToSendQueueAsync operation.", exception);

                //Rethrow
                throw;
            }
            catch (Exception exception)
            {
                //Add entry to log
                MetrixTraceSource.Instance.Error("There was a problem while scheduling an AddToSendQueueAsync operation.", exception);

                //Wrap and rethrow
                throw new MetrixException("There was a problem while scheduling an AddToSendQueueAsync operation.", exception);
            }
            finally
            {
                //Add entry to log
                MetrixTraceSource.Instance.Exit();
            }//end[try]
        }//AddToSendQueueAsync
        #endregion
        #endregion

        #region Protected Methods
        /// <summary>
        /// Performs validation on this instance.  Deriving classes should override this method and perform 
        /// custom valiadation logic, but should not forget to call the base implementation.
        /// </summary>
        /// <exception cref="MetrixDataException">Thrown if the <see cref="ApplicationConfigurationId" /> instance property is null.</exception>
        protected virtual void Validate()
        {
            //Ensure the ApplicationConfigurationId is set
            if (ApplicationConfigurationId == null)
                throw new MetrixDataException("The ApplicationConfigurationId must be set before this item can be added to the queue.");
        }//end[Validate]
        #endregion

        #region Private Fields

        /// <summary>
        /// Pending async operations, keyed by the id returned from AddToSendQueueAsync. Every
        /// access holds SyncRoot.
        /// </summary>
        HybridDictionary mAddToSendQueueUserStateToLifetime = new HybridDictionary();

        private SendOrPostCallback onAddToSendQueueProgressChangedDelegate;

        private SendOrPostCallback onAddToSendQueueCompletedDelegate;
        #endregion

        #region Asynchronous Event Support
        #region AddToSendQueueProgressChanged
        private EventHandler<AddToSendQueueProgressChangedEventArgs> AddToSendQueueProgressChangedHandler;

        /// <summary>
        /// Occurs when progress is reported while running the AddToSendQueueAsync method.  This event is fired within the 
        /// context that the AddToSendQueueAsync method was called in (e.g.: a WPF Dispatcher Thread or an ASPNET synchronization
        /// context thread, or a Win32 thread).
        /// </summary>
        public event EventHandler<AddToSendQueueProgressChangedEventArgs> AddToSendQueueProgressChanged
        {
            // Lock-free subscription. Delegates are immutable, so Combine builds a new list and
            // CompareExchange publishes it only if no other thread swapped the field in the
            // meantime; otherwise the loop retries with the newer value.
            add
            {
                var original = AddToSendQueueProgressChangedHandler;
                EventHandler<AddToSendQueueProgressChangedEventArgs> current;

                do
                {
                    current = original;
                    var composed = (EventHandler<AddToSendQueueProgressChangedEventArgs>)Delegate.Combine(current, value);
                    original = System.Threading.Interlocked.CompareExchange(ref AddToSendQueueProgressChangedHandler, composed, current);
                } while (original != current);
            }//add
            // Same retry loop for unsubscribing. Removing a handler that was never added leaves
            // the list unchanged.
            remove
            {
                var original = AddToSendQueueProgressChangedHandler;
                EventHandler<AddToSendQueueProgressChangedEventArgs> current;

                do
                {
                    current = original;
                    var composed = (EventHandler<AddToSendQueueProgressChangedEventArgs>)Delegate.Remove(current, value);
                    original = System.Threading.Interlocked.CompareExchange(ref AddToSendQueueProgressChangedHandler, composed, current);
                } while (original != current);
            }//remove
        }//AddToSendQueueProgressChanged
        #endregion

        #region AddToSendQueueCompleted
        private EventHandler<AddToSendQueueCompletedEventArgs> AddToSendQueueCompletedHandler;

        /// <summary>
        /// Occurs when the AddToSendQueueAsync method has completed.  This event is fired within the 
        /// context that the AddToSendQueueAsync method was called in (e.g.: a WPF Dispatcher Thread or an ASPNET synchronization
        /// context thread, or a Win32 thread).
        /// </summary>
        public event EventHandler<AddToSendQueueCompletedEventArgs> AddToSendQueueCompleted
        {
            // Same compare-and-swap pattern as AddToSendQueueProgressChanged.
            add
            {
                var original = AddToSendQueueCompletedHandler;
                EventHandler<AddToSendQueueCompletedEventArgs> current;

                do
                {
                    current = original;
                    var composed = (EventHandler<AddToSendQueueCompletedEventArgs>)Delegate.Combine(current, value);
                    original = System.Threading.Interlocked.CompareExchange(ref AddToSendQueueCompletedHandler, composed, current);
                } while (original != current);
            }//add
            // Same compare-and-swap pattern as the remove accessor above.
            remove
            {
                var original = AddToSendQueueCompletedHandler;
                EventHandler<AddToSendQueueCompletedEventArgs> current;

                do
                {
                    current = original;
                    var composed = (EventHandler<AddToSendQueueCompletedEventArgs>)Delegate.Remove(current, value);
                    original = System.Threading.Interlocked.CompareExchange(ref AddToSendQueueCompletedHandler, composed, current);
                } while (original != current);
            }//remove
        }//AddToSendQueueCompleted
        #endregion

        private void InitializeDelegates()
        {
            onAddToSendQueueProgressChangedDelegate = new System.Threading.SendOrPostCallback(ReportAddToSendQueueProgress);
            onAddToSendQueueCompletedDelegate = new System.Threading.SendOrPostCallback(AddToSendQueueOperationCompleted);
        }//end[InitializeDelegates]

        /// <summary>
        /// Runs on the captured context. The argument always comes from
        /// AddToSendQueueCompletionMethod.
        /// </summary>
        private void AddToSendQueueOperationCompleted(object operationState)
        {
            var e = operationState as AddToSendQueueCompletedEventArgs;
            OnAddToSendQueueCompleted(e);
        }//end[AddToSendQueueOperationCompleted]

        private void ReportAddToSendQueueProgress(object state)
        {
            var e = state as AddToSendQueueProgressChangedEventArgs;
            OnAddToSendQueueProgressChanged(e);
        }//end[ReportAddToSendQueueProgress]

        /// <summary>
        /// The handler is copied to a local so a concurrent unsubscribe cannot null it between the
        /// check and the call.
        /// </summary>
        private void OnAddToSendQueueCompleted(AddToSendQueueCompletedEventArgs e)
        {
            // Este evento es lanzado en el hilo que se creo.
            var handler = AddToSendQueueCompletedHandler;
            if (handler != null)
            {
                handler(this, e);
            }//end[if]
        }//end[OnAddToSendQueueCompleted]

        /// <summary>
        /// Same local copy as OnAddToSendQueueCompleted, for the same reason.
        /// </summary>
        private void OnAddToSendQueueProgressChanged(AddToSendQueueProgressChangedEventArgs e)
        {
            // Este evento es lanzado en el hilo que se creo.
            var handler = AddToSendQueueProgressChangedHandler;
            if (handler != null)
            {
                handler(this, e);
            }//end[if]
        }//end[OnAddToSendQueueProgressChanged]

        /// <summary>
        /// This must be the last use of asyncOp: PostOperationCompleted ends the operation, and any
        /// later Post on it throws InvalidOperationException. The tracking entry is removed first
        /// so a finished operation does not stay in the dictionary.
        /// </summary>
        private void AddToSendQueueCompletionMethod(Exception exception, AsyncOperation asyncOp)
        {
            // Basic Clean-up (remove references) 

            lock (mAddToSendQueueUserStateToLifetime.SyncRoot)
            {
                mAddToSendQueueUserStateToLifetime.Remove(asyncOp.UserSuppliedState);
            }//end[lock]

            //Finally, raise completion event
            var completedArgs = new AddToSendQueueCompletedEventArgs(exception, asyncOp.UserSuppliedState);
            asyncOp.PostOperationCompleted(onAddToSendQueueCompletedDelegate, completedArgs);
        }//end[AddToSendQueueCompletionMethod]

        /// <summary>
        /// Shared by both entry points. When asyncOp is null, errors are rethrown. Otherwise they
        /// arrive as the Error of AddToSendQueueCompleted and nothing is thrown on the pool thread.
        /// Progress is only ever reported as 0 and 100.
        /// </summary>
        private void AddToSendQueueWorker(AsyncOperation asyncOp)
        {
            try
            {
                //Add entry to log
                MetrixTraceSource.Instance.Enter();

                //Check for async
                if (asyncOp != null)
                {
                    //Raise progress indicator
                    var progressChangedArgs =
                        new AddToSendQueueProgressChangedEventArgs(0, asyncOp.UserSuppliedState);
                    asyncOp.Post(onAddToSendQueueProgressChangedDelegate, progressChangedArgs);

                    //Give up time slice so the posting thread can modify its progress report:
                    System.Threading.Thread.Sleep(0);
                }

                // Validate has already ensured the id is set, so Value does not throw here.
                var queue = MessageQueueBase.GetMessageQueue(ApplicationConfigurationId.Value);

                using (var context = queue.MetrixEntitiesObjectContext)
                {

                    // Only unprocessed items count towards the limit.
                    var query = context.QueueItems.Where(queueItem => queueItem.Processed == false);
                    // Both limits are checked before the insert, so an item is refused only when a
                    // limit is already exceeded. For example, with a limit of 100, item 101 is
                    // still stored and item 102 is refused.
                    var maxItemsAllowed = MetrixConfiguration.Current.MaxQueueItemsAllowed;
                    var maxDataStoreSize = MetrixConfiguration.Current.MaxDataStoreSizeInMB;

                    //Wont store new items if the count exceeds queue max item count
                    if (query.Count() > maxItemsAllowed)
                        throw new MetrixException(string.Format(CultureInfo.InvariantCulture, "Maximum queue items ({0}) in storage exceeded. No new queue items were stored", maxItemsAllowed));

                    //Wont store new items if the count exceeds queue max file size
                    if (queue.MetrixQueueFileSize > maxDataStoreSize)
                        throw new MetrixException(string.Format(CultureInfo.InvariantCulture, "Maximum queue file size ({0}) exceeded. No new queue items were stored", maxDataStoreSize));


                    // The source must be set before ToXml below so the stored XML carries it.
                    // Events constructed before the cache was filled have not had it assigned
                    // until this point.
                    if (SourceID != null)
                        MetrixEventSource = SourceID.Value;
                    else
                        MetrixEventSource = CurrentMetrixEventSource;

                    //Create item
                    var item = new QueueItem
                                   {
                                       CreateDate = DateTime.Now,
                                       Processed = false,
                                       Content = this.ToXml(),
                                       AssemblyQualifiedContentType = this.GetType().AssemblyQualifiedName,
                                       NumberOfConsecutiveFailedProcessAttempts = 0
                                   };

                    //Data exchange sequence
                    try
                    {
                        // A static mutex, so writes from all instances and threads are serialized.
                        // It is acquired and released in this one method because a Mutex must be
                        // released by the thread that owns it.
                        dataAccessMutex.WaitOne();
                        context.AddToQueueItems(item);
                        context.SaveChanges();
                    }
                    catch (Exception exception)
                    {
                        //Wrap and rethrow
                        throw new LocalPersistenceOperationException("There was a problem accessing and writing to the local persistent storage.", exception);
                    }
                    finally
                    {
                        dataAccessMutex.ReleaseMutex();
                    }
                }//using context

                // Reached only when the insert succeeded.
                if (asyncOp != null)
                {
                    //Report 100% complete
                    var progressChangedArgs = new AddToSendQueueProgressChangedEventArgs(100,
                                                                                         asyncOp.UserSuppliedState);
                    asyncOp.Post(onAddToSendQueueProgressChangedDelegate, progressChangedArgs);

                    //Notify that operation completed
                    AddToSendQueueCompletionMethod(null, asyncOp);
                }//end[if]
            }//end[try]
            catch (MetrixException exception)
            {
                //Add entry to log
                MetrixTraceSource.Instance.Error("There was a problem adding the event to the send queue.", exception);

                //Check for async
                if (asyncOp != null)
                {
                    //Notify that operation completed
                    AddToSendQueueCompletionMethod(exception, asyncOp);
                }
                else
                {
                    //Rethrow
                    throw;
                }//end[else]
            }//end[catch]
            catch (Exception exception)
            {
                //Wrap exception
                var wrappedException = new MetrixException("There was a problem adding the event to the send queue.", exception);

                //Add entry to log
                MetrixTraceSource.Instance.Error(wrappedException);

                //Check for async
                if (asyncOp != null)
                {
                    //Notify that operation completed
                    AddToSendQueueCompletionMethod(wrappedException, asyncOp);
                }
                else
                {
                    //Rethrow
                    throw wrappedException;
                }//end[else]
            }//end[catch]
            finally
            {
                //Add entry to log
                MetrixTraceSource.Instance.Exit();
            }//end[try-catch-finally]
        }//end[AddToSendQueueWorker]
        #endregion

        #region Private Data
        private delegate void AddToSendQueueWorkerEventHandler(AsyncOperation asyncOp);
        /// <summary>
        /// Unnamed, so it serializes access only within this process.
        /// </summary>
        static Mutex dataAccessMutex = new Mutex();
        #endregion

        #region Private Instance Methods

        /// <summary>
        /// The id is the first 8 bytes of a new Guid. Distinct ids are likely but not guaranteed.
        /// </summary>
        private long GenerateUniqueId()
        {
            //Get byte array of a new guid
            var buffer = Guid.NewGuid().ToByteArray();
            return BitConverter.ToInt64(buffer, 0);
        }//end[GenerateUniqueId]
        #endregion

        #region Save Event Methods
        /// <summary>
        /// Each concrete event type supplies its own implementation; addRecordMethod performs the
        /// writes.
        /// </summary>
        internal protected abstract List<AbstractMetrixEvent> SaveEventsToQuickBase(AddMetrixRecords addRecordMethod, MetrixClientConfiguration config, List<AbstractMetrixEvent> events, out Collection<int> transactionIds);

        /// <summary>
        /// Sends all events in one SOAP call, with one event set per ApplicationConfigurationId.
        /// Every event must have that id set, or Value throws. A non-zero responseCode throws
        /// MetrixException, and the NotImplementedException for an unknown protocol is not wrapped
        /// here. On success the returned list is always empty and transactionIds holds the single
        /// transaction id.
        /// </summary>
        internal List<AbstractMetrixEvent> SaveEventsToSoapWebService(MetrixClientConfiguration config, List<AbstractMetrixEvent> events, out Collection<int> transactionIds)
        {
            // Assigned first so the out parameter is set on every return.
            transactionIds = new Collection<int>();

            MetrixEventManagerServiceSoapClient metrixEventManagerService;

            //Configure web service client
            if (config.SoapWebServiceSoapProtocolVersion.Equals("SOAP 1.1", StringComparison.OrdinalIgnoreCase))
            {
                // The version text is compared ignoring case, so "soap 1.1" also selects Soap11.
                metrixEventManagerService = new MetrixEventManagerServiceSoapClient(config.SoapWebServiceEndpointUrl, System.Web.Services.Protocols.SoapProtocolVersion.Soap11);
            }
            else if (config.SoapWebServiceSoapProtocolVersion.Equals("SOAP 1.2", StringComparison.OrdinalIgnoreCase))
            {
                metrixEventManagerService = new MetrixEventManagerServiceSoapClient(config.SoapWebServiceEndpointUrl, System.Web.Services.Protocols.SoapProtocolVersion.Soap12);
            }
            else //Neither SOAP 1.1 nor SOAP 1.2 but something else
            {
                throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "The SOAP Protocol: '{0}' is not supported.  Metrix cannot be sent to the Metrix Endpoint called: '{1}'", config.SoapWebServiceSoapProtocolVersion, config.EndpointName));
            }

            //Break the events list into lists per application configuration
            var eventsByAppId = new Dictionary<int, List<AbstractMetrixEvent>>();
            // Keeps first-seen order, so event sets are sent in the order each id first appears in
            // events, which the dictionary alone would not guarantee. The config stores the
            // throttling percentage times 1000: 12500 becomes 12.5, and every event in the batch
            // is stamped with that value before serialization.
            var appIds = new List<int>();

            //Convert Throttling Percentage
            float throttlingPercentage = (float)(config.ThrottlingPercentageTimes1000 / 1000.0f);

            //Track the different concrete metrix types
            var eventTypes = new List<Type>();

            //Iterate first on events to aggregate
            foreach (var evt in events)
            {
                //Ensure the application config id has a list entry
                if (!eventsByAppId.ContainsKey(evt.ApplicationConfigurationId.Value))
                {
                    //Track the application ids
                    appIds.Add(evt.ApplicationConfigurationId.Value);

                    //Add the app id to the dictionary
                    eventsByAppId.Add(evt.ApplicationConfigurationId.Value, new List<AbstractMetrixEvent>());
                }//end[if]

                //Track event types
                if (!eventTypes.Contains(evt.GetType()))
                    eventTypes.Add(evt.GetType());

                //Set throttle percentage
                evt.ThrottlingPercentage = throttlingPercentage;

                //Add the event to the per-app id list
                eventsByAppId[evt.ApplicationConfigurationId.Value].Add(evt);
            }//end[foreach]

            //Build the event sets for each config id
            var eventSetList = new List<metrixEventSet>();
            foreach (var id in appIds)
            {
                // Every set is serialized with the full list of concrete types in the batch, not
                // only the types present in that set.
                var eventSet = new metrixEventSet { appConfigurationID = id, appConfigurationIDSpecified = true, eventPayload = eventsByAppId[id].ToArray().ToXml(eventTypes.ToArray()) };
                eventSetList.Add(eventSet);
            }//end[foreach]

            //Perform outcall

            var response = metrixEventManagerService.addEvents(eventSetList.ToArray());

            // Any non-zero code fails the whole batch; no partial success is reported.
            if (response.responseCode != 0) //Read operation failed
                throw new MetrixException("Web service returned status: '" + response.responseCode + "' with message: '" + response.responseMessage + "'");


            // One transaction id covers all event sets sent in this call.
            transactionIds.Add(response.transactionId);

            return new List<AbstractMetrixEvent>();

        }//end[SaveEventsToSoapWebService]

        #endregion
    }//end[AbstractMetrixEvent]
}//end[Intuit.Spc.Map.Features.Metrix]
