/*
 * Defines four configuration exceptions, each a thin subclass of SpcfConfigModuleException. The
 * own behaviour of each is the SpcfConfigErrorEnum value its SpcfConfigError override returns:
 * Initialization, MissingMetaConfig, CannotLoadConfigError or FileTooBigError. Each also has the
 * serialization constructor, so it can be rebuilt after crossing a serialization boundary.
 */
using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Primary.Config.Util;

namespace Intuit.Jalrato.Foundations.Primary.Config
{
    /// <summary>The configuration system could not be initialized.</summary>
    [Serializable]
    internal class SpcfConfigInitException : SpcfConfigModuleException
    {
        public SpcfConfigInitException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfConfigInitException(String message) : base(message)
        {
        }

        /// <summary>
        /// Only the init exception offers this form, which keeps the underlying failure as the
        /// inner cause.
        /// </summary>
        public SpcfConfigInitException(String message, Exception cause) : base(message, cause)
        {
        }

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            // Callers that branch on the kind see Initialization for this type.
            get { return SpcfConfigErrorEnum.Initialization; }
        }
    }

    /// <summary>A required meta configuration entry is missing.</summary>
    [Serializable]
    internal class SpcfMetaConfigEntryMissingException : SpcfConfigModuleException
    {
        public SpcfMetaConfigEntryMissingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// The id is appended to the message: message "Missing" with id "db" becomes "Missing
        /// id=db". A null id leaves nothing after "id=", because C# concatenates null as empty
        /// text.
        /// </summary>
        public SpcfMetaConfigEntryMissingException(String id, String message) : base(message + " id=" + id)
        {
        }

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            // The kind reported is MissingMetaConfig, which differs from CannotLoadConfigError
            // below even though both concern the meta configuration.
            get { return SpcfConfigErrorEnum.MissingMetaConfig; }
        }
    }

    /// <summary>The meta configuration could not be loaded.</summary>
    [Serializable]
    internal class SpcfCannotLoadMetaConfigException : SpcfConfigModuleException
    {
        public SpcfCannotLoadMetaConfigException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfCannotLoadMetaConfigException(String message) : base(message)
        {
        }

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            get { return SpcfConfigErrorEnum.CannotLoadConfigError; }
        }
    }

    /// <summary>A configuration file is over the size limit.</summary>
    [Serializable]
    internal class SpcfConfigFileTooBigException : SpcfConfigModuleException
    {
        public SpcfConfigFileTooBigException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Callers pass only the file name; the rest of the message is fixed here.
        /// </summary>
        public SpcfConfigFileTooBigException(String fileName) : base("The configuration file is too big: " + fileName)
        {
        }

        internal override SpcfConfigErrorEnum SpcfConfigError
        {
            // This type reports FileTooBigError; which size counts as too big is decided by
            // whoever throws it.
            get { return SpcfConfigErrorEnum.FileTooBigError; }
        }
    }
}
