/*
 * Defines a closed set of 21 error kinds for the exception handling system, each a static
 * SpcfIdentifierEnum instance with a fixed integer id from 1 to 21. An exception class reports its
 * kind by returning one of these instances, as the configuration exceptions do through their
 * SpcfExceptionHandlingError property.
 */
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions {
    internal class SpcfExceptionHandlingErrorEnum : SpcfIdentifierEnum {
        /// <summary>
        /// Private, so the only instances are the static fields below; adding a kind means adding a
        /// field here with its own id.
        /// </summary>
        private SpcfExceptionHandlingErrorEnum(int id)
            : base(id) {
        }

        /// <summary>
        /// The ids are written out by hand and run consecutively, from 1 for ReplaceFailed to 21
        /// for FailedToProcessElement. Reordering the lines therefore changes no id.
        /// </summary>
        public static readonly SpcfExceptionHandlingErrorEnum ReplaceFailed = new SpcfExceptionHandlingErrorEnum(1);
        public static readonly SpcfExceptionHandlingErrorEnum WrapFailed = new SpcfExceptionHandlingErrorEnum(2);
        public static readonly SpcfExceptionHandlingErrorEnum FailedToFindType = new SpcfExceptionHandlingErrorEnum(3);
        public static readonly SpcfExceptionHandlingErrorEnum FailedToFindProperty = new SpcfExceptionHandlingErrorEnum(4);
        public static readonly SpcfExceptionHandlingErrorEnum FailedToFindMethod = new SpcfExceptionHandlingErrorEnum(5);
        /// <summary>
        /// Returned by SpcfFailedToCallMethodException, which wraps the failure raised when a
        /// configured method cannot be called.
        /// </summary>
        public static readonly SpcfExceptionHandlingErrorEnum FailedToCallMethod = new SpcfExceptionHandlingErrorEnum(6);
        public static readonly SpcfExceptionHandlingErrorEnum FailedToCallProperty = new SpcfExceptionHandlingErrorEnum(7);
        /// <summary>
        /// Returned by SpcfFailedToConvertValueException, whose message names the configuration
        /// value, the property and the target type.
        /// </summary>
        public static readonly SpcfExceptionHandlingErrorEnum FailedToConvertValue = new SpcfExceptionHandlingErrorEnum(8);
        public static readonly SpcfExceptionHandlingErrorEnum FailedToLoadClassFromAssembly = new SpcfExceptionHandlingErrorEnum(9);
        public static readonly SpcfExceptionHandlingErrorEnum UnexpectedType = new SpcfExceptionHandlingErrorEnum(10);
        public static readonly SpcfExceptionHandlingErrorEnum LogFailed = new SpcfExceptionHandlingErrorEnum(11);
        public static readonly SpcfExceptionHandlingErrorEnum PolicyNotFound = new SpcfExceptionHandlingErrorEnum(12);
        public static readonly SpcfExceptionHandlingErrorEnum NotMappedToPolicy = new SpcfExceptionHandlingErrorEnum(13);
        public static readonly SpcfExceptionHandlingErrorEnum DuplicatePolicyMapping = new SpcfExceptionHandlingErrorEnum(14);
        public static readonly SpcfExceptionHandlingErrorEnum InternalException = new SpcfExceptionHandlingErrorEnum(15);
        public static readonly SpcfExceptionHandlingErrorEnum EnvelopeException = new SpcfExceptionHandlingErrorEnum(16);
        public static readonly SpcfExceptionHandlingErrorEnum FailedToFindAttribute = new SpcfExceptionHandlingErrorEnum(17);
        public static readonly SpcfExceptionHandlingErrorEnum FailedToFindMember = new SpcfExceptionHandlingErrorEnum(18);
        public static readonly SpcfExceptionHandlingErrorEnum FailedToDeserializeMember = new SpcfExceptionHandlingErrorEnum(19);
        public static readonly SpcfExceptionHandlingErrorEnum FailedToFindElement = new SpcfExceptionHandlingErrorEnum(20);
        public static readonly SpcfExceptionHandlingErrorEnum FailedToProcessElement = new SpcfExceptionHandlingErrorEnum(21);
    }
}
