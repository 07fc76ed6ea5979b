using System;
using System.Runtime.Serialization;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
    #region Exceptions

    /// <summary>
    /// <para>
    /// Class for exception raised when the target class cannot be found.
    /// Details are defined in the exception message.
    /// </para>
    /// </summary>
    [Serializable]
    internal class SpcfClassNotFoundException : SpcfPortabilityModuleException
    {
        /// <summary>
        /// <para>
        /// Internically used by serialization. It declares the serialized form name.
        /// </para>
        /// </summary>
        private new const long serialVersionUID = -937767639997583562L;

        /// <summary>
        /// <para>
        /// Internal construcation of the serialization manager.
        /// </para>
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        public SpcfClassNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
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
        static SpcfClassNotFoundException()
        {
            // The default message is used only as the opening of the message built by
            // GetErrorMessage below.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.ClassNotFound.Id);
        }

        /// <summary>
        /// <para> 
        /// Obtains the error message according to a particular syntax.
        /// </para> 
        /// </summary>
        /// <param name="assemblyName">The assembly's simple name.</param>
        /// <param name="typeName">The target type's name.</param>
        /// <returns>Error message.</returns>
        public static string GetErrorMessage(string assemblyName, string typeName)
        {
            // Example: for type "N.C" and assembly "Lib" the message is the default text followed
            // by "N.C in Lib". No space is added after the default text.
            return sMessage + typeName + " in " + assemblyName;
        }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassNotFoundException. The defauts 
        /// exception message is overloaded by the message from the calling method.
        /// The exception details are added to the SpcfPortabilityException object.
        /// </para>
        /// </summary>
        /// <param name="library">.</param>
        /// <param name="typeName">.</param>
        /// <param name="e">e.</param>
        public SpcfClassNotFoundException(string library, string typeName, Exception e) :
                                                    base(GetErrorMessage(library, typeName), e)
        {}

        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassNotFoundException. The defauts exception message 
        /// is set to the message.
        /// </para>
        /// </summary>
        public SpcfClassNotFoundException( string message ) : base(message)
        { }

        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassNotFoundException. The defauts 
        /// exception message is overloaded by the message from the calling method
        /// </para>
        /// </summary>
        /// <param name="message">Description of the exception.</param>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfClassNotFoundException(string message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
        { }
        /// <summary>
        /// <para>
        /// Constructor for class SpcfClassNotFoundException. The defauts exception message 
        /// is overloaded by the message from the calling method
        /// </para>
        /// </summary>
        /// <param name="library">.</param>
        /// <param name="typeName">.</param>
        /// <param name="e">e.</param>        
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="architectureId">The architecture identifer.</param> 
        /// <param name="moduleId">The module identifier.</param> 
        public SpcfClassNotFoundException(string library, string typeName, Exception e, int applicationId, int architectureId, int moduleId)
            : base(GetErrorMessage(library, typeName), e, applicationId, architectureId, moduleId)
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
                // This value identifies a class-not-found failure.
                return SpcfPortabilityErrorEnum.ClassNotFound;
            }
        }
        #endregion
    }
    #endregion
}
