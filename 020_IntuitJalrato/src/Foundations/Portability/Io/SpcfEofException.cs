namespace Intuit.Jalrato.Foundations.Portability.Io
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown for an abrupt End of file condition. 
    /// </summary>

    [Serializable()] 
    class SpcfEofException : SpcfPortabilityModuleException {
        
        #region Constants

        /// <summary>
        /// Private serialization identifier, not read anywhere in the class.
        /// </summary>
        private const long serialVersionUID = -89831086393904910L;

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
        public SpcfEofException(SerializationInfo info, StreamingContext context) : base(info, context) {
        } /* SpcfEofException() */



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
        static SpcfEofException() {
            // The default message is resolved once per type, before any instance constructor uses
            // it.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.Eof.Id);

        } /* SpcfEofException() */
        

        /// <summary>
        /// Default constructor
        /// </summary>
        public SpcfEofException() : base(sMessage) {
        } /* SpcfEofException() */
        

        /// <summary>
        /// Use this constructor to create this exception with a specified message
        /// </summary>
        public SpcfEofException(String message) : base(message) {
        } /* SpcfEofException() */



        /// <summary>
        /// Use this constructor to create this exception with an inner exception
        /// </summary>
        public SpcfEofException(String message, Exception e) : base(message, e) {
        } /* SpcfEofException() */
        

        /// <summary>
        /// Use this constructor to create this exception with an inner exception
        /// </summary>
        public SpcfEofException(Exception e) : base(e) {
        } /* SpcfEofException() */
        

        /// <summary>
        /// Use this constructor to create this exception with application specific IDs
        /// </summary>
        public SpcfEofException(int applicationId, int architectureId, int moduleId
        ) : base(sMessage, applicationId, architectureId, moduleId) {
        } /* SpcfEofException() */
        

        /// <summary>
        /// Use this constructor to create this exception with a specified message and application specific IDs
        /// </summary>
        public SpcfEofException(String message, int applicationId, int architectureId, int moduleId
        ) : base(message, applicationId, architectureId, moduleId) {
        } /* SpcfEofException() */

        
        
        /// <summary>
        /// Use this constructor to create this exception with an inner exception and application specific IDs
        /// </summary>
        public SpcfEofException(String message, Exception e, int applicationId, int architectureId, int moduleId
        ) : base(message, e, applicationId, architectureId, moduleId) {
        } /* SpcfEofException() */



        /// <summary>
        /// Use this constructor to create this exception with an inner exception and application specific IDs
        /// </summary>
        public SpcfEofException(Exception e, int applicationId, int architectureId, int moduleId
        ) : base(e, applicationId, architectureId, moduleId) {
        } /* SpcfEofException() */
        
        #endregion


        #region Internal Properties

        /// <summary>
        /// SpcfPortabilityErrorEnum
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
        
            get {
                // This error kind must match the identifier used for the default message.
                return SpcfPortabilityErrorEnum.Eof;
            
            } /* get */
        } /* SpcfPortabilityError */ 
        
        #endregion
    }
}
