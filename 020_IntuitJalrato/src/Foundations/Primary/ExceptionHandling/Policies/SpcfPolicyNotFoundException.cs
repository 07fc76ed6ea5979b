using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies
{
    /// <summary>
    /// The SpcPolicyNotFoundException exception is throw when the context
    /// is unable to locate the exception policy specified.
    /// </summary>
    /// <remarks>This is a checked exception</remarks>
    [Serializable()]
internal class SpcfPolicyNotFoundException : SpcfExceptionHandlingModuleException
    {
        #region Errors and Messages
       
        /// <summary>
        /// Returns the default error code for the exception. Indicates a policy
        /// named not found.
        /// </summary>
        protected override SpcfExceptionHandlingErrorEnum SpcfExceptionHandlingError
        {
            // Callers can tell this failure apart by its error code instead of parsing the message
            // text.
            get{return SpcfExceptionHandlingErrorEnum.PolicyNotFound;}
        }

        /// <summary>
        /// Translates an error code to a message
        /// </summary>
        /// <param name="policyName">The policy that user was looking for</param>
        /// <returns>A message indicating the policy was not found</returns>
        internal static string GetErrorMessage(string policyName)
        {
            // A null name gives the message with nothing after the prefix, because string
            // concatenation treats null as empty.
            return "Failed to find " + policyName;
        }
        #endregion Errors and Messages
        
        #region Member Data
        /// <summary>
        /// Nothing in this class reads this constant.
        /// </summary>
        private const long serialVersionUID = 3003011250245535134;
        #endregion Member Data

        #region Constructors
        /// <summary>
        /// Serialization constructor
        /// </summary>
         public SpcfPolicyNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }



        /// <summary>
        /// Overidable method to properly serialize members added to this exception.
        /// </summary>
        /// <param name="info">Info parameter for serialization</param>
        /// <param name="context">Context parameter for serialization</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds no fields, so serialization is left to the base class; new fields would have to
            // be added here and read back in the serialization constructor.
            base.GetObjectData(info, context);
        }



        /// <summary>
        /// Single argument constructor that specifies a policy name that was
        /// not found
        /// </summary>
        /// <param name="policyName">The name of the policy not found</param>
        public SpcfPolicyNotFoundException (string policyName) : base(GetErrorMessage(policyName))
        {

        }
        #endregion Constructors
        
    }

}
