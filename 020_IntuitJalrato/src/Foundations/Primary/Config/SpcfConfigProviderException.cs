/*
 * Defines the errors a configuration provider throws: an abstract base under
 * SpcfConfigModuleException, concrete kinds for setup, load and update failures, and a read-only
 * variant of the update error. Each concrete class reports its kind by overriding SpcfConfigError
 * with one SpcfConfigErrorEnum value, so callers can tell failures apart by that value as well as
 * by type. The base does not override that property itself. Every class keeps the serialization
 * constructor, which chains up to SpcfConfigModuleException so a deserialized exception is rebuilt
 * through the whole hierarchy.
 */
using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Primary.Config.Util;

namespace Intuit.Jalrato.Foundations.Primary.Config
{
    /// <summary>Base of the errors a configuration provider raises.</summary>
    [Serializable]
    internal abstract class SpcfConfigProviderException : SpcfConfigModuleException
    {
        public SpcfConfigProviderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfConfigProviderException(String message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as the inner exception so the original cause survives the
        /// rethrow.
        /// </summary>
        public SpcfConfigProviderException(String message, Exception cause) : base(message, cause)
        {
        }
    }

    /// <summary>A configuration provider could not be set up.</summary>
    [Serializable]
    internal class SpcfProviderInitException : SpcfConfigProviderException
    {
        public SpcfProviderInitException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfProviderInitException(String message) : base(message)
        {
        }

        public SpcfProviderInitException(String message, Exception cause) : base(message, cause)
        {
        }

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            get { return SpcfConfigErrorEnum.ProviderInitError; }
        }
    }

    /// <summary>A configuration provider could not load its configuration.</summary>
    [Serializable]
    internal class SpcfProviderLoadException : SpcfConfigProviderException
    {
        public SpcfProviderLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfProviderLoadException(String message) : base(message)
        {
        }

        public SpcfProviderLoadException(String message, Exception cause) : base(message, cause)
        {
        }

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            get { return SpcfConfigErrorEnum.LoadConfigError; }
        }
    }

    /// <summary>A configuration provider could not store a configuration.</summary>
    [Serializable]
    internal class SpcfProviderUpdateException : SpcfConfigProviderException
    {
        public SpcfProviderUpdateException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfProviderUpdateException(String message) : base(message)
        {
        }

        public SpcfProviderUpdateException(String message, Exception cause) : base(message, cause)
        {
        }

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            get { return SpcfConfigErrorEnum.UpdateConfigError; }
        }
    }

    /// <summary>The configuration provider is read-only.</summary>
    [Serializable]
    internal class SpcfProviderUpdateUnsupportedException : SpcfProviderUpdateException
    {
        /// <summary>
        /// Only the serialization and message constructors are declared, with no cause overload, so
        /// code can only create this exception without an inner exception.
        /// </summary>
        public SpcfProviderUpdateUnsupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfProviderUpdateUnsupportedException(String message) : base(message)
        {
        }

        /// <summary>
        /// Overrides the inherited UpdateConfigError, so a handler that catches
        /// SpcfProviderUpdateException still sees UpdateUnsupportedError when the provider is
        /// read-only.
        /// </summary>
        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            get { return SpcfConfigErrorEnum.UpdateUnsupportedError; }
        }
    }
}
