using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    ///  This is an exception associated with Collection Modification.
    /// </summary>
    [SerializableAttribute()]
    internal class SpcfConcurrentModificationException : SpcfPortabilityModuleException
    {
        /// <summary>
        /// This value is not read by .NET serialization.
        /// </summary>
        private const long serialVersionUID = -648566403351849094L;

        /// <summary>
        /// This is constructor is used for deserializing and unmarshalling a serialized
        /// A.R.C.H exceptions.
        /// </summary>
        /// <param name="info"> holds the serialized data needed to deserialize
        /// an exception. </param>
        /// <param name="context"> describes the source and destination of the
        /// exception being deserialized
        /// </param>
        /// <seealso cref="ISerializable" />
        /// <seealso cref="SerializationInfo" />
        public SpcfConcurrentModificationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// This method is used to Serialize this object.
        /// </summary>
        /// <param name="info"> Info </param>
        /// <param name="context"> Context </param>
        /// <seealso cref="ISerializable.GetObjectData(SerializationInfo, StreamingContext)" />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// The default message is looked up once per AppDomain. If the lookup fails, sMessage holds
        /// the failure text from GetDefaultMessage and is not retried.
        /// </summary>
        static SpcfConcurrentModificationException()
        {
            // sMessage is assigned here before any instance constructor runs, so the constructors
            // that pass sMessage always see this value.
            sMessage = SpcfPortabilityModuleException.GetDefaultMessage(SpcfPortabilityErrorEnum.ConcurrentModification.Id);
        }

        /// <summary>
        /// This is constructor for an SpcfConcurrentModificationException with the
        /// default message.
        /// <p>
        /// <b>Usage: </b>  SpcfConcurrentModificationException ex = new SpcfConcurrentModificationException()
        /// 
        /// </summary>
        public SpcfConcurrentModificationException()
            : base(sMessage)
        {
        }

        /// <summary>
        /// This is constructor for an SpcfConcurrentModificationException when you have to create the
        /// message on the fly.
        /// <p>
        /// <b>Usage: </b>  SpcfConcurrentModificationException ex = new SpcfConcurrentModificationException("Message")  <br />
        /// 
        /// </summary>
        public SpcfConcurrentModificationException(System.String message)
            : base(message)
        {
        }

        /// <summary>
        /// This is constructor for an SpcfConcurrentModificationException when you have to create the
        /// message on the fly and chain the exception.
        /// <p>
        /// <b>Usage: </b>  SpcfConcurrentModificationException ex = new SpcfConcurrentModificationException("Message", t) <br />
        /// 
        /// </summary>
        public SpcfConcurrentModificationException(System.String message, System.Exception e)
            : base(message, e)
        {
        }

        /// <summary>
        /// This is constructor for an SpcfConcurrentModificationException when you don't have a message.
        /// This is useful for subclasses that want to create their own message on the fly.
        /// <p>
        /// <b>Usage: </b>  SpcfConcurrentModificationException ex = new SpcfConcurrentModificationException(t) <br />
        /// 
        /// </summary>
        public SpcfConcurrentModificationException(System.Exception e)
            : base(e)
        {
        }

        /// <summary>
        /// This is constructor for an SpcfConcurrentModificationException when you want to
        /// specify the exception codes and use the default message.
        /// This constructor requires specifying all required codes.
        /// <p>
        /// <b>Usage: </b>  SpcfConcurrentModificationException ex = new SpcfConcurrentModificationException(1, 1, 1) <br />
        /// 
        /// </summary>
        public SpcfConcurrentModificationException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>
        /// This is constructor for an SpcfConcurrentModificationException when you want to specify information for
        /// exception codes.
        /// This constructor requires specifying all required codes.
        /// <p>
        /// <b>Usage: </b>  SpcfConcurrentModificationException ex = new SpcfConcurrentModificationException("Message", 1, 1, 1) <br />
        /// 
        /// </summary>
        public SpcfConcurrentModificationException(System.String message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>
        /// This is constructor for an SpcfConcurrentModificationException when you have to create the
        /// message on the fly and chain the exception.
        /// This constructor requires specifying all required codes.
        /// <p>
        /// <b>Usage: </b>  SpcfConcurrentModificationException ex = new SpcfConcurrentModificationException("Message", t, 1, 1, 1) <br />
        /// 
        /// </summary>
        public SpcfConcurrentModificationException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>
        /// This is constructor for an SpcfConcurrentModificationException when you have to
        /// chain the exception.
        /// This constructor requires specifying all required codes.
        /// <p>
        /// <b>Usage: </b>  SpcfConcurrentModificationException ex = new SpcfConcurrentModificationException(t, 1, 1, 1) <br />
        /// 
        /// </summary>
        public SpcfConcurrentModificationException(System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>
        /// This ties the default ErrorId of this exception to ConcurrentModification.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get 
            {
                return SpcfPortabilityErrorEnum.ConcurrentModification;
            }
        }
        
        /// <summary>
        /// Shared by all instances and set only by the static constructor.
        /// </summary>
        private static String sMessage;
    }
}
