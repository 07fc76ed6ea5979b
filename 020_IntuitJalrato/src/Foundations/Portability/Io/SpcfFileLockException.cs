namespace Intuit.Jalrato.Foundations.Portability.Io
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The exception that is thrown when a file lock error is occurring.
    /// </summary>

    [Serializable()] 
    class SpcfFileLockException : SpcfPortabilityModuleException {
        
        #region Constants

        /// <summary>
        /// Private serialization identifier, not read anywhere in the class.
        /// </summary>
        private const long serialVersionUID = -813230748662897403L;

        #endregion
        
        
        #region Variables

        /// <summary>
        /// Default message for this exception type
        /// </summary>
        private static string sMessage;

        #endregion


        #region Serialization

        /// <summary> 
        /// Constructor required for serialization of this exception type
        /// </summary>
        public SpcfFileLockException(SerializationInfo info, StreamingContext context) : base(info, context) {
        } /* SpcfFileLockException() */



        /// <summary> 
        /// Function required for serialization of this exception type
        /// </summary>
        public override void GetObjectData
        (
            SerializationInfo info,
            StreamingContext context
        )
        {
            // No extra fields exist, so the base data is the whole serialized state.
            base.GetObjectData(info, context);
            
        } /* GetObjectData() */

        #endregion


        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        static SpcfFileLockException() {
            // The default message is resolved once per type, before any instance constructor uses
            // it.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.FileLock.Id);

        } /* SpcfFileLockException() */
        

        /// <summary>
        /// Default constructor
        /// </summary>
        public SpcfFileLockException() : base(sMessage) {
        } /* SpcfFileLockException() */
        

        /// <summary>
        /// Use this constructor to create this exception with a specified message
        /// </summary>
        public SpcfFileLockException(String message) : base(message) {
        } /* SpcfFileLockException() */



        /// <summary>
        /// Use this constructor to create this exception with an inner exception
        /// </summary>
        public SpcfFileLockException(String message, Exception e) : base(message, e) {
        } /* SpcfFileLockException() */
        

        /// <summary>
        /// Use this constructor to create this exception with an inner exception
        /// </summary>
        public SpcfFileLockException(Exception e) : base(e) {
        } /* SpcfFileLockException() */
        

        /// <summary>
        /// Use this constructor to create this exception with application specific IDs
        /// </summary>
        public SpcfFileLockException(int applicationId, int architectureId, int moduleId
        ) : base(sMessage, applicationId, architectureId, moduleId) {
        } /* SpcfFileLockException() */
        

        /// <summary>
        /// Use this constructor to create this exception with a specified message and application specific IDs
        /// </summary>
        public SpcfFileLockException(String message, int applicationId, int architectureId, int moduleId
        ) : base(message, applicationId, architectureId, moduleId) {
        } /* SpcfFileLockException() */

        
        
        /// <summary>
        /// Use this constructor to create this exception with an inner exception and application specific IDs
        /// </summary>
        public SpcfFileLockException(String message, Exception e, int applicationId, int architectureId, int moduleId
        ) : base(message, e, applicationId, architectureId, moduleId) {
        } /* SpcfFileLockException() */



        /// <summary>
        /// Use this constructor to create this exception with an inner exception and application specific IDs
        /// </summary>
        public SpcfFileLockException(Exception e, int applicationId, int architectureId, int moduleId
        ) : base(e, applicationId, architectureId, moduleId) {
        } /* SpcfFileLockException() */
        
        #endregion


        #region Internal Properties

        /// <summary>
        /// SpcfPortabilityErrorEnum
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
        
            get {
                // This error kind must match the identifier used for the default message.
                return SpcfPortabilityErrorEnum.FileLock;
            
            } /* get */
        } /* SpcfPortabilityError */ 
        
        #endregion
    }
}
