using System;
using System.Runtime.Serialization;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
    #region Exceptions

    /// <summary>
    /// <para>
    /// Class for exception raised when a SpcfClass failes to create instance.
    /// Details are defined in the exception message.
    /// </para>
    /// </summary>
    [Serializable]
    internal class SpcfClassCreateInstanceException : SpcfPortabilityModuleException
    {
        /// <summary>
        /// <para>
        /// Internically used by serialization. It declares the serialized form name.
        /// </para>
        /// </summary>
        private new const long serialVersionUID = 3200597002484437327L;

        /// <summary>
        /// <para>
        /// Internal construcation of the serialization manager.
        /// </para>
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        public SpcfClassCreateInstanceException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// <para>
        /// Internal construction of the serialization manager
        /// </para>
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds nothing of its own; all state is stored by the base class.
            base.GetObjectData(info, context);
        }
        #region private members
        /// <summary>
        /// <para>
        /// The defauts exception message.
        /// </para>
        /// </summary>
        static private string sMessage;
        #endregion
        #region constructors/destructors
        /// <summary>
        /// <para>
        /// Static constructor.
        /// </para>
        /// </summary>
        static SpcfClassCreateInstanceException()
        {
            // The static constructor runs before any instance constructor, so sMessage is set
            // before the constructors that pass it to the base class use it.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.ClassCreateInstance.Id);
        }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassCreateInstanceException. The defauts exception message 
        /// is set to the message.
        /// </para>
        /// </summary>
        public SpcfClassCreateInstanceException() : base(sMessage)
        { }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassCreateInstanceException. The defauts 
        /// exception message is overloaded by the message from the calling method
        /// </para>
        /// </summary>
        /// <param name="message">Description of the exception.</param>
        public SpcfClassCreateInstanceException(string message) : base(message)
        { }
        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassCreateInstanceException. The defauts 
        /// exception message is overloaded by the message from the calling method.
        /// The exception details are added to the SpcfPortabilityException object.
        /// </para>
        /// </summary>
        /// <param name="message">Description of the exception.</param>
        /// <param name="e">e.</param>
        public SpcfClassCreateInstanceException(string message, Exception e) : base(message, e)
        { }
        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassCreateInstanceException. All exceptions are wrapped 
        /// in a SpcfPortabilityException. The defauts exception message is set to the Exception object.
        /// </para> 
        /// </summary>
        /// <param name="e">The exception caught prior to throwing the SpcfPortabilityException.</param> 
        public SpcfClassCreateInstanceException(Exception e) : base(e)
        { }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassCreateInstanceException. The defauts exception message 
        /// is set to the message.
        /// </para>
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfClassCreateInstanceException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
        { }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassCreateInstanceException. The defauts 
        /// exception message is overloaded by the message from the calling method
        /// </para>
        /// </summary>
        /// <param name="message">Description of the exception.</param>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfClassCreateInstanceException(string message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
        { }
        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassCreateInstanceException. The defauts 
        /// exception message is overloaded by the message from the calling method.
        /// The exception details are added to the SpcfPortabilityException object.
        /// </para>
        /// </summary>
        /// <param name="message">Description of the exception.</param>
        /// <param name="e">e.</param>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfClassCreateInstanceException(string message, Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
        { }
        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassCreateInstanceException. All exceptions are wrapped 
        /// in a SpcfPortabilityException. The defauts exception message is set to the Exception object.
        /// </para> 
        /// </summary>
        /// <param name="e">The exception caught prior to throwing the SpcfPortabilityException.</param> 
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfClassCreateInstanceException(Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
        { }
        #endregion
        #region Abstract members
        /// <summary>
        /// <para>
        /// Gets the SpcfPortabilityErrorEnum value of the exception.
        /// </para>
        /// </summary>
        /// <returns>The SpcfPortabilityErrorEnum value of the exception.</returns>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                // Each exception class returns its own error value here, which ties it to one
                // entry in SpcfPortabilityErrorEnum.
                return SpcfPortabilityErrorEnum.ClassCreateInstance;
            }
        }
        #endregion
    }

    #endregion

}
