namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown by an enumeration when there are no elements available  
    /// </summary>

    [Serializable()] 
    class SpcfNoSuchElementException : SpcfPortabilityModuleException {
        
        #region Constants

        /// <summary>
        /// Private serialization identifier, not read anywhere in the class.
        /// </summary>
        private const long serialVersionUID = -4068541742741623325L;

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
        public SpcfNoSuchElementException(SerializationInfo info, StreamingContext context) : base(info, context) {
        } /* SpcfNoSuchElementException() */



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
        static SpcfNoSuchElementException() {
            // The default message is looked up once per type in the static constructor. Every
            // parameterless or ID-only instance shares this string, and it is fixed before any
            // instance constructor runs.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.NoSuchElement.Id);

        } /* SpcfNoSuchElementException() */
        

        /// <summary>
        /// Default constructor
        /// </summary>
        public SpcfNoSuchElementException() : base(sMessage) {
        } /* SpcfNoSuchElementException() */
        

        /// <summary>
        /// Use this constructor to create this exception with a specified message
        /// </summary>
        public SpcfNoSuchElementException(String message) : base(message) {
        } /* SpcfNoSuchElementException() */



        /// <summary>
        /// Use this constructor to create this exception with an inner exception
        /// </summary>
        public SpcfNoSuchElementException(String message, Exception e) : base(message, e) {
        } /* SpcfNoSuchElementException() */
        

        /// <summary>
        /// Use this constructor to create this exception with an inner exception
        /// </summary>
        public SpcfNoSuchElementException(Exception e) : base(e) {
        } /* SpcfNoSuchElementException() */
        

        /// <summary>
        /// Use this constructor to create this exception with application specific IDs
        /// </summary>
        public SpcfNoSuchElementException(int applicationId, int architectureId, int moduleId
        ) : base(sMessage, applicationId, architectureId, moduleId) {
        } /* SpcfNoSuchElementException() */
        

        /// <summary>
        /// Use this constructor to create this exception with a specified message and application specific IDs
        /// </summary>
        public SpcfNoSuchElementException(String message, int applicationId, int architectureId, int moduleId
        ) : base(message, applicationId, architectureId, moduleId) {
        } /* SpcfNoSuchElementException() */

        
        
        /// <summary>
        /// Use this constructor to create this exception with an inner exception and application specific IDs
        /// </summary>
        public SpcfNoSuchElementException(String message, Exception e, int applicationId, int architectureId, int moduleId
        ) : base(message, e, applicationId, architectureId, moduleId) {
        } /* SpcfNoSuchElementException() */



        /// <summary>
        /// Use this constructor to create this exception with an inner exception and application specific IDs
        /// </summary>
        public SpcfNoSuchElementException(Exception e, int applicationId, int architectureId, int moduleId
        ) : base(e, applicationId, architectureId, moduleId) {
        } /* SpcfNoSuchElementException() */
        
        #endregion


        #region Internal Properties

        /// <summary>
        /// SpcfPortabilityErrorEnum
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
        
            get {
                // This error kind must match the identifier used for the default message above, or
                // the message and the reported error will disagree.
                return SpcfPortabilityErrorEnum.NoSuchElement;
            
            } /* get */
        } /* SpcfPortabilityError */ 
        
        #endregion
    }
}
