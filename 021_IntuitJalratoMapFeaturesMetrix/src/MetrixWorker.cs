using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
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
    /// This class is capable of performing Metrix operations asynchronously. It operates specifically on
    /// a Metrix instance or globally on all registered Metrix instances as determined by the ProcessingScope.
    /// </summary>
   public class MetrixWorker
    {
        private ProcessingScope mProcessingKind;
        private List<long> mApplicationConfigurationIds = new List<long>();
        /// <summary>
        /// This is static so that one successful configuration check supplies the time correction
        /// for every worker and database in the process.
        /// </summary>
        private static TimeSpan? NetworkUtcOffset = null;
        /// <summary>
        /// This maps each task id to its AsyncOperation. A missing key means the task was stopped.
        /// All writes take the SyncRoot lock.
        /// </summary>
        private HybridDictionary mMetrixWorkerUserStateToLifetime = new HybridDictionary();

        /// <summary>
        /// Constructor that allows the consumer to specify what needs to be executed. It could be operating on
        /// a specific database based off the CurrentApplicationConfigurationId or globally across all registered
        /// databases and appIds.
        /// </summary>
        /// <param name="instructions"></param>
        public MetrixWorker(ProcessingScope instructions)
        {
            // The scope decides where the application ids come from. Specific fixes one id here,
            // while Global leaves the list empty and fills it at the start of every processing
            // cycle.
            mProcessingKind = instructions;

            switch (mProcessingKind)
            {
                case ProcessingScope.Specific:
                    // A specific worker cannot exist without an id, so failing here avoids a
                    // worker that would silently process nothing.
                    if (!MetrixConfiguration.CurrentApplicationConfigurationId.HasValue)
                    {
                        throw new MetrixDataException("The MetrixWorker cannot be initialized without a value for ApplicationConfigurationId. If you are going to call the default contstructor for MetrixWorker you must first set AbstractMetrixEvent.CurrentApplicationConfigurationId");
                    }
                    mApplicationConfigurationIds.Add(MetrixConfiguration.CurrentApplicationConfigurationId.Value);
                    InitializeDelegates();
                    break;
                case ProcessingScope.Global:
                    InitializeDelegates();
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// This is the event consumers can subscribe to to be notified when MetrixWorker has made progress.
        /// </summary>
        public event EventHandler<MetrixWorkerProgressChangedEventArgs> MetrixWorkerProgressChanged;

        /// <summary>
        /// This is the event consumers can subscribe to to be notified when MetrixWorker has finished doing its work.
        /// </summary>
        public event EventHandler<MetrixWorkerCompletedEventArgs> MetrixWorkerCompleted;
        
        /// <summary>
        /// This flag indicates whether the sending of Metrix globally accross all registered
        /// databases and appIds is enabled or not. When disabled, no Metrix work will happen
        /// across any databse or appId regardless whether they have been enabled specifically.
        /// </summary>
        public static bool IsMetrixSendingGloballyEnabled
        {
            get 
            {
                bool isMetrixSendingEnabled;
                try
                {
                    MetrixTraceSource.Instance.Enter();

                    isMetrixSendingEnabled = false;

                    // Reads and writes of the client profile run under the named system mutex so
                    // other processes sharing the store do not interleave with this update.
                    using (NamedSystemMutex mutex = MetrixClientProfileBase.GetNewMutex())
                    {
                        try
                        {
                            mutex.WaitOnMutex(5000);
                            using (var metrixClientProfileEntities = MetrixClientProfileBase.GetClientProfile().MetrixClientProfileEntitiesObjectContext)
                            {
                                //Enumerate the table to get at the records rather than metatable objects
                                IQueryable<ClientProfile> clientProfilesQueried = from clientProfile in metrixClientProfileEntities.ClientProfiles
                                                                                  select clientProfile;
                                
                                //If the table can be correctly retrieved, it should have 1 record
                                //if there is no record in the ClientProfile table, then there is chicken-and-egg-problem
                                //insofar as there is no table ID to set the flag for.
                                if ((null == clientProfilesQueried) || (clientProfilesQueried.Count() != 1))
                                {
                                    throw new LocalPersistenceOperationException("There is not exactly 1 record in the ClientProfile table or it could not be retrieved.");
                                }

                                foreach (var clientProfile in clientProfilesQueried)
                                {
                                    isMetrixSendingEnabled = clientProfile.IsMetrixSendingEnabled;
                                }

                            }
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }

                    return isMetrixSendingEnabled;
                }
                catch (MetrixException exception)
                {
                    MetrixTraceSource.Instance.Error("There was a problem getting the IsMetrixSendingGloballyEnabled value from the persistent store.", exception);
                    // Metrix exceptions pass through unchanged, and anything else is wrapped.
                    // Callers then only see LocalPersistenceOperationException or another
                    // MetrixException.
                    throw;
                }
                catch (Exception exception)
                {
                    MetrixTraceSource.Instance.Error("There was a problem getting the IsMetrixSendingGloballyEnabled value from the persistent store.", exception);
                    throw new LocalPersistenceOperationException("There was a problem getting the IsMetrixSendingGloballyEnabled value from the persistent store.", exception);
                }
                finally
                {
                    MetrixTraceSource.Instance.Exit();
                }
            }

            set
            {
                try
                {
                    MetrixTraceSource.Instance.Enter();

                    using (NamedSystemMutex mutex = MetrixClientProfileBase.GetNewMutex())
                    {
                        try
                        {
                            mutex.WaitOnMutex(5000);

                            using (var metrixClientProfileEntities = MetrixClientProfileBase.GetClientProfile().MetrixClientProfileEntitiesObjectContext)
                            {
                                //Enumerate the table to get at the records rather than metatable objects
                                IQueryable<ClientProfile> clientProfilesQueried = (from clientProfile in metrixClientProfileEntities.ClientProfiles
                                                                                        select clientProfile);
                                //If the table can be correctly retrieved, it should have 1 record
                                //if there is no record in the ClientProfile table, then there is chicken-and-egg-problem
                                //insofar as there is no table ID to set the flag for.
                                if ((null == clientProfilesQueried) || (clientProfilesQueried.Count() != 1))
                                {
                                    throw new LocalPersistenceOperationException("There is not exactly 1 record in the ClientProfile table or it could not be retrieved.");
                                }

                                foreach (var clientProfile in clientProfilesQueried)
                                {
                                    clientProfile.IsMetrixSendingEnabled = value;
                                }
                                // One SaveChanges persists the flag. It runs inside the mutex so
                                // the read and the write form one unit against other processes.
                                metrixClientProfileEntities.SaveChanges();
                            }
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                }
                catch (MetrixException exception)
                {
                    MetrixTraceSource.Instance.Error("There was a problem saving the IsMetrixSendingGloballyEnabled value to the persistent store.", exception);
                    throw;
                }
                catch (Exception exception)
                {
                    MetrixTraceSource.Instance.Error("There was a problem saving the IsMetrixSendingGloballyEnabled value to the persistent store.", exception);
                    throw new LocalPersistenceOperationException("There was a problem saving the IsMetrixSendingGloballyEnabled value to the persistent store.", exception);
                }
                finally
                {
                    MetrixTraceSource.Instance.Exit();
                }
            }
        }

        /// <summary>
        /// This flag indicates whether the sending of Metrix has been enabled only for a specific 
        /// database as identified by a AppConfigurationId.
        /// </summary>
        public static bool IsMetrixSendingSpecificallyEnabled
        {
            get 
            {
                int applicationConfigurationId = 0;
                try
                {
                    MetrixTraceSource.Instance.Enter();
                    if (!MetrixConfiguration.CurrentApplicationConfigurationId.HasValue)
                    {
                        throw new MetrixDataException("The MetrixWorker cannot determine whether specific sending is enabled without an Application Configuration ID. You must first set AbstractMetrixEvent.CurrentApplicationConfigurationId");
                    }

                    // The per-application switch is stored in that application's own queue
                    // database, not in the shared client profile.
                    applicationConfigurationId = MetrixConfiguration.CurrentApplicationConfigurationId.Value;

                    bool isMetrixSendingSpecificallyEnabled = false;

                    using (NamedSystemMutex mutex = MetrixClientProfileBase.GetNewMutex())
                    {
                        try
                        {
                            mutex.WaitOnMutex(5000);
                            using (MetrixEntities metrixEntities = MessageQueueBase.GetMessageQueue(applicationConfigurationId).MetrixEntitiesObjectContext)
                            {
                                IQueryable<MetrixClientConfiguration> clientConfigurationsQueried = 
                                    from clientConfig in metrixEntities.MetrixClientConfigurations
                                    select clientConfig;

                                // Exactly one configuration row per application database is
                                // required here as well.
                                if ((null == clientConfigurationsQueried) || (clientConfigurationsQueried.Count() != 1))
                                {
                                    throw new LocalPersistenceOperationException($"There is not exactly 1 record in the ClientProfile table for applicationConfigurationId={applicationConfigurationId} or it could not be retrieved.");
                                }

                                foreach (var clientConfiguration in clientConfigurationsQueried)
                                {
                                    isMetrixSendingSpecificallyEnabled = clientConfiguration.IsMetrixSendingEnabled;
                                }
                            }
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }

                    return isMetrixSendingSpecificallyEnabled;
                }
                catch (MetrixException exception)
                {
                    MetrixTraceSource.Instance.Error($"There was a problem retrieving the IsMetrixSendingEnabled value from the persitent store for the applicationConfigurationId={applicationConfigurationId}.", exception);
                    throw;
                }
                catch (Exception exception)
                {
                    MetrixTraceSource.Instance.Error($"There was a problem retrieving the IsMetrixSendingEnabled value from the persistent store for the applicationConfigurationId={applicationConfigurationId}.", exception);
                    throw new LocalPersistenceOperationException($"There was a problem retrieving the IsMetrixSendingEnabled value from the persistent store for the applicationConfigurationId={applicationConfigurationId}.", exception);
                }
                finally
                {
                    MetrixTraceSource.Instance.Exit();
                }
            }

            set
            {
                int applicationConfigurationId = 0;
                try
                {
                    MetrixTraceSource.Instance.Enter();
                    if (!MetrixConfiguration.CurrentApplicationConfigurationId.HasValue)
                    {
                        throw new MetrixDataException("The MetrixWorker cannot configure specific sending without an Application Configuration ID. You must first set AbstractMetrixEvent.CurrentApplicationConfigurationId");
                    }

                    applicationConfigurationId = MetrixConfiguration.CurrentApplicationConfigurationId.Value;

                    using (NamedSystemMutex mutex = MetrixClientProfileBase.GetNewMutex())
                    {
                        try
                        {
                            mutex.WaitOnMutex(5000);
                            using (MetrixEntities metrixEntities = MessageQueueBase.GetMessageQueue(applicationConfigurationId).MetrixEntitiesObjectContext)
                            {
                                IQueryable<MetrixClientConfiguration> clientConfigurationsQueried = 
                                    from clientConfig in metrixEntities.MetrixClientConfigurations
                                    select clientConfig;

                                if ((null == clientConfigurationsQueried) || (clientConfigurationsQueried.Count() != 1))
                                {
                                    throw new LocalPersistenceOperationException($"There is not exactly 1 record in the ClientProfile table for applicationConfigurationId={applicationConfigurationId} or it could not be retrieved.");
                                }

                                foreach (var clientConfiguration in clientConfigurationsQueried)
                                {
                                    clientConfiguration.IsMetrixSendingEnabled = value;
                                }

                                metrixEntities.SaveChanges();
                            }
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                }
                catch (MetrixException exception)
                {
                    MetrixTraceSource.Instance.Error($"There was a problem saving the IsMetrixSendingEnabled value to the persistent store for the applicationConfigurationId={applicationConfigurationId}.", exception);
                    throw;
                }
                catch (Exception exception)
                {
                    MetrixTraceSource.Instance.Error($"There was a problem saving the IsMetrixSendingEnabled value to the persistent store for the applicationConfigurationId={applicationConfigurationId}.", exception);
                    throw new LocalPersistenceOperationException($"There was a problem saving the IsMetrixSendingEnabled value to the persistent store for the applicationConfigurationId={applicationConfigurationId}.", exception);
                }
                finally
                {
                    MetrixTraceSource.Instance.Exit();
                }
            }
        }

        /// <summary>
        /// Asynchronously sends Metrix. This method returns immediately, the consumer can subscribe to the 
        /// asynchronous events to process the result when it is completed.
        /// </summary>
        /// <param name="waitSeconds">The Maximum amount of time the consumer would like the
        /// async operation to wait before attempting to process the Metrix events in its to-be-sent queue.</param>
        /// <returns>A long representing the underlying process identifier of the Metrix worker that started the Metrix sending
        /// operation.</returns>
        public long StartMetrixWorkerAsync(int waitSeconds)
        {
            object lockObject = null;
            
            //When running in ApplicationScoped mode, create a new operation for this request.
            //Create a new GUID and convert it into a long to be used as the TaskId.
            Guid newTaskId = Guid.NewGuid();
            byte[] newTaskIdBytes = newTaskId.ToByteArray();
            // The task id is the first 8 bytes of a new GUID read as a long. The uniqueness check
            // below guards against the rare collision.
            long taskId = BitConverter.ToInt64(newTaskIdBytes, 0);

            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(taskId);
            bool lockWasTaken = false;
            try
            {
                // The lock is taken on the dictionary's SyncRoot, which is the same object used by
                // Stop and by the completion cleanup.
                System.Threading.Monitor.Enter(lockObject = mMetrixWorkerUserStateToLifetime.SyncRoot
                    , ref lockWasTaken);
                // See whether task ID is unique.

                if (mMetrixWorkerUserStateToLifetime.Contains(taskId))
                {
                    throw new InvalidOperationException("a non-unique taskId: '" + taskId + "' was generated");
                }

                // At most one async operation is tracked per worker. If one already exists, its
                // task id is returned and no second loop is started.
                if (mMetrixWorkerUserStateToLifetime.Count == 1)
                {
                    foreach (object key in mMetrixWorkerUserStateToLifetime.Keys)
                    {
                        return (long)key;
                    }
                }
                
                // The id is registered before BeginInvoke. The worker's first cancellation check
                // then finds it and does not treat the task as cancelled.
                mMetrixWorkerUserStateToLifetime[taskId] = asyncOp;                
            }
            finally
            {
                if (lockWasTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }
            
            //create the delegate that, when called, start the asynch operation.
            MetrixWorkerEventHandler extractTestsWorkerDelegate = new MetrixWorkerEventHandler(DoMetrixWorkerStuff);
            
            //Start the asynchronous operation
            extractTestsWorkerDelegate.BeginInvoke(waitSeconds, int.MaxValue, asyncOp, null, null);
            
            return taskId;
        }
        
        
        /// <summary>
        /// Stop the given MetrixWorker with the given taskId (underlying process identifier) 
        /// This should not be called directly, the underlying process id will be called by the Async Operation.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        public void StopMetrixWorkerAsync(long taskId)
        {
            AsyncOperation state = mMetrixWorkerUserStateToLifetime[taskId] as AsyncOperation;
            if (state != null)
            {
                object lockObject = null;
                bool lockWasTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(lockObject = mMetrixWorkerUserStateToLifetime.SyncRoot
                        , ref lockWasTaken);
                    mMetrixWorkerUserStateToLifetime.Remove(taskId);

                }
                finally
                {
                    if (lockWasTaken)
                    {
                        System.Threading.Monitor.Exit(lockObject);
                    }
                }
            }
        }
        
        /// <summary>
        /// Processes and metrix waiting to be sent immediately.
        /// </summary>
        public ProcessMetrixResult ProcessMetrixNow()
        {
            try
            {
                MetrixTraceSource.Instance.Enter();
                // The parameterless overload returns the transaction ids of everything sent. It
                // passes no time budget, so it drains all queues of the scope.
                return DoMetrixWorkerStuff(0, int.MaxValue, null);
            }
            catch (MetrixException exception)
            {
                MetrixTraceSource.Instance.Error("There was a problem while attempting to process metrix synchronously.", exception);
                throw;
            }
            catch (Exception exception)
            {
                MetrixTraceSource.Instance.Error("There was a problem while attempting to process metrix synchronously.", exception);
                throw new MetrixException("There was a problem while attempting to process metrix synchronously.", exception);
            }
            finally
            {
                MetrixTraceSource.Instance.Exit();
            }
        }
        
        /// <summary>
        /// Processes any remaining metrix to be sent immediately. 
        /// Processing will continue until the timout is completed 
        /// or no more Metrix is available to process.
        /// </summary>
        /// <param name="maxProcessingSeconds">The max processing seconds.</param>
        public void ProcessMetrixNow(int maxProcessingSeconds)
        {
            try
            {
                MetrixTraceSource.Instance.Enter();
                // A finite budget enables the batch-time estimate in DoMetrixWorkerStuff, which
                // stops before a batch that would likely overrun.
                DoMetrixWorkerStuff(0, maxProcessingSeconds, null);
            }
            catch (MetrixException exception)
            {
                MetrixTraceSource.Instance.Error("There was a problem while attempting to process metrix synchronously.", exception);
                throw;
            }
            catch (Exception exception)
            {
                MetrixTraceSource.Instance.Error("There was a problem while attempting to process metrix synchronously.", exception);
                throw new MetrixException("There was a problem while attempting to process metrix synchronously.", exception);
            }
            finally
            {
                MetrixTraceSource.Instance.Exit();
            }
        }
        
        /// <summary>
        /// This method looks for updated configurations and returns the ClientConfiguration
        /// being used after it has been updated if necessary.
        /// </summary>
        /// <param name="applicationConfigurationId"></param>
        /// <returns></returns>
        internal static MetrixClientConfiguration CheckForConfigurations(int applicationConfigurationId)
        {
            MetrixClientConfiguration remoteClientConfiguration = null;
            MetrixClientConfiguration localClientConfiguration = null;
            try
            {
                MetrixTraceSource.Instance.Enter();

                ApplicationConfigurationRetriever retriever;
                DateTime localUtcDateTime;
                DateTime networkUtcDateTime;
                try
                {
                    retriever = ApplicationConfigurationRetriever.Create(ApplicationConfigurationRetrieverImplementation.QuickBase);
                    remoteClientConfiguration = retriever.RetrieveMetrixClientConfiguration(applicationConfigurationId, out networkUtcDateTime, out localUtcDateTime);

                    if (null == remoteClientConfiguration)
                    {
                        // A null remote configuration counts as a failure but does not throw. The
                        // caller still gets the local configuration, with its failure count
                        // raised.
                        return RecordConfigurationUpdateFailure(applicationConfigurationId);
                    }
                }
                catch (MetrixException)
                {
                    // The failure is recorded before rethrowing, so the next ProcessMetrix call
                    // sees a nonzero failure count even though this call throws.
                    RecordConfigurationUpdateFailure(applicationConfigurationId);
                    throw;
                }
                catch (Exception exception)
                {
                    MetrixTraceSource.Instance.Error("There was a problem retrieving configurations from the remote config service.", exception);
                    RecordConfigurationUpdateFailure(applicationConfigurationId);
                    throw new MetrixException("There was a problem persisting configurations.", exception);
                }

                try
                {
                    using (NamedSystemMutex mutex = MessageQueueBase.GetNewMutex(applicationConfigurationId))
                    {
                        try
                        {
                            mutex.WaitOnMutex(5000);

                            using (MetrixEntities metrixEntities = MessageQueueBase.GetMessageQueue(applicationConfigurationId).MetrixEntitiesObjectContext)
                            {
                                //Its important to keep this form c// so as not to retrieve a Metatable, rather the actual records
                                //in the table.
                                //There seems to be a subtle difference in how you access a MetaTable vs a table in some versions of Entity Framework.
                                IQueryable<MetrixClientConfiguration> clientConfigurationsQueried = 
                                    from config in metrixEntities.MetrixClientConfigurations
                                    select config;

                                if ((null == clientConfigurationsQueried) || (clientConfigurationsQueried.Count() != 1))
                                {
                                    throw new LocalPersistenceOperationException("There is not exactly 1 record in the MetrixClientConfiguration table or it could not be retrieved.  An attempt will be made to repair the database but if this problem persists it could indicate a more serious error.  In this case, try manually deleting the datastore.");
                                }
                                
                                //since we referenced the record and not the table, this update will be persisted when SaveChanges is called
                                foreach (var configuration in clientConfigurationsQueried)
                                {
                                    //This bookkeepping let's us know what the last time we connected to the cloud, or we can have multiple clients
                                    //told not to make requests against QB when we detect a cloud connectivity issue.
                                    if ((null != remoteClientConfiguration.LastTimeRemoteValuesWereUpdated) &&
                                        ((null == configuration.LastTimeRemoteValuesWereUpdated) ||
                                        (configuration.LastTimeRemoteValuesWereUpdated < remoteClientConfiguration.LastTimeRemoteValuesWereUpdated)))
                                    {
                                        //bookkeeping for Throttling
                                        if (configuration.ThrottlingPercentageTimes1000 != remoteClientConfiguration.ThrottlingPercentageTimes1000)
                                        {
                                            // Next(1, 100001) yields 1 to 100000 inclusive.
                                            // ThrottlingPercentageTimes1000 is a percentage scaled
                                            // by 1000, so 25000 means 25%. A client becomes a
                                            // sender when 25000 >= the random number, which
                                            // happens with a 25000/100000 = 25% chance.
                                            int randomNumber = sRand.Next(1, 100001);
                                            configuration.IsMetrixSender = (remoteClientConfiguration.ThrottlingPercentageTimes1000 >= randomNumber);
                                            configuration.ThrottlingPercentageTimes1000 = remoteClientConfiguration.ThrottlingPercentageTimes1000;
                                        }
                                        
                                        //bookkeeping for all the configurations:
                                        configuration.EndpointName = remoteClientConfiguration.EndpointName;
                                        configuration.EndpointProtocol = remoteClientConfiguration.EndpointProtocol;
                                        configuration.QuickBaseEndpointAppId = remoteClientConfiguration.QuickBaseEndpointAppId;
                                        configuration.QuickBaseEndpointAppToken = remoteClientConfiguration.QuickBaseEndpointAppToken;
                                        configuration.QuickBaseEndpointUserTicket = remoteClientConfiguration.QuickBaseEndpointUserTicket;
                                        configuration.SoapWebServiceEndpointUrl = remoteClientConfiguration.SoapWebServiceEndpointUrl;
                                        configuration.SoapWebServiceSoapProtocolVersion = remoteClientConfiguration.SoapWebServiceSoapProtocolVersion;
                                        configuration.MaxBatchSize = remoteClientConfiguration.MaxBatchSize;
                                        configuration.LastTimeRemoteValuesWereUpdated = remoteClientConfiguration.LastTimeRemoteValuesWereUpdated;
                                        configuration.LastTimeValuesRetrievedFromService = remoteClientConfiguration.LastTimeValuesRetrievedFromService;
                                    }

                                    // Any successful retrieval and save resets the failure
                                    // counter. ProcessMetrix only sends when this counter is 0.
                                    configuration.NumberOfConsecutiveConfigCheckFailures = 0;
                                    localClientConfiguration = configuration;
                                }
                                metrixEntities.SaveChanges();
                            }
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                }
                catch (LocalPersistenceOperationException exception)
                {
                    MetrixTraceSource.Instance.Error($"There was a problem persisting app specific configurations. appConfigId={applicationConfigurationId}", exception);
                    RecordConfigurationUpdateFailure(applicationConfigurationId);
                    throw;
                }
                catch (Exception exception)
                {
                    MetrixTraceSource.Instance.Error($"There was a problem persisting app specific configurations. appConfigId={applicationConfigurationId}", exception);
                    RecordConfigurationUpdateFailure(applicationConfigurationId);
                    throw new MetrixException("There was a problem persisting configurations.", exception);
                }
                try
                {
                    using (NamedSystemMutex mutex = MetrixClientProfileBase.GetNewMutex())
                    {
                        try
                        {
                            mutex.WaitOnMutex(5000);
                            using (MetrixClientProfileEntities metrixClientProfileEntities = MetrixClientProfileBase.GetClientProfile().MetrixClientProfileEntitiesObjectContext)
                            {
                                IQueryable<ClientProfile> clientProfileQuery =
                                    from clientProfile in metrixClientProfileEntities.ClientProfiles
                                    select clientProfile;
                                
                                if ((null == clientProfileQuery) || (clientProfileQuery.Count() != 1))
                                {
                                    throw new LocalPersistenceOperationException("There is not exactly 1 record in the MetrixClientProfile table in the global db.  Having more than 1 record is not allowed.");
                                }

                                foreach (ClientProfile clientProfile in clientProfileQuery)
                                {
                                    clientProfile.NetworkUtcDateTime = networkUtcDateTime;
                                    clientProfile.LocalUtcDateTime = localUtcDateTime;
                                    //save the NetworkUtcOffset so that all other dbs can use it when determined they will need it.
                                    NetworkUtcOffset = clientProfile.NetworkUtcDateTime.Value - clientProfile.LocalUtcDateTime.Value;
                                }

                                metrixClientProfileEntities.SaveChanges();
                            }
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                }
                catch (LocalPersistenceOperationException exception)
                {
                    MetrixTraceSource.Instance.Error("There was a problem while attempting to persist global configurations.", exception);
                    RecordConfigurationUpdateFailure(applicationConfigurationId);
                    throw;
                }
                catch (Exception exception)
                {
                    MetrixTraceSource.Instance.Error("There was a problem while attempting to persist global configurations.", exception);
                    RecordConfigurationUpdateFailure(applicationConfigurationId);
                    throw new MetrixException("There was a problem while attempting to persist global configurations.", exception);
                }

                return localClientConfiguration;
            }
            finally
            {
                MetrixTraceSource.Instance.Exit();
            }
        }

        /// <summary>
        /// This function accepts a client configuration, checks whether the client is configured to be a metrix sender
        /// or not based on throttling percentages, generates a batch of metrix messages, sends them to their configured destination,
        /// waits for a successfull acknowledgment and removes them from its database.
        /// </summary>
        /// <param name="clientConfiguration"></param>
        /// <param name="transactionIds"></param>
        /// <returns>returns true if there is more metrix to be sent, false if there isn't</returns>
        internal static bool ProcessMetrix(MetrixClientConfiguration clientConfiguration, out Collection<int> transactionIds)
        {
            bool moreToDo = false;
            int applicationConfigurationId = clientConfiguration.ApplicationConfigurationId;


            // transactionIds is always assigned, so callers can enumerate it even when nothing was
            // sent.
            transactionIds = new Collection<int>();
            try
            {
                MetrixTraceSource.Instance.Enter("ThrottlingPercentageTimes1000: {0}, IsMetrixSender: {1}, IsMetrixSendingEnabled: {2}, MaxBatchSize: {3}, NumberOfConsecutiveConfigCheckFailures: {4}"
                    , new object[]{clientConfiguration.ThrottlingPercentageTimes1000, clientConfiguration.IsMetrixSender, clientConfiguration.IsMetrixSendingEnabled, clientConfiguration.MaxBatchSize, clientConfiguration.NumberOfConsecutiveConfigCheckFailures});
                
                MetrixSender sender = null;
           
                //Create a list of event that will be serialized into the events for this batch.
                List<AbstractMetrixEvent> events = new List<AbstractMetrixEvent>();

                // The global switch is read once so the gate and the cleanup decision below use
                // the same value.
                bool isMetrixSendingGloballyEnabled = IsMetrixSendingGloballyEnabled;
                MetrixTraceSource.Instance.Info(string.Format(CultureInfo.InvariantCulture, "IsMetrixSendingGloballyEnabled: {0}", new object[]{isMetrixSendingGloballyEnabled}));

                // Sending requires all three: the global switch, the per-application switch, and a
                // configuration check that has not failed since the last success. Each of the
                // paths below handles one way this gate can fail.
                if (isMetrixSendingGloballyEnabled && clientConfiguration.IsMetrixSendingEnabled && (0 == clientConfiguration.NumberOfConsecutiveConfigCheckFailures))
                {
                    if (clientConfiguration.IsMetrixSender.HasValue)
                    {
                        if (clientConfiguration.IsMetrixSender.Value)
                        {
                            using (NamedSystemMutex mutex = MessageQueueBase.GetNewMutex(applicationConfigurationId))
                            {
                                try
                                {
                                    mutex.WaitOnMutex(5000);
                                    using (MetrixEntities metrixEntities = MessageQueueBase.GetMessageQueue(applicationConfigurationId).MetrixEntitiesObjectContext)
                                    {
                                        IQueryable<QueueItem> unprocessedQueueItemsQuery = from queueItem in metrixEntities.QueueItems
                                                                                            where queueItem.Processed == false
                                                                                            select queueItem;

                                        int eventCount = 0;
                                        foreach (QueueItem eventQueueItem in unprocessedQueueItemsQuery)
                                        {
                                            MetrixEvent metrixEvent = null;
                                            try
                                            {
                                                Type contentType = Type.GetType(eventQueueItem.AssemblyQualifiedContentType);
                                                metrixEvent = (MetrixEvent)EasyXmlSerialization.FromXml(contentType, eventQueueItem.Content);
                                            }
                                            catch (Exception exception)
                                            {
                                                MetrixTraceSource.Instance.Error("There was a problem while attempting to serialize the content of a QueueItem. The item will be deleted and not processed.", exception);
                                            }

                                            if (null == metrixEvent)
                                            {
                                                // An item whose content cannot be turned back into
                                                // an event can never be sent. It is deleted instead
                                                // of blocking the queue on every pass.
                                                metrixEntities.DeleteObject(eventQueueItem);
                                                continue;
                                            }

                                            //Convert the time agnostic local date time to universal time and then correct for offset from network time.
                                            if (NetworkUtcOffset.HasValue)
                                            {
                                                // The event's local creation time is converted to
                                                // UTC and then shifted by the stored offset. Without
                                                // a prior successful configuration check,
                                                // CreatedNetworkUtcDateTime is left unset.
                                                metrixEvent.CreatedNetworkUtcDateTime = metrixEvent.CreatedLocalDateTime.ToUniversalTime() + NetworkUtcOffset.Value;
                                            }
                                            events.Add(metrixEvent);
                                            // Deletion is only staged here. It becomes permanent
                                            // at SaveChanges after the send. If Send throws,
                                            // SaveChanges is never reached, so the items stay
                                            // queued for the next attempt.
                                            metrixEntities.DeleteObject(eventQueueItem);

                                            //Let there be no confusion... If Maxbatchsize is 100, and batchcount is currently 100, then we want to break because we're past the 100 mark.
                                            if (eventCount++ > clientConfiguration.MaxBatchSize)
                                            {
                                                break;
                                            }
                                        }

                                        if (events.Count > 0)
                                        {
                                            // The protocol name is matched case-insensitively. Any
                                            // other name throws, and because SaveChanges is never
                                            // reached, the batch stays queued.
                                            if (clientConfiguration.EndpointProtocol.Equals("QuickBase", StringComparison.OrdinalIgnoreCase))
                                            {
                                                sender = new QuickBaseMetrixSender(clientConfiguration.QuickBaseEndpointAppId, clientConfiguration.QuickBaseEndpointAppToken, clientConfiguration.QuickBaseEndpointUserTicket);
                                            }
                                            else if (clientConfiguration.EndpointProtocol.Equals("SOAP Web Service", StringComparison.OrdinalIgnoreCase))
                                            {
                                                sender = new Intuit.Jalrato.Map.Features.Metrix.Transport.SoapServiceMetrixSender();
                                            }
                                            else
                                            {
                                                throw new NotSupportedException($"A client implementation for a '{clientConfiguration.EndpointProtocol}' Metrix Endpoint does not exist.  Metrix cannot be processed.");
                                            }

                                            //Time how long it takes to send the Metrix
                                            Stopwatch sendClock = new Stopwatch();
                                            sendClock.Start();

                                            // Send off the metrix messages.
                                            transactionIds = sender.Send(clientConfiguration, events);
                                            
                                            //stop the stopwatch that was timing the send operation
                                            sendClock.Stop();
                                            
                                            MetrixTraceSource.Instance.Info($"Sent {events.Count} events to the {clientConfiguration.EndpointName} backend in {FormatElapsedTime(sendClock)}.");
                                            MetrixTraceSource.Instance.Info($"Transaction IDs: '{string.Join(", ", transactionIds.Select(s => s.ToString(CultureInfo.InvariantCulture)).ToArray())}'");

                                            //Determine whether the queue is empty.
                                            moreToDo = unprocessedQueueItemsQuery.Count() > eventCount;
                                        }

                                        // This commits the deletion of sent and unreadable items
                                        // in one save, after the send has returned.
                                        metrixEntities.SaveChanges();
                                    }
                                }
                                catch (TimeoutException exception)
                                {
                                    //Swallow the exception because we want to cycle around and hope to get a mutex the next time around.
                                    MetrixTraceSource.Instance.Error("Unable to obtain the mutex while waiting to send Metrix.  Swallowing exception and will hope to obtain the mutex the next time around.", exception);
                                    // Returning false ends the batch loop for this application.
                                    // The unsaved deletions are discarded along with the context,
                                    // so nothing is lost.
                                    return false;
                                }
                                catch (System.Net.WebException exception)
                                {
                                    //Here, we simply swallow the exception because the metrix will not be deleted and will be sent again 
                                    //the next time around, which would hopefully be successfull.  No exception handling necessary for this case.
                                    MetrixTraceSource.Instance.Error("Unable to establish a connection the the service.  Abondoning this attempt and hoping for better luck next time.", exception);
                                    // Returning before SaveChanges keeps every event of the failed
                                    // batch in the queue for the next cycle.
                                    return false;
                                }
                                finally
                                {
                                    mutex.ReleaseMutex();
                                }
                            }
                            // Reaching this line means a send attempt was made, so the cleanup
                            // branches below are skipped.
                            return moreToDo;
                        }
                    }
                }

                // When sending is switched off at either level, every queue item is deleted,
                // including processed ones, so disabled clients do not accumulate data.
                if (!isMetrixSendingGloballyEnabled || !clientConfiguration.IsMetrixSendingEnabled)
                {//Delete the queued Metrix because sending is disabled
                    try
                    {
                        using (NamedSystemMutex mutex = MessageQueueBase.GetNewMutex(applicationConfigurationId))
                        {
                            try
                            {
                                mutex.WaitOnMutex(5000);
                                using (MetrixEntities metrixEntities = MessageQueueBase.GetMessageQueue(applicationConfigurationId).MetrixEntitiesObjectContext)
                                {
                                    IQueryable<QueueItem> unprocessedQueueItemsQuery = 
                                        from queueItem in metrixEntities.QueueItems
                                        select queueItem;

                                    foreach (QueueItem queueItem in unprocessedQueueItemsQuery)
                                    {
                                        metrixEntities.DeleteObject(queueItem);
                                    }
                                    metrixEntities.SaveChanges();
                                }
                            }
                            catch (TimeoutException exception)
                            {
                                //Swallow the exception because we want to cycle around and hope to get a mutex the next time around.
                                MetrixTraceSource.Instance.Error("Unable to obtain the mutex while waiting to delete queue items (this client is configured as SendingDisabled).  Swallowing exception and will hope to obtain the mutex the next time around.", exception);
                            }
                            finally
                            {
                                mutex.ReleaseMutex();
                            }
                        }
                        return moreToDo;
                    }
                    catch (Exception exception)
                    {
                        throw new LocalPersistenceOperationException($"MetrixSending has been disabled and there was a problem while attempting to delete items from the queue for appConfigId={applicationConfigurationId}.", exception);
                    }
                }

                // After failed configuration checks the queue is kept, so it can be sent once the
                // service is reachable again. It is cleared only after more than
                // MaxConfigurationErrors consecutive failures. For example, with a limit of 3, the
                // fourth failure in a row empties it.
                if (0 != clientConfiguration.NumberOfConsecutiveConfigCheckFailures)
                {
                    using (NamedSystemMutex mutex = MessageQueueBase.GetNewMutex(applicationConfigurationId))
                    {
                        try
                        {
                            mutex.WaitOnMutex(5000);
                            using (MetrixEntities metrixEntities = MessageQueueBase.GetMessageQueue(applicationConfigurationId).MetrixEntitiesObjectContext)
                            {
                                IQueryable<QueueItem> unprocessedQueueItemsQuery = 
                                    from queueItem in metrixEntities.QueueItems
                                    where queueItem.Processed == false
                                    select queueItem;

                                //Delete the queued items once the configuration check has failed too many times in a row
                                int maxConfigErrors = MetrixConfiguration.Current.MaxConfigurationErrors;
                                if (clientConfiguration.NumberOfConsecutiveConfigCheckFailures > maxConfigErrors)
                                {
                                    foreach (QueueItem queueItem in unprocessedQueueItemsQuery)
                                    {
                                        metrixEntities.DeleteObject(queueItem);
                                    }
                                }

                                metrixEntities.SaveChanges();
                            }
                        }
                        catch (TimeoutException exception)
                        {
                            //Swallow the exception because we want to cycle around and hope to get a mutex the next time around.
                            MetrixTraceSource.Instance.Error($"Unable to obtain the mutex while waiting to delete queue items (this client has failed the config check {clientConfiguration.NumberOfConsecutiveConfigCheckFailures} times in a row). Swallowing exception and will hope to obtain the mutex the next time around.", exception);
                        }
                        finally
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                    // None of the discard paths report more work, so the caller's batch loop ends
                    // after one pass.
                    return moreToDo;
                }

                // This is reached when sending is enabled but this client is not a sender, or has
                // no sender role assigned yet. Its unprocessed items are discarded because
                // throttling excludes it.
                using (NamedSystemMutex mutex = MessageQueueBase.GetNewMutex(applicationConfigurationId))
                {
                    try
                    {
                        mutex.WaitOnMutex(5000);
                        using (MetrixEntities metrixEntities = MessageQueueBase.GetMessageQueue(applicationConfigurationId).MetrixEntitiesObjectContext)
                        {
                            IQueryable<QueueItem> unprocessedQueueItemsQuery = 
                                from queueItem in metrixEntities.QueueItems
                                where queueItem.Processed == false
                                select queueItem;

                            foreach (QueueItem queueItem in unprocessedQueueItemsQuery)
                            {
                                metrixEntities.DeleteObject(queueItem);
                            }
                            metrixEntities.SaveChanges();
                        }
                    }
                    catch (TimeoutException exception)
                    {
                        //Swallow the exception because we want to cycle around and hope to get a mutex the next time around.
                        MetrixTraceSource.Instance.Error("Unable to obtain the mutex while waiting to delete queue items (throttling dictates that we are not a Metrix sender).  Swallowing exception and will hope to obtain the mutex the next time around.", exception);
                    }
                    finally
                    {
                        mutex.ReleaseMutex();
                    }
                }
                return moreToDo;
            }
            catch (MetrixException exception)
            {
                MetrixTraceSource.Instance.Error("There was a problem while attempting to process metrix queue items.", exception);
                throw;
            }
            catch (Exception exception)
            {
                MetrixTraceSource.Instance.Error("There was a problem while attempting to process metrix queue items.", exception);
                throw new MetrixException("There was a problem while attempting to process metrix queue items.", exception);
            }
            finally
            {
                MetrixTraceSource.Instance.Exit();
            }
        }

        private static Random sRand = new Random();

        /// <summary>
        /// Counts one more consecutive configuration failure and returns the local configuration to
        /// use meanwhile. A missing or duplicated configuration row is replaced by a single new row
        /// whose count is 1.
        /// </summary>
        private static MetrixClientConfiguration RecordConfigurationUpdateFailure(int applicationConfigurationId)
        {
            try
            {
                MetrixClientConfiguration localConfiguration = null;
                using (NamedSystemMutex namedSystemMutex = MessageQueueBase.GetNewMutex(applicationConfigurationId))
                {
                    try
                    {
                        namedSystemMutex.WaitOnMutex(5000);
                        using (MetrixEntities entities = MessageQueueBase.GetMessageQueue(applicationConfigurationId).MetrixEntitiesObjectContext)
                        {
                            IQueryable<MetrixClientConfiguration> metrixClientConfigurationQuery = from metrixClientConfigRecord in entities.MetrixClientConfigurations
                                                                                                   select metrixClientConfigRecord; 

                            if (null != metrixClientConfigurationQuery && metrixClientConfigurationQuery.Count() == 1)
                            {
                                foreach (var config in metrixClientConfigurationQuery)
                                {
                                    // The id is written back so the returned object always carries
                                    // the application it was loaded for.
                                    config.ApplicationConfigurationId = applicationConfigurationId;
                                    config.NumberOfConsecutiveConfigCheckFailures = config.NumberOfConsecutiveConfigCheckFailures + 1;
                                    localConfiguration = config;
                                }
                            }
                            else if (null != metrixClientConfigurationQuery && metrixClientConfigurationQuery.Count() > 1)
                            {
                                MetrixTraceSource.Instance.Info("Expected exactly one configuration record but multiple were found.");

                                //If you get multiple config records for a name, something is wrong, so delete all existent records
                                //and then create a new one.
                                foreach (var config in metrixClientConfigurationQuery)
                                {
                                    // All duplicates are removed before a single fresh row is
                                    // added. This restores the one-row rule that every reader of
                                    // this table enforces.
                                    entities.DeleteObject(config);
                                }

                                localConfiguration = new MetrixClientConfiguration() { ApplicationConfigurationId = applicationConfigurationId, NumberOfConsecutiveConfigCheckFailures = 1 };
                                entities.AddToMetrixClientConfigurations(localConfiguration);
                            }
                            else
                            {
                                MetrixTraceSource.Instance.Info("Expected exactly one configuration record but none were found.");

                                //The first time we try and update configs we only have an app configuration, no client configuration exists
                                //so the if count==1 fails, then if count>1 fails, and then we end up here.  
                                localConfiguration = new MetrixClientConfiguration() { ApplicationConfigurationId = applicationConfigurationId, NumberOfConsecutiveConfigCheckFailures = 1 };
                                entities.AddToMetrixClientConfigurations(localConfiguration);
                            }

                            entities.SaveChanges();
                        }
                    }
                    finally
                    {
                        namedSystemMutex.ReleaseMutex();
                    }
                }
                return localConfiguration;
            }
            catch (Exception exception)
            {
                MetrixTraceSource.Instance.Error(exception);
                throw new LocalPersistenceOperationException("While attempting to recover from a failure to update the configuration, there was a problem writing to the local Persistence store.", exception);
            }
        }

        
        
        private SendOrPostCallback onMetrixWorkerProgressChangedDelegate;
        private SendOrPostCallback onMetrixWorkerCompletedDelegate;

        /// <summary>
        /// This method initializes this classes delegates.
        /// </summary>
        private void InitializeDelegates()
        {
            onMetrixWorkerProgressChangedDelegate =
                new SendOrPostCallback(ReportMetrixWorkerProgress);
            onMetrixWorkerCompletedDelegate =
                new SendOrPostCallback(MetrixWorkerOperationCompleted);
        }

        /// <summary>
        /// This is the task that actually runs the MetrixWorker. It is called from the AsyncMethod helpers.
        /// </summary>
        /// <remarks>All members of await time and return values should be immutable so 
        /// that they can safely be passed between threads.</remarks>
        private delegate ProcessMetrixResult MetrixWorkerEventHandler(int waitSeconds, int maxProcessingTime, AsyncOperation asyncOp);     
        
        /// <summary>
        /// This is the method that the underlying Async operation invokes when it is completed. It is a utility
        /// method that handles updating the UI thread state.
        /// </summary>
        /// <param name="operationState">An object containing the information to be
        /// used by the process.</param>
        /// <remarks>All members of asyncOp methods other than <see cref="AsyncOperation.Post"/> and 
        /// <see cref="AsyncOperation.PostOperationCompleted"/> should be executed on the main thread.</remarks>
        private void MetrixWorkerOperationCompleted(object operationState)
        {
            MetrixWorkerCompletedEventArgs e = operationState as MetrixWorkerCompletedEventArgs;
            OnMetrixWorkerCompleted(e);
        }

        /// <summary>
        /// This is the method that the underlying asyncOp will continue to call while it is running its work. This is a utility
        /// method that handles when it makes a call.
        /// </summary>
        /// <param name="state">An object containing the information to be
        /// used by the process.</param>
        private void ReportMetrixWorkerProgress(object state)
        {
            // The state passed to ReportsMetrixWorkerProgress.
            MetrixWorkerProgressChangedEventArgs e = state as MetrixWorkerProgressChangedEventArgs;
            OnMetrixWorkerProgressChanged(e);
        }

        private void OnMetrixWorkerCompleted(MetrixWorkerCompletedEventArgs e)
        {
            if (null != MetrixWorkerCompleted)
            {
                MetrixWorkerCompleted(this, e);
            }
        }

        //This task runs on the main thread, since it needs to update values accessible to it since
        //we use the SendOrPostCallback from the InitializeDelegates method.
        private void OnMetrixWorkerProgressChanged(MetrixWorkerProgressChangedEventArgs e)
        {
            if (null != MetrixWorkerProgressChanged)
            {
                MetrixWorkerProgressChanged(this, e);
            }
        }

        private void MetrixWorkerCompletionMethod(Exception exception, bool canceled, AsyncOperation asyncOp)
        {
            //Lock the collection of LifeTimeId when cleaning up
            object lockObject = null;
            if (!canceled)
            {
                bool lockWasTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(lockObject = mMetrixWorkerUserStateToLifetime.SyncRoot
                        , ref lockWasTaken);
                    // The UserSuppliedState is the task id passed to CreateOperation, so this
                    // removes the entry registered by StartMetrixWorkerAsync.
                    mMetrixWorkerUserStateToLifetime.Remove(asyncOp.UserSuppliedState);
                }
                finally
                {
                    if (lockWasTaken)
                    {
                          System.Threading.Monitor.Exit(lockObject);
                    }
                }

            }

            // PostOperationCompleted ends the AsyncOperation. No further Post calls may be made on
            // it after this point.
            MetrixWorkerCompletedEventArgs e = new MetrixWorkerCompletedEventArgs(exception, canceled, asyncOp.UserSuppliedState);
            // End the task.
            asyncOp.PostOperationCompleted(onMetrixWorkerCompletedDelegate, e);

        }

        private bool MetrixWorkerTaskCanceled(object taskId)
        {
            // HybridDictionary returns null for a missing key, so a removed task id reads as
            // cancelled.
            return (mMetrixWorkerUserStateToLifetime[taskId] == null);
        }

        /// <summary>
        /// This method contains the logic to do the mMetrix thing we are after.
        /// </summary>
        /// <param name="waitSeconds">time an async operation should sleep before sending metrix. If the parameter is passed with
        /// zero, it will not wait at all before sendint the metrix</param>
        /// <param name="maxProcessingTime">max time to be spent processing metrix asynchronously</param>
        /// <param name="asyncOp">This is the async operation this method runs under. If the parameter is set to null,
        /// it executes the methodh synchronously</param>
        private ProcessMetrixResult DoMetrixWorkerStuff(int waitSeconds, int maxProcessingTime, AsyncOperation asyncOp)
        {
            // Transaction ids from every application and batch accumulate in this one result.
            // Progress events pass the same instance, so listeners see it grow.
            ProcessMetrixResult withinTimeLimitResult = new ProcessMetrixResult(new Collection<int>());
            try
            {
                MetrixTraceSource.Instance.Enter("waitSeconds: {0}, maxProcessingTime: {1}, asyncOp: {2}", new object[] { waitSeconds, maxProcessingTime, null == asyncOp ? "<null>" : "<not null>" });
                //When Async, this loop keeps running until the operation is canceled.

                do
                {
                    // The async loop checks for cancellation before and after the optional sleep.
                    // A task counts as cancelled once its id has been removed from
                    // mMetrixWorkerUserStateToLifetime, and StopMetrixWorkerAsync does that
                    // removal. This lets a stop request take effect without waiting out a long
                    // waitSeconds delay.
                    if ((null != asyncOp) && (!MetrixWorkerTaskCanceled(asyncOp.UserSuppliedState)))
                    {
                        //There obviously is no result to report here since we are just starting.
                        MetrixWorkerProgressChangedEventArgs e =
                            new MetrixWorkerProgressChangedEventArgs(0, asyncOp.UserSuppliedState, withinTimeLimitResult);
                        // Post marshals the progress event to the synchronization context captured
                        // when the operation was created, so handlers run there and not on the
                        // worker thread.
                        asyncOp.Post(onMetrixWorkerProgressChangedDelegate, e);

                        // Sleep(0) only yields the rest of the time slice to other threads. It
                        // does not delay the loop.
                        Thread.Sleep(0);
                    }
                    // Check for cancellation.
                    else if ((null != asyncOp) && (MetrixWorkerTaskCanceled(asyncOp.UserSuppliedState)))
                    {
                        // The canceled flag is true here, so MetrixWorkerCompletionMethod skips
                        // removing the id, which is already gone. It still posts the completion
                        // event through the AsyncOperation.
                        MetrixWorkerCompletionMethod(null, true, asyncOp);
                        return withinTimeLimitResult;
                    }


                    // The sleep only happens in async mode. Synchronous callers always pass 0 and
                    // are never delayed. For example, waitSeconds = 30 pauses each cycle for 30000
                    // ms.
                    if ((waitSeconds > 0) && (null != asyncOp))
                    {
                        //convert seconds to milliseconds
                        Thread.Sleep(waitSeconds * 1000);
                    }

                    if ((null != asyncOp) && (!MetrixWorkerTaskCanceled(asyncOp.UserSuppliedState)))
                    {
                        //There obviously is no result to report here since we are just starting.
                        MetrixWorkerProgressChangedEventArgs e =
                            new MetrixWorkerProgressChangedEventArgs(0, asyncOp.UserSuppliedState, withinTimeLimitResult);
                        asyncOp.Post(onMetrixWorkerProgressChangedDelegate, e);
                        Thread.Sleep(0);
                    }
                    // Check for cancellation.
                    else if ((null != asyncOp) && (MetrixWorkerTaskCanceled(asyncOp.UserSuppliedState)))
                    {
                        MetrixWorkerCompletionMethod(null, true, asyncOp);
                        return withinTimeLimitResult;
                    }

                    string msg = "";


                    // In global mode the id list is rebuilt on every cycle. Applications
                    // registered while the worker runs are picked up on the next pass, and
                    // unregistered ones are dropped.
                    if (mProcessingKind == ProcessingScope.Global)
                    {
                        //reset the list of known application configuration ids
                        mApplicationConfigurationIds.Clear();

                        //Here we are collecting a list of all the AppIds/Databases that need to be processed.
                        using (NamedSystemMutex mutex = MetrixClientProfileBase.GetNewMutex())
                        {
                            try
                            {
                                mutex.WaitOnMutex(5000);

                                using (var metrixClientProfileEntities = MetrixClientProfileBase.GetClientProfile().MetrixClientProfileEntitiesObjectContext)
                                {
                                    IQueryable<RegisteredApplicationConfiguration> registeredApplicationConfigurationsQueried =
                                        from registerdAppConfig in metrixClientProfileEntities.RegisteredApplicationConfigurations
                                        select registerdAppConfig;

                                    msg = "appConfigIds: ";

                                    foreach (var registeredApplicationConfiguration in registeredApplicationConfigurationsQueried)
                                    {
                                        msg = msg + registeredApplicationConfiguration.ApplicationConfigurationId + ", ";
                                        mApplicationConfigurationIds.Add(registeredApplicationConfiguration.ApplicationConfigurationId);
                                    }
                                    // This trims the trailing separator left by the loop above.
                                    // For example, "appConfigIds: 3, 7, " becomes "appConfigIds:
                                    // 3, 7".
                                    msg = msg.Trim().Trim(',');
                                }
                            }
                            catch (TimeoutException exception)
                            {
                                // On a mutex timeout the list stays empty, because it was cleared
                                // above. That cycle then processes nothing instead of failing.
                                MetrixTraceSource.Instance.Error("Timed out waiting for mutex while trying to compile a list of all the registered applications.  Swallowing the exception.", exception);
                            }
                            finally
                            {
                                mutex.ReleaseMutex();
                            }
                        }
                    }
                    else if (mApplicationConfigurationIds.Count > 0)
                    {
                        // In specific mode the single id was fixed by the constructor and is only
                        // used to build the log message.
                        msg = $"appConfigId: {mApplicationConfigurationIds[0]}";
                    }


                    if (mApplicationConfigurationIds.Count > 0)
                    {
                        MetrixTraceSource.Instance.Info($"Beginning {(mProcessingKind == ProcessingScope.Global ? "global" : "specific")} processing for {msg}");
                    }
                    else
                    {
                        MetrixTraceSource.Instance.Info("No appConfigIds found to process");
                    }

                    //If the operation is null, it means this was called synchronously; in this case we need to keep track of the processing time ourselves since the timeouts no longer apply.
                    if ((null == asyncOp) && (maxProcessingTime != int.MaxValue))
                    {
                        double secondsOfProcessingThusFar = 0;
                        double averageSecondsPerBatch = 0;
                        int batchesProcessed = 0;

                        foreach (long appid in mApplicationConfigurationIds)
                        {
                            // Ids are stored as long but narrowed to int here, matching the int id
                            // used by the configuration and queue methods.
                            int applicationConfigurationId = (int)appid;
                            bool areThereMoreTrackingsToBeFound = true;
                            // The remote configuration is refreshed once per application before
                            // its batches run. A failed refresh returns a local configuration with
                            // a raised failure count, and ProcessMetrix then withholds sending for
                            // it.
                            MetrixClientConfiguration metrixClientConfiguration = CheckForConfigurations(applicationConfigurationId);
                            do
                            {
                                Collection<int> transactionIds = null;

                                Stopwatch processBatchClock = new Stopwatch();
                                processBatchClock.Start();
                                //Process a batch of metrix until they are all completed
                                // transactionIds are out for processed metrix
                                areThereMoreTrackingsToBeFound = ProcessMetrix(metrixClientConfiguration, out transactionIds);
                                batchesProcessed++;
                                processBatchClock.Stop();
                                TimeSpan processBatchElapsedTime = processBatchClock.Elapsed;

                                MetrixTraceSource.Instance.Info($"Processing batch #{batchesProcessed} took {FormatElapsedTime(processBatchClock)}");

                                secondsOfProcessingThusFar += processBatchElapsedTime.TotalSeconds;
                                // The running average predicts the cost of the next batch. For
                                // example, 3 batches taking 6 s in total give an average of 2 s.
                                // With a 10 s limit, 6 + 2 < 10 allows another batch, but at 9 s
                                // it stops, so no batch is started that would likely overrun.
                                averageSecondsPerBatch = secondsOfProcessingThusFar / batchesProcessed;

                                foreach (int transactionId in transactionIds)
                                {
                                    withinTimeLimitResult.TransactionIds.Add(transactionId);
                                }
                                //If the average time per batch (calculated now) would push us over the edge on the next iteration
                                //then don't even start this batch, because it should be stopped clean.
                            } 
                            while (areThereMoreTrackingsToBeFound && (secondsOfProcessingThusFar + averageSecondsPerBatch) < (maxProcessingTime));

                            // Once the budget is spent, this also stops moving on to the remaining
                            // applications, not just the current one.
                            if ((secondsOfProcessingThusFar + averageSecondsPerBatch) > (maxProcessingTime))
                            {
                                break;
                            }
                        }
                    }
                    else //process it asynchronously with no time limit
                    {
                        foreach (long appid in mApplicationConfigurationIds)
                        {
                            int applicationConfigurationId = (int)appid;
                            MetrixTraceSource.Instance.Info($"Beginning processing for appConfigId={applicationConfigurationId}");
                            // The async path refreshes each application's configuration once per
                            // cycle. Between cycles it waits waitSeconds before processing again.
                            MetrixClientConfiguration metrixClientConfiguration = CheckForConfigurations(applicationConfigurationId);
                            bool areThereMoreTrackingsToBeFound;
                            do
                            {
                                Collection<int> transactionIds = null;

                                //Process a batch of metrix until they are all completed
                                areThereMoreTrackingsToBeFound = ProcessMetrix(metrixClientConfiguration, out transactionIds);
                                foreach (int transactionId in transactionIds)
                                {
                                    withinTimeLimitResult.TransactionIds.Add(transactionId);
                                }

                            } while (areThereMoreTrackingsToBeFound);
                        }
                    }
                    //Check whether any Transactions were processed and provide a progress update.
                    if ((withinTimeLimitResult.TransactionIds.Count > 0) && (null != asyncOp))
                    {
                        MetrixWorkerProgressChangedEventArgs e =
                            new MetrixWorkerProgressChangedEventArgs(0, asyncOp.UserSuppliedState, withinTimeLimitResult);
                        asyncOp.Post(onMetrixWorkerProgressChangedDelegate, e);
                    }
                }
                while (null != asyncOp);
                //In the async case this will run continously until broken.  In the sync case if should run only once.
            }
            catch (MetrixException exception)
            {
                // In async mode exceptions are not rethrown. They are delivered through the
                // completion event instead, because no caller is waiting on this thread.
                if (null != asyncOp)
                {
                    MetrixWorkerCompletionMethod(exception, MetrixWorkerTaskCanceled(asyncOp.UserSuppliedState), asyncOp);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception exception)
            {
                MetrixException comprehensiveException = new MetrixException("There was a problem while attempting to 'DoMetrixWorkerStuff'", exception);
                if (null != asyncOp)
                {
                    MetrixWorkerCompletionMethod(comprehensiveException, MetrixWorkerTaskCanceled(asyncOp.UserSuppliedState), asyncOp);
                }
                else
                {
                    // Synchronous callers get every non-Metrix exception wrapped in a
                    // MetrixException, so they only need to handle one exception family.
                    throw comprehensiveException;
                }
            }
            return withinTimeLimitResult;
        }

        /// <summary>
        /// Whole seconds use integer division. For example, 1999 ms reports "1 sec" and 999 ms
        /// reports "999 ms".
        /// </summary>
        internal static string FormatElapsedTime(Stopwatch timer)
        {
            if (timer.ElapsedMilliseconds >= 1000)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} sec", new object[]{(timer.ElapsedMilliseconds / 1000)});
            }
            return string.Format(CultureInfo.InvariantCulture, "{0} ms", new object[]{timer.ElapsedMilliseconds});
        }
    }
}
