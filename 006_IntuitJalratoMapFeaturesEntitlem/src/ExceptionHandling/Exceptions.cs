/*
 * Defines a family of serializable exceptions, each deriving from CustomException and fixing its
 * own CustomErrors.Code, so a caller picks the error by picking the class. Every class offers the
 * same four constructors: no arguments, a message, a message with an inner exception, and the
 * protected serialization constructor. The first three always pass the class's code ahead of any
 * caller values, so the code cannot disagree with the type. CustomErrors.Lookup has a message for
 * each of the six codes used here.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    /// <summary>
    /// Represents a problem while attempting to ValidationCheck
    /// </summary>
    [Serializable]
    public class ValidationCodeCheckFailedException : CustomException
    {
        /// <summary>
        /// Forwards only the code; what message the exception then carries is decided by the
        /// CustomException constructor.
        /// </summary>
        public ValidationCodeCheckFailedException()
            : base(CustomErrors.Code.ValidationCodeCheckFailed)
        {
        }

        /// <summary>
        /// The caller's message travels with the fixed code, so a custom text still reports
        /// ValidationCodeCheckFailed.
        /// </summary>
        public ValidationCodeCheckFailedException(string message)
            : base(CustomErrors.Code.ValidationCodeCheckFailed, message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as the inner exception while still tagging it with the
        /// validation code.
        /// </summary>
        public ValidationCodeCheckFailedException(string message, Exception innerException)
            : base(CustomErrors.Code.ValidationCodeCheckFailed, message, innerException)
        {
        }

        /// <summary>
        /// Used by the runtime when a serialized instance is rebuilt; info and context go straight
        /// to the base, which restores whatever it stored.
        /// </summary>
        protected ValidationCodeCheckFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Represents a failure of the configured schema validation.
    /// </summary>
    [Serializable]
    public class SchemaBreakException : CustomException
    {
        /// <summary>
        /// Same pattern as the other classes, with SchemaBreak as the fixed code.
        /// </summary>
        public SchemaBreakException()
            : base(CustomErrors.Code.SchemaBreak)
        {
        }

        public SchemaBreakException(string message)
            : base(CustomErrors.Code.SchemaBreak, message)
        {
        }

        /// <summary>
        /// Use this overload when schema validation fails because of another exception, so the
        /// original cause is kept.
        /// </summary>
        public SchemaBreakException(string message, Exception innerException)
            : base(CustomErrors.Code.SchemaBreak, message, innerException)
        {
        }

        protected SchemaBreakException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Represents a problem while attempting to Entitle
    /// </summary>
    [Serializable]
    public class RetryLimitReachedException : CustomException
    {
        public RetryLimitReachedException()
            : base(CustomErrors.Code.RetryLimitReached)
        {
        }

        public RetryLimitReachedException(string message)
            : base(CustomErrors.Code.RetryLimitReached, message)
        {
        }

        /// <summary>
        /// Wraps the exception from the last failed attempt, if any, under the RetryLimitReached
        /// code.
        /// </summary>
        public RetryLimitReachedException(string message, Exception innerException)
            : base(CustomErrors.Code.RetryLimitReached, message, innerException)
        {
        }

        protected RetryLimitReachedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Represents a problem while attempting to look up the path for the data files.
    /// </summary>
    [Serializable]
    public class DataFilePathNotSetException : CustomException
    {
        public DataFilePathNotSetException()
            : base(CustomErrors.Code.DataFilePathNotSet)
        {
        }

        public DataFilePathNotSetException(string message)
            : base(CustomErrors.Code.DataFilePathNotSet, message)
        {
        }

        /// <summary>
        /// Carries the error from the failed path lookup as the inner exception under the
        /// DataFilePathNotSet code.
        /// </summary>
        public DataFilePathNotSetException(string message, Exception innerException)
            : base(CustomErrors.Code.DataFilePathNotSet, message, innerException)
        {
        }

        protected DataFilePathNotSetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Represents a problem while attempting to Enable
    /// </summary>
    [Serializable]
    public class CannotEnableException : CustomException
    {
        public CannotEnableException()
            : base(CustomErrors.Code.CannotEnable)
        {
        }

        public CannotEnableException(string message)
            : base(CustomErrors.Code.CannotEnable, message)
        {
        }

        /// <summary>
        /// Tags a failure to enable an option with CannotEnable and keeps the underlying exception.
        /// </summary>
        public CannotEnableException(string message, Exception innerException)
            : base(CustomErrors.Code.CannotEnable, message, innerException)
        {
        }

        protected CannotEnableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Represents a problem while attempting to start
    /// the Entitlement service.
    /// </summary>
    [Serializable]
    public class FailedToStartEntitlementServiceException : CustomException
    {
        public FailedToStartEntitlementServiceException()
            : base(CustomErrors.Code.FailedToStartEntitlementService)
        {
        }

        public FailedToStartEntitlementServiceException(string message)
            : base(CustomErrors.Code.FailedToStartEntitlementService,
                   message)
        {
        }

        /// <summary>
        /// Keeps the service start failure as the inner exception under the
        /// FailedToStartEntitlementService code.
        /// </summary>
        public FailedToStartEntitlementServiceException(string message,
                                                        Exception innerException)
            : base(CustomErrors.Code.FailedToStartEntitlementService,
                   message, innerException)
        {
        }

        /// <summary>
        /// Required for deserialization like the other protected constructors; it adds no state of
        /// its own.
        /// </summary>
        protected FailedToStartEntitlementServiceException(SerializationInfo info,
                                                           StreamingContext context)
            : base(info, context)
        {
        }
    }
}
