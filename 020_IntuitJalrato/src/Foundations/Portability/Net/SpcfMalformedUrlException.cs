using System.Runtime.Serialization;

namespace Intuit.Jalrato.Foundations.Portability.Net
{
    /// <summary>
    /// SPC Util Module base exception for invalid
    /// URLs.
    /// </summary>
    /// <include file='doc/foundation.xml' path='doc/foundationClass/foundationClasse'/>
    [System.Serializable]
    class SpcfMalformedUrlException : SpcfPortabilityModuleException
    {
        /// <summary>
        /// Whenever an attribute/method is added or removed from
        /// a serializable class, this version needs to be 
        /// regenerated.
        /// </summary>
        private const long serialVersionUID = 4882933733275380411L;


        public SpcfMalformedUrlException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// No fields of its own; a new field must be written here and restored in the
        /// deserialization constructor.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        static SpcfMalformedUrlException()
        {
            // Runs once before first use; every constructor without a message shares the
            // MalformedUrl default text.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.MalformedUrl.Id);
        }

        private static string sMessage;

        // ------------------------------------------------------------------
        // All constructors which take only and optional Throwable are defined 
        // with a default message string constant (shared) for the purpose of
        // being able to insert proper message(s) for error handling
        // --------------------------------

        public SpcfMalformedUrlException() : base(sMessage)
        {
        }

        public SpcfMalformedUrlException(string message) : base(message)
        {
        }

        public SpcfMalformedUrlException(string message, System.Exception e) : base(message, e)
        {
        }

        public SpcfMalformedUrlException(System.Exception e) : base(e)
        {
        }

        // ------------------------------------------------------------------
        // Sanctioned constructors that take message and a set of ids and  
        // optional required Exception (or null).

        public SpcfMalformedUrlException(int applicationId,
                                         int architectureId,
                                         int moduleId )
            : base(sMessage, 
                   applicationId,
                   architectureId,
                   moduleId)
        {
        }

        /// <summary>
        /// The ids let handlers tell which application, architecture and module raised the error.
        /// </summary>
        public SpcfMalformedUrlException( string message, 
                                          int applicationId,
                                          int architectureId,
                                          int moduleId )
            : base(message, 
                   applicationId,
                   architectureId,
                   moduleId)
        {
        }

        public SpcfMalformedUrlException( string message, 
                                          System.Exception e, 
                                          int applicationId,
                                          int architectureId,
                                          int moduleId )
            : base(message, 
                   e, 
                   applicationId, 
                   architectureId, 
                   moduleId)
        {
        }

        public SpcfMalformedUrlException( System.Exception e, 
                                          int applicationId,
                                          int architectureId,
                                          int moduleId )
            : base(e, 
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
                // Classifies this exception as MalformedUrl for the base type.
                return SpcfPortabilityErrorEnum.MalformedUrl;
            }
        }
    }
}
