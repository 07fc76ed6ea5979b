using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies
{
    /// <summary>
    /// The SpcfNotMappedToPolicyException exception is thrown when there
    /// is no appropriate handling policy for the given exception.
    /// </summary>
    /// <remarks>This is a checked exception</remarks>
    [Serializable()]
internal class SpcfNotMappedToPolicyException : SpcfExceptionHandlingModuleException
    {
        #region Errors and Messages
       
        /// <summary>
        /// Returns the default error code for the exception. Indicates a failure
        /// to find the policy to handle the exception.
        /// </summary>
        protected override SpcfExceptionHandlingErrorEnum SpcfExceptionHandlingError
        {
            // The error code separates this failure from a missing policy, which uses
            // PolicyNotFound.
            get{return SpcfExceptionHandlingErrorEnum.NotMappedToPolicy;}
        }

        /// <summary>
        /// Translates an error code to a message
        /// </summary>
        /// <returns>A message indicating the policy was not found</returns>
        internal static string GetErrorMessage(SpcfClass c)
        {
            // Throws if c is null, because FullName is read without a check, so the constructor
            // taking a type needs a non-null argument.
            return "Failed to find a policy to handle " + c.FullName;
        }
        #endregion Errors and Messages
        
        #region Member Data
        /// <summary>
        /// Nothing in this class reads this constant.
        /// </summary>
        private const long serialVersionUID = 1859609942733467634;
        #endregion Member Data

        #region Constructors
        /// <summary>
        /// Serialization constructor
        /// </summary>
         public SpcfNotMappedToPolicyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Overidable method to properly serialize members added to this exception.
        /// </summary>
        /// <param name="info">Info parameter for serialization</param>
        /// <param name="context">Context parameter for serialization</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No extra state is kept; fields added later must be written here and restored in the
            // serialization constructor.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Single arg passing in the type for which a policy is not found
        /// </summary>
        /// <param name="type">The type for which there is no appropriate
        /// policy</param>
        public SpcfNotMappedToPolicyException (SpcfClass type) : 
            base(GetErrorMessage(type))
        {
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public SpcfNotMappedToPolicyException () : 
            base("Failed to find an appropriate policy")
        {
        }
        
        #endregion Constructors
        
    }
}
