/*
 * Defines five serializable exception types, one per CustomErrors code, which differ only in the
 * code each hands to CustomException. Every type has the same four constructors: without
 * arguments, with a message, with a message and an inner exception, and the protected
 * serialization constructor. Callers can therefore throw them with or without detail and catch
 * them either by type or by code.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    /// <summary>
    /// Raised when the server specifier of a key-restricted entitlement is missing (code NullServerSpecifier).
    /// </summary>
    [Serializable]
    public class NullServerSpecifierException : CustomException
    {
        /// <summary>
        /// Passes only the code, leaving the message to CustomException.
        /// </summary>
        public NullServerSpecifierException()
            : base(CustomErrors.Code.NullServerSpecifier)
        {
        }

        public NullServerSpecifierException(string message)
            : base(CustomErrors.Code.NullServerSpecifier, message)
        {
        }

        /// <summary>
        /// The causing exception is kept as InnerException, so the original failure stays
        /// reachable.
        /// </summary>
        public NullServerSpecifierException(string message, Exception innerException)
            : base(CustomErrors.Code.NullServerSpecifier, message, innerException)
        {
        }

        /// <summary>
        /// Needed for a [Serializable] exception to be rebuilt from SerializationInfo, for example
        /// when it crosses a remoting boundary; the data is handed to CustomException to restore.
        /// </summary>
        protected NullServerSpecifierException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Raised when the named key partition or session does not exist on the server (code PartitionNotFound).
    /// </summary>
    [Serializable]
    public class PartitionNotFoundException : CustomException
    {
        /// <summary>
        /// Follows the same pattern with code PartitionNotFound, so catching by that code or by
        /// this type finds the same failures.
        /// </summary>
        public PartitionNotFoundException()
            : base(CustomErrors.Code.PartitionNotFound)
        {
        }

        public PartitionNotFoundException(string message)
            : base(CustomErrors.Code.PartitionNotFound, message)
        {
        }

        public PartitionNotFoundException(string message, Exception innerException)
            : base(CustomErrors.Code.PartitionNotFound, message, innerException)
        {
        }

        protected PartitionNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Raised when a key-restricted call needs a key that has not been acquired (code KeyNotAcquired).
    /// </summary>
    [Serializable]
    public class KeyNotAcquiredException : CustomException
    {
        /// <summary>
        /// The message overloads only add text; the code stays KeyNotAcquired in each of them.
        /// </summary>
        public KeyNotAcquiredException()
            : base(CustomErrors.Code.KeyNotAcquired)
        {
        }

        public KeyNotAcquiredException(string message)
            : base(CustomErrors.Code.KeyNotAcquired, message)
        {
        }

        public KeyNotAcquiredException(string message, Exception innerException)
            : base(CustomErrors.Code.KeyNotAcquired, message, innerException)
        {
        }

        protected KeyNotAcquiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Raised when not enough data was given to reach an entitlement (code NotEnoughEntitlementDataProvided).
    /// </summary>
    [Serializable]
    public class NotEnoughEntitlementDataProvidedException : CustomException
    {
        /// <summary>
        /// As with the other types, the error code is fixed by the type and cannot be chosen by the
        /// thrower.
        /// </summary>
        public NotEnoughEntitlementDataProvidedException()
            : base(CustomErrors.Code.NotEnoughEntitlementDataProvided)
        {
        }

        public NotEnoughEntitlementDataProvidedException(string message)
            : base(CustomErrors.Code.NotEnoughEntitlementDataProvided, message)
        {
        }

        public NotEnoughEntitlementDataProvidedException(string message, Exception innerException)
            : base(CustomErrors.Code.NotEnoughEntitlementDataProvided, message, innerException)
        {
        }

        protected NotEnoughEntitlementDataProvidedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Raised when the Entitlement service could not be stopped (code FailedToStopEntitlementService).
    /// </summary>
    [Serializable]
    public class FailedToStopEntitlementServiceException : CustomException
    {
        /// <summary>
        /// Carries code FailedToStopEntitlementService whichever constructor is used.
        /// </summary>
        public FailedToStopEntitlementServiceException()
            : base(CustomErrors.Code.FailedToStopEntitlementService)
        {
        }

        public FailedToStopEntitlementServiceException(string message)
            : base(CustomErrors.Code.FailedToStopEntitlementService, message)
        {
        }

        public FailedToStopEntitlementServiceException(string message, Exception innerException)
            : base(CustomErrors.Code.FailedToStopEntitlementService, message, innerException)
        {
        }

        /// <summary>
        /// Without this constructor, deserializing the exception on the receiving side would fail.
        /// </summary>
        protected FailedToStopEntitlementServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
