namespace Intuit.Jalrato.Foundations.Portability.Io
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// This exception is thrown when attempting to open the file that already exists. This is used for file utility classes. 
    /// </summary>
    [Serializable()] 
    class SpcfFileAlreadyExistsException : SpcfPortabilityModuleException {
        
        #region Constants

        /// <summary>
        /// Private serialization identifier, not read anywhere in the class.
        /// </summary>
        private const long serialVersionUID = 783375553653853373L;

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
        public SpcfFileAlreadyExistsException(SerializationInfo info, StreamingContext context) : base(info, context) {
        } /* SpcfFileAlreadyExistsException() */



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
        static SpcfFileAlreadyExistsException() {
            // The default message is resolved once per type, before any instance constructor uses
            // it.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.FileAlreadyExists.Id);

        } /* SpcfFileAlreadyExistsException() */
        

        /// <summary>
        /// Default constructor
        /// </summary>
        public SpcfFileAlreadyExistsException() : base(sMessage) {
        } /* SpcfFileAlreadyExistsException() */
        

        /// <summary>
        /// Use this constructor to create this exception with a specified message
        /// </summary>
        public SpcfFileAlreadyExistsException(String message) : base(message) {
        } /* SpcfFileAlreadyExistsException() */



        /// <summary>
        /// Use this constructor to create this exception with an inner exception
        /// </summary>
        public SpcfFileAlreadyExistsException(String message, Exception e) : base(message, e) {
        } /* SpcfFileAlreadyExistsException() */
        

        /// <summary>
        /// Use this constructor to create this exception with an inner exception
        /// </summary>
        public SpcfFileAlreadyExistsException(Exception e) : base(e) {
        } /* SpcfFileAlreadyExistsException() */
        

        /// <summary>
        /// Use this constructor to create this exception with application specific IDs
        /// </summary>
        public SpcfFileAlreadyExistsException(int applicationId, int architectureId, int moduleId
        ) : base(sMessage, applicationId, architectureId, moduleId) {
        } /* SpcfFileAlreadyExistsException() */
        

        /// <summary>
        /// Use this constructor to create this exception with a specified message and application specific IDs
        /// </summary>
        public SpcfFileAlreadyExistsException(String message, int applicationId, int architectureId, int moduleId
        ) : base(message, applicationId, architectureId, moduleId) {
        } /* SpcfFileAlreadyExistsException() */

        
        
        /// <summary>
        /// Use this constructor to create this exception with an inner exception and application specific IDs
        /// </summary>
        public SpcfFileAlreadyExistsException(String message, Exception e, int applicationId, int architectureId, int moduleId
        ) : base(message, e, applicationId, architectureId, moduleId) {
        } /* SpcfFileAlreadyExistsException() */



        /// <summary>
        /// Use this constructor to create this exception with an inner exception and application specific IDs
        /// </summary>
        public SpcfFileAlreadyExistsException(Exception e, int applicationId, int architectureId, int moduleId
        ) : base(e, applicationId, architectureId, moduleId) {
        } /* SpcfFileAlreadyExistsException() */
        
        #endregion


        #region Internal Properties

        /// <summary>
        /// SpcfPortabilityErrorEnum
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
        
            get {
                // This error kind must match the identifier used for the default message.
                return SpcfPortabilityErrorEnum.FileAlreadyExists;
            
            } /* get */
        } /* SpcfPortabilityError */ 
        
        #endregion
    }
}
