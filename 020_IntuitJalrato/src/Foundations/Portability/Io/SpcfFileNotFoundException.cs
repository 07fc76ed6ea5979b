/*
 * Defines the exception for a missing file in the portability Io area, built on
 * SpcfPortabilityModuleException. A static constructor looks up a default message once from the
 * FileNotFound error entry and keeps it in sMessage. The parameterless and ids-only constructors
 * pass that message to the base, while every other constructor forwards its arguments unchanged.
 * Serialization is left to the base class, since this type adds no instance fields of its own.
 */
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Foundations.Portability.Io
{
    /// <summary>
    /// SPC Foundations Portability base exception for File
    /// not found. 
    /// </summary>
    [System.Serializable]
    class SpcfFileNotFoundException : SpcfPortabilityModuleException 
    {
        private const long serialVersionUID = -3893243310219994688L;

        /// <summary>
        /// Deserialization constructor; it restores nothing itself and leaves all restoring to the
        /// base, because this class declares no instance fields.
        /// </summary>
        public SpcfFileNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Adds nothing to the serialized data, so it stays in step with the deserialization
        /// constructor above, which reads nothing extra either.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// The runtime runs this once, before the first instance is built, so sMessage is already
        /// set when the parameterless or ids-only constructor hands it to the base.
        /// </summary>
        static SpcfFileNotFoundException()
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.FileNotFound.Id);
        }

        private static string sMessage;

        // ------------------------------------------------------------------
        // All constructors which take only and optional Throwable are defined 
        // with a default message string constant (shared) for the purpose of
        // being able to insert proper message(s) for error handling
        // --------------------------------

        public SpcfFileNotFoundException() : base(sMessage)
        {
        }

        /// <summary>
        /// The caller's message is used as given; the stored default is only supplied by the
        /// parameterless and ids-only constructors.
        /// </summary>
        public SpcfFileNotFoundException(string message) : base(message)
        {
        }

        public SpcfFileNotFoundException(string message, System.Exception e) : base(message, e)
        {
        }

        public SpcfFileNotFoundException(System.Exception e) : base(e)
        {
        }

        // ------------------------------------------------------------------
        // Sanctioned constructors that take message and a set of ids and  
        // optional required Exception (or null).
        
        public SpcfFileNotFoundException( int applicationId,
                                          int architectureId,
                                          int moduleId )
            : base(sMessage, 
                   applicationId,
                   architectureId,
                   moduleId)
        {
        }

        public SpcfFileNotFoundException( string message, 
                                          int applicationId,
                                          int architectureId,
                                          int moduleId )
            : base(message, 
                   applicationId,
                   architectureId,
                   moduleId)
        {
        }

        public SpcfFileNotFoundException( string message, 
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

        /// <summary>
        /// No message is given here; any message drawn from the inner exception is chosen by the
        /// base, not by this class.
        /// </summary>
        public SpcfFileNotFoundException( System.Exception e, 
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
            // Reports the FileNotFound entry, the same entry whose Id supplied the default message
            // in the static constructor.
            get
            {
                return SpcfPortabilityErrorEnum.FileNotFound;
            }
        }
    }
}
