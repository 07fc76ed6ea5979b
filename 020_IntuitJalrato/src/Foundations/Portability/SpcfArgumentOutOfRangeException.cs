namespace Intuit.Jalrato.Foundations.Portability
{
	using System;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// Serializable, so the type needs the (SerializationInfo, StreamingContext) constructor below
	/// to be rebuilt after deserialization; it adds no fields of its own.
	/// </summary>
	[Serializable()]	
	internal class SpcfArgumentOutOfRangeException : SpcfIllegalArgumentException
	{
        private const long serialVersionUID = 1332131285475222117L;
        private static string sMessage;

        // constructors
#pragma warning disable 628
        
        public SpcfArgumentOutOfRangeException(SerializationInfo info, StreamingContext context)
            : base(info, context)        
        {           
        }
        
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        
        /// <summary>
        /// Runs once, before any constructor of this type, so sMessage is set by the time the
        /// constructors pass it to the base.
        /// </summary>
        static SpcfArgumentOutOfRangeException()
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.ArgumentOutOfRange.Id);
        }
        
        /// <summary>
        /// A null name or value becomes empty text in the concatenation. Example: name "count",
        /// value "7" gives the default message followed by " Argument: count Value: 7.".
        /// </summary>
        private static string GetErrorMessage(string argumentName, object argumentValue)
        {
            return sMessage + " Argument: " + argumentName + " Value: " + argumentValue + ".";
        }

        /// <summary>
        /// Constructs a SpcfArgumentOutOfRangeException with a message including the
        /// argument, argument value, and general message that a value is out of range.
        /// Uses a default application ID, architecture ID, and module ID.
        /// </summary>
        /// <param name="argumentName"></param>
        /// <param name="argumentValue"></param>
        public SpcfArgumentOutOfRangeException(String argumentName, String argumentValue)
            : base(GetErrorMessage(argumentName, argumentValue))
        {
        }

        /// <summary>
        /// Constructs a SpcfArgumentOutOfRangeException with a general message that
        /// a value is out of range.
        /// Uses a default application ID, architecture ID, and module ID.
        /// </summary>
        public SpcfArgumentOutOfRangeException()
            : base(sMessage)
        {
        }

        /// <summary>
        /// Constructs a SpcfArgumentOutOfRangeException with a message including the
        /// argument, argument value, and general message that a value is out of range.
        /// Uses the provided application ID, architecture ID, and module ID.
        /// </summary>
        /// <param name="argumentName"></param>
        /// <param name="argumentValue"></param>
        /// <param name="applicationId"></param>
        /// <param name="architectureId"></param>
        /// <param name="moduleId"></param>
        public SpcfArgumentOutOfRangeException(String argumentName, String argumentValue, int applicationId, int architectureId, int moduleId)
            : base(GetErrorMessage(argumentName, argumentValue), applicationId, architectureId, moduleId)
        {
        }

        /// <summary>
        /// Constructs a SpcfArgumentOutOfRangeException with a general message that
        /// a value is out of range.
        /// Uses the provided application ID, architecture ID, and module ID.
        /// </summary>
        /// <param name="applicationId"></param>
        /// <param name="architectureId"></param>
        /// <param name="moduleId"></param>
        public SpcfArgumentOutOfRangeException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }
        
        /// <summary>
        /// Ties this exception to the ArgumentOutOfRange entry; the base type can use this entry
        /// for its default identifiers.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                return SpcfPortabilityErrorEnum.ArgumentOutOfRange;
            }
        }
#pragma warning restore 628
	}
}
