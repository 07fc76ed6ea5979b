namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    /// <summary>
    /// This class defines identifiers used by the entitlement client
    /// during operation.
    /// </summary>
    public sealed class CustomErrors
    {
        /// <summary>
        /// Possible error identifiers.
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// A default value indicating that the error
            /// is not categorized.
            /// </summary>
            Default = (int)Base.CustomException,

            /// <summary>
            /// This condition results from an unsucuessful
            /// attempt to check the validation code.
            /// </summary>
            ValidationCodeCheckFailed = Default + 1,

            /// <summary>
            /// This condition results when an attempt
            /// to parse a document against the configured schema
            /// files fails.  In that attempt, an XException is
            /// raised (e.g. a schema validation exception)
            /// </summary>
            SchemaBreak = Default + 2,

            /// <summary>
            /// This condition results when entitlement does not
            /// suceed after the maximum number of retries.  The
            /// configured maximum number of entitlement retries is
            /// reported in the message.
            /// </summary>
            RetryLimitReached = Default + 3,

            /// <summary>
            /// This condition results when the client
            /// attempts to cache an EntitlementXmlDocument
            /// and no data file path was set in the initialization
            /// file or through the assembly configuration file.
            /// </summary>
            DataFilePathNotSet = Default + 4,

            /// <summary>
            /// This condition results when the user wants to 
            /// enable one of the server's features, such as
            /// logging or notification.
            /// </summary>
            CannotEnable = Default + 5,

            /// <summary>
            /// This condition results when the entitlement client
            /// attempts to start the Entitlement service and is unsuccessful.
            /// </summary>
            FailedToStartEntitlementService = Default + 6,
        }

        /// <summary>
        /// This condition results when the CustomException
        /// class cannot determine the message associated with
        /// a specific error code.
        /// </summary>
        public static string NO_DESCRIPTION =
            "An identifying message is not available for this error.";

        /// <summary>
        /// Obtains the message for a specific identifier.
        /// </summary>
        /// <param name="error_code">
        /// The error to obtain a message for.
        /// </param>
        /// <returns>
        /// The corresponding error message.
        /// </returns>
        public static string Lookup(Code error_code)
        {
            // Any code without a case here, including values cast from other integers, falls
            // through to NO_DESCRIPTION.
            switch (error_code)
            {
                case Code.Default: return "An entitlement client error occurred.";
                case Code.ValidationCodeCheckFailed: return "The entitlement client was unable to check the validation code.";
                case Code.SchemaBreak: return "Configured schema validation failed and could not be recovered.";
                case Code.RetryLimitReached: return "Retry limit exceeded without successful entitlement.";
                case Code.DataFilePathNotSet: return "No data file path was found in the initialization file.";
                case Code.CannotEnable: return "An error occurred trying to enable a configurtion option.";
                case Code.FailedToStartEntitlementService:
                    return "An attempt to start the Entitlement service failed.";
            }

            // The fallback text for codes that have no specific message.
            return NO_DESCRIPTION;
        }
    }
}
