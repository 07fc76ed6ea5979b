/*
 * Defines the exception for zip failures; it derives from SpcfIOException, so handlers that catch
 * SpcfIOException catch it too. A static constructor fetches a default message once from the Zip
 * error entry into this class's own private sMessage. The parameterless and ids-only constructors
 * pass that message on, while the other constructors forward their arguments unchanged. It adds no
 * instance fields, so serialization is left to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Foundations.Portability.Io.Zip
{
    /// <summary>
    /// The SPC Utilities base exception for Zip. 
    /// </summary>
    [System.Serializable]
    class SpcfZipException : SpcfIOException
    {
        private const long serialVersionUID = -5435991335403689062L;

        /// <summary>
        /// Restores nothing of its own, because the class declares no instance fields.
        /// </summary>
        public SpcfZipException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// This class's sMessage is separate from the private one in SpcfIOException, so the
        /// parameterless constructor here yields the Zip default rather than the Io default.
        /// </summary>
        static SpcfZipException()
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.Zip.Id);
        }

        private static string sMessage;

        // ------------------------------------------------------------------
        // All constructors which take only and optional Throwable are defined 
        // with a default message string constant (shared) for the purpose of
        // being able to insert proper message(s) for error handling
        // --------------------------------

        public SpcfZipException() : base(sMessage)
        {
        }

        /// <summary>
        /// The message is passed through unchanged; the Zip default is not applied here.
        /// </summary>
        public SpcfZipException(string message) : base(message)
        {
        }

        public SpcfZipException(string message, System.Exception e) : base(message, e)
        {
        }

        public SpcfZipException(System.Exception e) : base(e)
        {
        }

        // ------------------------------------------------------------------
        // Sanctioned constructors that take message and a set of ids and  
        // optional required Exception (or null).

        public SpcfZipException( int applicationId,
                                    int architectureId,
                                    int moduleId )
            : base(sMessage, 
                   applicationId,
                   architectureId,
                   moduleId)
        {
        }

        public SpcfZipException( string message, 
                                    int applicationId,
                                    int architectureId,
                                    int moduleId )
            : base(message, 
                   applicationId,
                   architectureId,
                   moduleId)
        {
        }

        public SpcfZipException( string message, 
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

        public SpcfZipException( System.Exception e, 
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
            // Reports the Zip entry, whose Id also supplied the default message, in place of the
            // Io entry that SpcfIOException reports.
            get
            {
                return SpcfPortabilityErrorEnum.Zip;
            }
        }
    }
}
