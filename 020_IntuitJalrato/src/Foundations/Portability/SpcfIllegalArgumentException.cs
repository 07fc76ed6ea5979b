using System;
using System.Runtime.Serialization;
using System.Web;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Portability
{
    #region Exceptions

    /// <summary>
    /// <para>
    /// Class for exception raised when an illegal argument is passed to a method.
    /// Details are defined in the exception message.
    /// </para>
    /// </summary>
    [Serializable]
    internal class SpcfIllegalArgumentException : SpcfPortabilityModuleException
    {
        /// <summary>
        /// <para>
        /// Internically used by serialization. It declares the serialized form name.
        /// </para>
        /// </summary>
        private new const long serialVersionUID = 1646010767094118449L;

        /// <summary>
        /// <para>
        /// Internal construcation of the serialization manager.
        /// </para>
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        public SpcfIllegalArgumentException(SerializationInfo info, StreamingContext context) : base(info, context)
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
        static SpcfIllegalArgumentException()
        {
            // The static constructor runs before any instance constructor, so the default message
            // is set before it is used.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.IllegalArgument.Id);
        }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfIllegalArgumentException. The defauts exception message 
        /// is set to the message.
        /// </para>
        /// </summary>
        public SpcfIllegalArgumentException() : base(sMessage)
        { }


        /// <summary>
        /// <para>
        /// Constructor for class SpcfIllegalArgumentException. The defauts 
        /// exception message is overloaded by the message from the calling method
        /// </para>
        /// </summary>
        /// <param name="message">Description of the exception.</param>
        public SpcfIllegalArgumentException(string message) : base(message)
        { }


        /// <summary>
        /// <para>
        /// Constructor for class SpcfIllegalArgumentException. The defauts 
        /// exception message is overloaded by the message from the calling method.
        /// The exception details are added to the SpcfPortabilityException object.
        /// </para>
        /// </summary>
        /// <param name="message">Description of the exception.</param>
        /// <param name="e">e.</param>
        public SpcfIllegalArgumentException(string message, Exception e) : base(message, e)
        { }
        /// <summary>
        /// <para>
        /// Constructor for class SpcfIllegalArgumentException. All exceptions are wrapped 
        /// in a SpcfPortabilityException. The defauts exception message is set to the Exception object.
        /// </para> 
        /// </summary>
        /// <param name="e">The exception caught prior to throwing the SpcfPortabilityException.</param> 
        public SpcfIllegalArgumentException(Exception e) : base(e)
        { }


        /// <summary>
        /// <para>
        /// Constructor for class SpcfIllegalArgumentException. The defauts exception message 
        /// is set to the message.
        /// </para>
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfIllegalArgumentException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
        { }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfIllegalArgumentException. The defauts 
        /// exception message is overloaded by the message from the calling method
        /// </para>
        /// </summary>
        /// <param name="message">Description of the exception.</param>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfIllegalArgumentException(string message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
        { }
        /// <summary>
        /// <para>
        /// Constructor for class SpcfIllegalArgumentException. The defauts 
        /// exception message is overloaded by the message from the calling method.
        /// The exception details are added to the SpcfPortabilityException object.
        /// </para>
        /// </summary>
        /// <param name="message">Description of the exception.</param>
        /// <param name="e">e.</param>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfIllegalArgumentException(string message, Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
        { }
        /// <summary>
        /// <para>
        /// Constructor for class SpcfIllegalArgumentException. All exceptions are wrapped 
        /// in a SpcfPortabilityException. The defauts exception message is set to the Exception object.
        /// </para> 
        /// </summary>
        /// <param name="e">The exception caught prior to throwing the SpcfPortabilityException.</param> 
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfIllegalArgumentException(Exception e, int applicationId, int architectureId, int moduleId)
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
                // SpcfArgumentNullException overrides this property, so instances of that subclass
                // report their own value instead.
                return SpcfPortabilityErrorEnum.IllegalArgument;
            }
        }
        #endregion
    }

    #endregion

    #region Exceptions

    /// <summary>
    /// <para>
    /// Class for exception raised when a value passed to a method is null.
    /// Details are defined in the exception message.
    /// </para>
    /// </summary>
    [Serializable]
    internal class SpcfArgumentNullException : SpcfIllegalArgumentException
    {
        /// <summary>
        /// <para>
        /// Internically used by serialization. It declares the serialized form name.
        /// </para>
        /// </summary>
        private new const long serialVersionUID = 20237686624299104L;

        /// <summary>
        /// <para>
        /// Internai construcation of the serialization manager/.
        /// </para>
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        public SpcfArgumentNullException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// <para>
        /// Inernal construction of the serialization manager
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
        static SpcfArgumentNullException()
        {
            // This class keeps its own sMessage, separate from the one in its base class, so the
            // two default messages are independent.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.ArgumentNull.Id);
        }

        /// <summary>
        /// <para>
        /// Builds the error message for class SpcfArgumentNullException.
        /// </para>
        /// </summary>
        /// <param name="argumentName">
        /// The name of the argument containing the null value. Use the type name if this 
        /// argument is not passed in by clients.
        /// </param>
        private static string GetErrorMessage(string argumentName)
        {
            // Example: for argument "portableTypeStr" the message is the default text followed by
            // " Argument: portableTypeStr". A null name leaves the text after the colon empty.
            return sMessage + " Argument: " + argumentName;
        }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfArgumentNullException.
        /// </para>
        /// </summary>
        /// <param name="argumentName">
        /// The name of the argument containing the null value. Use the type name if this 
        /// argument is not passed in by clients.
        /// </param>
        public SpcfArgumentNullException(string argumentName)
            : base(GetErrorMessage(argumentName))
        { }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfArgumentNullException. All exceptions are wrapped 
        /// in a SpcfPortabilityException.
        /// </para>
        /// </summary>
        /// <param name="ex">The exception caught prior to throwing the SpcfPortabilityException.</param> 
        public SpcfArgumentNullException(Exception ex)
            : base(ex)
        { }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfArgumentNullException.
        /// </para>
        /// </summary>
        /// <param name="argumentName">
        /// The name of the argument containing the null value. Use the type name if this 
        /// argument is not passed in by clients.
        /// </param>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfArgumentNullException(string argumentName, int applicationId, int architectureId, int moduleId)
            : base(GetErrorMessage(argumentName), applicationId, architectureId, moduleId)
        { }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfArgumentNullException. All exceptions are wrapped 
        /// in a SpcfPortabilityException.
        /// </para>
        /// </summary>
        /// <param name="e">The exception caught prior to throwing the SpcfPortabilityException.</param> 
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfArgumentNullException(Exception e, int applicationId, int architectureId, int moduleId)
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
                // This takes the place of the IllegalArgument value that the base class returns.
                return SpcfPortabilityErrorEnum.ArgumentNull;
            }
        }
        #endregion
    }

    #endregion
}
