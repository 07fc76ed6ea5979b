/*
 * Raised when a second policy mapping is added under an existing policy name. The message carries
 * that name, and the DuplicatePolicyMapping value supplies the error id.
 */
using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies
{
    /// <summary>A policy mapping was added under a name that is already mapped.</summary>
    [Serializable]
    internal class SpcfDuplicatePolicyMappingException : SpcfExceptionHandlingModuleException
    {
        public SpcfDuplicatePolicyMappingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// The name is concatenated as given, so a null name leaves the message ending in "policy "
        /// with nothing after it.
        /// </summary>
        public SpcfDuplicatePolicyMappingException(String policyName) : base("A policy mapping already exists for policy " + policyName)
        {
        }

        protected override SpcfExceptionHandlingErrorEnum SpcfExceptionHandlingError
        {
            get { return SpcfExceptionHandlingErrorEnum.DuplicatePolicyMapping; }
        }
    }
}
