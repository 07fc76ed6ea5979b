/*
 * Base for the per-application event queue store, plus the factory that picks its implementation.
 * GetMessageQueue builds the SQL Server Compact queue for an application id and calls Create
 * before handing it back. GetNewMutex names a system-wide mutex from the same id and the queue
 * schema version, so every process using that queue and schema shares one lock.
 */
using System;
using Intuit.Jalrato.Map.Features.Metrix.Models;
using System.Globalization;

namespace Intuit.Jalrato.Map.Features.Metrix.Persistence
{
    internal abstract class MessageQueueBase
    {
        #region Data

        internal static string MessageQueueSchemaVersion = "2.0";

        #endregion

        protected MessageQueueBase()
        {
        }

        protected abstract void Create();

        internal abstract void Delete();

        #region Properties
        internal abstract MetrixEntities MetrixEntitiesObjectContext { get; }

        internal abstract long MetrixQueueFileSize { get; }

        #endregion

        #region Public interface

        internal static NamedSystemMutex GetNewMutex( int applicationConfigurationId )
        {
            // For id 42 the name is Global\Metrix_42_2.0; the Global\ prefix places it in the
            // machine-wide namespace across sessions, and changing the schema version changes the
            // lock.
            string mutexName = string.Format( CultureInfo.InvariantCulture, @"Global\Metrix_{0}_{1}", applicationConfigurationId, MessageQueueBase.MessageQueueSchemaVersion);
            return new NamedSystemMutex(mutexName);
        }

        internal static MessageQueueBase GetMessageQueue( int applicationId )
        {
            MessageQueueBase returnedMessageQueue = null;

            PersistenceImplementation persistenceImplementation = PersistenceImplementation.SqlServerCompact;
            switch ( persistenceImplementation )
            {
                case PersistenceImplementation.SqlServerCompact:
                {
                    returnedMessageQueue = new SqlServerCompactMessageQueue( applicationId );
                    returnedMessageQueue.Create();
                }
                break;

                default:
                {
                    throw new NotImplementedException(
                        String.Format( CultureInfo.InvariantCulture, 
                            "The {0} message queue implementation is not supported.", persistenceImplementation.ToString() ) );
                }
            }

            return returnedMessageQueue;
        }

        #endregion
    }
}
