using System;

namespace Intuit.Jalrato.Foundations.Portability.Io
{
    /// <summary>
    /// SPC Foundations Portability base exception for Io
    /// module. 
    /// </summary>
    [Serializable]
    class SpcfIOException : SpcfPortabilityModuleException
    {
        /// <summary>
        /// Whenever an attribute/method is added or removed from
        /// a serializable class, this version needs to be 
        /// regenerated.
        /// </summary>
        private const long serialVersionUID = 2864290274936496607L;


        /// <summary>
        /// The constructor to support deserialization of this exception
        /// type.
        /// </summary>
        public SpcfIOException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Adds no fields of its own, so serialization passes straight through to the base type; a
        /// new field must also be written here and read back in the deserialization constructor.
        /// </summary>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        //
        // Exception handling
        // 
        // ------------------------------------------------------------------
        // All constructors which take only and optional Throwable are defined 
        // with a default message string constant (shared) for the purpose of
        // being able to insert proper message(s) for error handling
        // --------------------------------
        private static string sMessage;

        // static initializer
        static SpcfIOException()
        {
            // Runs once per type before first use, so every constructor that takes no message
            // shares this text, looked up by the Io error id.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.Io.Id);
        }

        /// <summary>
        /// Uses the shared default message looked up for the Io error id.
        /// </summary>
        public SpcfIOException() : base(sMessage)
        {
        }

        public SpcfIOException(string message) : base(message)
        {
        }

        public SpcfIOException(string message, Exception e) : base(message, e)
        {
        }

        /// <summary>
        /// Only the cause is given, so the message comes from the base type.
        /// </summary>
        public SpcfIOException(Exception e) : base(e)
        {
        }

        // ------------------------------------------------------------------
        // Sanctioned constructors that take message and a set of ids and  
        // optional required Exception (or null).

        public SpcfIOException( int applicationId,
                                int architectureId,
                                int moduleId )
            : 
                base(sMessage, 
                     applicationId,
                     architectureId,
                     moduleId)
        {
        }

        /// <summary>
        /// The ids travel with the exception so handlers can tell which application, architecture
        /// and module raised it.
        /// </summary>
        public SpcfIOException( String message, 
                                int applicationId,
                                int architectureId,
                                int moduleId )
            : 
                base(message, 
                     applicationId, 
                     architectureId, 
                     moduleId)
        {
        }

        public SpcfIOException( String message, 
                                Exception e, 
                                int applicationId,
                                int architectureId,
                                int moduleId )
            : 
                base(message, 
                     e, 
                     applicationId, 
                     architectureId, 
                     moduleId)
        {
        }

        public SpcfIOException( Exception e, 
                                int applicationId,
                                int architectureId,
                                int moduleId )
            : 
                base(e, 
                     applicationId, 
                     architectureId, 
                     moduleId)
        {
        }
        // ------------------------------------------------------------------

        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                // Lets the base type classify this exception as an Io error whatever constructor
                // was used.
                return SpcfPortabilityErrorEnum.Io;
            }
        }
    }
}
