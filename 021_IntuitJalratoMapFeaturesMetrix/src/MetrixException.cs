/*
 * Defines the exceptions the Metrix code reports through: MetrixException and three subclasses for
 * local storage, data and remote failures. The queueing code rethrows any MetrixException
 * unchanged and wraps every other exception in one, so callers can catch just this base type. The
 * message and inner-exception constructors are internal, so outside code can catch these types but
 * not create them.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    #region MetrixException
    /// <summary>
    /// Serializable together with the (info, context) constructor, which serialization calls to
    /// rebuild an instance with its message and inner exception.
    /// </summary>
    [Serializable()]
    public class MetrixException : Exception
    {
        #region Public Constructors

        internal MetrixException()
            : base()
        {
        }//MetrixException

        internal MetrixException(string message)
            : base(message)
        {
        }//MetrixException

        /// <summary>
        /// Used to wrap a non-Metrix exception, keeping the original as InnerException.
        /// </summary>
        internal MetrixException(string message, System.Exception inner)
            : base(message, inner)
        {
        }//MetrixException

        protected MetrixException(
                                 SerializationInfo info,
                                 StreamingContext context)
            : base(info, context)
        {
        }//MetrixException
        #endregion
    }//end[MetrixException]
    #endregion

    #region LocalPersistenceOperationException
    /// <summary>
    /// Thrown when the ClientProfile table does not hold exactly one row, and when adding or saving
    /// a queue item fails, with the save error as inner exception.
    /// </summary>
    [Serializable()]
    public class LocalPersistenceOperationException : MetrixException
    {
        #region Public Constructors

        internal LocalPersistenceOperationException()
            : base()
        {
        }//LocalPersistenceOperationException

        internal LocalPersistenceOperationException(string message)
            : base(message)
        {
        }//LocalPersistenceOperationException

        internal LocalPersistenceOperationException(string message, System.Exception inner)
            : base(message, inner)
        {
        }//LocalPersistenceOperationException

        protected LocalPersistenceOperationException(
                                                    SerializationInfo info,
                                                    StreamingContext context)
            : base(info, context)
        {
        }//LocalPersistenceOperationException
        #endregion
    }//LocalPersistenceOperationException
    #endregion

    #region MetrixDataException
    /// <summary>
    /// Thrown by Validate when ApplicationConfigurationId is still null, before any queue work
    /// starts, in both the synchronous and asynchronous add.
    /// </summary>
    [Serializable()]
    public class MetrixDataException : MetrixException
    {
        #region Public Constructors

        internal MetrixDataException() : base() { }//MetrixDataException

        internal MetrixDataException(string message) : base(message) { }//MetrixDataException

        internal MetrixDataException(string message, System.Exception inner) : base(message, inner) { }//MetrixDataException

        protected MetrixDataException(
                                       SerializationInfo info,
                                       StreamingContext context) : base(info, context) { }//MetrixDataException
        #endregion
    }//MetrixDataException
    #endregion

    #region RemoteOperationException
    [Serializable()]
    public class RemoteOperationException : MetrixException
    {
        #region Public Constructors

        internal RemoteOperationException() : base() { }//RemoteOperationException

        internal RemoteOperationException(string message) : base(message) { }//RemoteOperationException

        internal RemoteOperationException(string message, System.Exception inner) : base(message, inner) { }//RemoteOperationException

        /// <summary>
        /// Unlike the other serialization constructors this one is internal; as every constructor
        /// here is internal, no type outside this assembly can derive from this class.
        /// </summary>
        internal RemoteOperationException(
                                         SerializationInfo info,
                                         StreamingContext context) : base(info, context) { }//RemoteOperationException
        #endregion
    }//RemoteOperationException
    #endregion
}
